using UnityEngine;

public class CloseDialog : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Close(GameObject obj){
		// The zero-length tween snaps the scale to zero before hiding, so the next open starts
		// from zero scale.
		TweenScale.Begin (obj, 0.0f, Vector3.zero);
		obj.SetActive(false);
	}
}
