using UnityEngine;

public class DropOnHit : MonoBehaviour {

	// Use this for initialization
	void Awake () 
	{
		rigidbody.isKinematic = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision collision) {
		// Any collision at all releases the object to gravity.
		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;
	}
}
