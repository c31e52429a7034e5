/*
 * Shows a timed text prompt that destroys its own object liftTime seconds after Start.
 */
using UnityEngine;

public class PromptUI : MonoBehaviour {

	public UILabel label;
		
	public float liftTime = 3.0f;	//提示信息生命
	
	public static bool promptInstanceFlag = false;		//信息提示的实例化标志
	
	void Start () {
		promptInstanceFlag = true;
		Invoke("DestroySelf", liftTime);
	}

	public void SetPromptText(string text) {
		label.text = text;
	}
	
	private void DestroySelf() {
		promptInstanceFlag = false;
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Clears the flag also when the object is destroyed by other means.
	/// </summary>
	void OnDestroy() {
		promptInstanceFlag = false;
	}
}
