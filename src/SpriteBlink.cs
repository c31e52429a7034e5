using UnityEngine;

/// <summary>
/// Toggles the UISprite on and off every interval seconds.
/// </summary>
public class SpriteBlink : MonoBehaviour {
	public float interval;
	private float t;
	private UISprite sprite;
	// Use this for initialization
	void Start () {
		sprite = GetComponent<UISprite> ();
		t = 0;
	}
	
	// Update is called once per frame
	void Update () {
		t += Time.deltaTime;
		// t restarts at 0 rather than subtracting interval, so each period is rounded up to a
		// frame.
		if (t >= interval) {
			t = 0;
			sprite.enabled = !sprite.enabled;
		}
	}
}
