/*
 * On Awake, sets the rigidbody's center of mass from obj's local position if assigned, else from
 * the inspector value.
 */
using UnityEngine;

public class ModifyBodyCenter : MonoBehaviour {
	
	public Transform obj = null;
	public Vector3 centerOfMass;
	
	void Awake(){
		if (obj) {
			rigidbody.centerOfMass = obj.localPosition;
			centerOfMass = obj.localPosition;
		}else{
			rigidbody.centerOfMass = centerOfMass;
		}
	}
}
