/*
 * Accelerates the collider named "MotoBody" from FixedUpdate while it is inside this trigger and
 * the fan is on. A static flag shared by every fan lets a fan take hold in OnTriggerStay only when
 * no other fan is holding the body.
 */
using UnityEngine;

public class AirFan : MonoBehaviour {
	static bool hasOneHijacked = false;
	[Range(-50, 50)]
	public int force = 20;
	Collider motoBody;
	Vector3 direction = Vector3.up;

	bool isHijacked;

	// Use this for initialization
	void Awake () {
		hasOneHijacked = false;
		// Set once here from the local rotation, so an unrotated fan pushes along (0,0,-1) and any
		// later rotation is ignored.
		direction = transform.localRotation * Vector3.back;
	}
	
	public void SetEnable(bool enable)
	{
		if (enable) { // turn on fan, enable trigger
			transform.localScale = Vector3.one;
			HijackMoto();
		} else { // turn off fan, disable trigger
			transform.localScale = Vector3.one * 0.01f;
			ReleaseMoto();
		}
	}

	void HijackMoto(){
		if(motoBody == null){return;}
		isHijacked = true;
		hasOneHijacked = true;
	}

	void ReleaseMoto(){
		if(isHijacked) {
			isHijacked = false;
			hasOneHijacked = false;
		}
		motoBody = null;
	}

	void OnTriggerEnter(Collider col){
		if (col.name == "MotoBody") {
			motoBody = col;
			HijackMoto();
		}
	}
	void OnTriggerStay(Collider col){
		if(col.name == "MotoBody"){
			if(!isHijacked){
				if(!hasOneHijacked){
					HijackMoto();
				}
			}

		}
	}

	void OnTriggerExit(Collider col) {
		if(!isHijacked) return;
		if(col.name == "MotoBody"){ // exit
			ReleaseMoto();
		}
	}

	void FixedUpdate () {
		if(isHijacked){
			if(motoBody != null)
				motoBody.attachedRigidbody.AddForce(direction * force, ForceMode.Acceleration);
		}
	}
}
