/*
 * Keeps name tags above multiplayer racers on screen. MultiPlayersName collects its FollowPlayer
 * children on Awake, hides them, and exposes static setters that show slot 0 in blue and slot 1 in
 * red. Each shown FollowPlayer moves itself over its target after every frame's updates.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour {
    public Transform target;
    public UIWidget background;
    public UILabel nameLabel;
    public Vector2 Offset = new Vector2(50f,115);
    [HideInInspector]
    public bool isActive;
    public void Show(Transform target,string name,bool isPlayer) {
        nameLabel.color = isPlayer ? Color.blue : Color.red;
        nameLabel.text = name;
        // The background is sized to the label width plus 15.
        background.width = nameLabel.width + 15;
        this.target = target;
        isActive = true;

        gameObject.SetActive(isActive);
    }
    public void Hide() {
        target = null;
        isActive = false;

        gameObject.SetActive(isActive);
    }
	
	void LateUpdate () {
        if (isActive)
        {
            // The world position is projected to screen pixels, scaled into the GUI's MaxWidth by
            // MaxHeight space and shifted by Offset. A target at the screen's centre lands at half
            // MaxWidth plus 50 across and half MaxHeight plus 115 up.
            Vector3 pos = Camera.main.WorldToScreenPoint(target.position);
            transform.localPosition = new Vector3(GUIConfig.MaxWidth * pos.x / Screen.width + Offset.x,
                                                   GUIConfig.MaxHeight * pos.y / Screen.height + Offset.y,
                                                   0);
        }
	}
}

public class MultiPlayersName : MonoBehaviour {
    /// <summary>
    /// Static, so the setters reach the tags without an instance reference; reset to null on
    /// destroy.
    /// </summary>
    private static FollowPlayer[] followPlayers = null;

	void Awake () {
        // Slot 0 is player 1 and slot 1 is player 2; the static array is cleared on destroy, so
        // the setters need this object in the scene.
        followPlayers = transform.GetComponentsInChildren<FollowPlayer>();
        foreach (FollowPlayer fp in followPlayers)
        {
            fp.Hide();
        }
	}

    void OnDestroy()
    {
        followPlayers = null;
    }

    public static void SetPlayer1(Transform target, string name)
    {
        followPlayers[0].Show(target, name, true);
    }

    public static void SetPlayer2(Transform target, string name)
    {
        followPlayers[1].Show(target, name, false);
    }
}
