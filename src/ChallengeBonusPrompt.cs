/*
 * Shows a localized message with a cloned icon for 2.5 seconds. The timer uses realtime, so
 * pausing or scaling game time does not stretch it. Calling ShowTip while a tip is visible
 * destroys the old icon, restarts the timer and shows the new one. Update hides the tip and
 * destroys the clone once the time is up.
 */
using UnityEngine;

public class ChallengeBonusPrompt : MonoBehaviour {
    public UILabel msgLabel;
    public Transform icon;
    private float waitTime;
    private bool isShow;
    public GameObject tip;
    private GameObject iconGo;

    public void ShowTip(string msgKey, GameObject go)
    {
        waitTime = Time.realtimeSinceStartup;
        msgLabel.text = Localization.Get(msgKey);
        // A tip still shown gives way to this one, so its icon goes.
        if (isShow) GameObject.Destroy(iconGo);
        iconGo = GameObject.Instantiate(go) as GameObject;
        iconGo.transform.parent = icon;
        // Resets the clone's local transform so it sits exactly on the icon anchor, whatever the
        // prefab's own values.
        iconGo.transform.localPosition = Vector3.zero;
        iconGo.transform.localRotation = Quaternion.identity;
        iconGo.transform.localScale = Vector3.one;
        tip.SetActive(true);
        isShow = true;
    }

    void Update()
    {
        if (isShow && Time.realtimeSinceStartup - waitTime > 2.5f)
        {
            isShow = false;
            GameObject.Destroy(iconGo);
            tip.SetActive(false);
        }
    }
}
