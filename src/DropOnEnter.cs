/*
 * Keeps the listed objects kinematic from Start, then releases them to fall under gravity when a
 * Player-tagged collider enters the trigger.
 */
using UnityEngine;

public class DropOnEnter : MonoBehaviour {

	public GameObject[] objects;
	// Use this for initialization
	void Start () {
		foreach( GameObject g in objects ) {
			g.rigidbody.isKinematic = true;
		}
	}

	void OnTriggerEnter(Collider col) {
		if(col.tag == "Player") {
			foreach( GameObject g in objects ) {
				g.rigidbody.isKinematic = false;
				g.rigidbody.useGravity = true;
			}
		}
	}
}
