/*
 * Sets the Motorcycle_Controller's enableControl to false when "MotoBody" enters this trigger,
 * taking the controller from the body's parent. When that collider leaves, it sets enableControl
 * back to true and drops the reference.
 */
using UnityEngine;

public class DisableMotoControl : MonoBehaviour {

	public bool disableJump = false;
	public bool disableTorque = false;
	public bool disableBreak = false;
	public bool disableTilt = false;
	Motorcycle_Controller motoController;

	void OnTriggerEnter(Collider col){
		if(col.name == "MotoBody"){
			motoController = col.transform.parent.GetComponent<Motorcycle_Controller>();
			motoController.enableControl = false;
		}

	}

	void OnTriggerExit(Collider col) {
		if(motoController != null && col.name == "MotoBody"){ // exit
			// enable here
			motoController.enableControl = true;
			motoController = null;
		}
	}
}
