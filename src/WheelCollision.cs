using UnityEngine;

public class WheelCollision : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter(Collision collision) {
		// Contacts with DisableJump-tagged objects are not reported, so touching them never resets
		// the jump count.
		if(collision.transform.tag != "DisableJump")
		transform.parent.SendMessage("OnWheelCollision", collision);
	}
	
	void OnCollisionExit(Collision collision) {
		if(collision.transform.tag != "DisableJump")
		transform.parent.SendMessage("OnWheelCollisionExit", collision);
	}
}
