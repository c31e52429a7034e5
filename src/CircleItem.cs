/*
 * While the collider named "MotoBody" is inside this trigger, locks the bike parts against Y and Z
 * rotation, calls SetControllable(false, false, true), and pushes the bike with accelerations on
 * each physics step. On entry, the wheels and absorbers are looked up as siblings under the body's
 * parent. On exit, SetControllable(true, true, true) is called and the references are cleared, so
 * OnTriggerStay acts only between entry and exit.
 */
using UnityEngine;

public class CircleItem : MonoBehaviour {

	Transform MotoBody;
	Transform FrontWheel;
	Transform RearWheel;
	Transform FrontAbsorber;
	Transform RearAbsorber;
	Motorcycle_Controller motoController;

	void OnTriggerEnter(Collider col){
		if(col.name == "MotoBody") {
			MotoBody = col.transform;
			FrontWheel = MotoBody.parent.FindChild("FrontWheel");
			RearWheel = MotoBody.parent.FindChild("RearWheel");
			FrontAbsorber = MotoBody.parent.FindChild("FrontAbsorber");
			RearAbsorber = MotoBody.parent.FindChild("RearAbsorber");
			// Freezing only Y and Z rotation leaves each part free to turn about X.
			MotoBody.rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			FrontWheel.rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			RearWheel.rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			FrontAbsorber.rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			RearAbsorber.rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			motoController = MotoBody.parent.GetComponent<Motorcycle_Controller>();
			motoController.SetControllable(false, false, true);
		}
	}
	void OnTriggerStay(Collider col){
		if(MotoBody != null && col.name == "MotoBody") {
			// No force is applied while time runs below half speed, or when the collider has no
			// rigidbody.
			if(Time.timeScale > 0.5f && col.attachedRigidbody){
				// The upward 19 is added only while the controller reports not in air. The 20
				// along the body's down axis and the 22 along its forward axis are always applied.
				if(!motoController.inAir) // not jump
					col.rigidbody.AddForce(0f, 19f, 0, ForceMode.Acceleration);

				col.rigidbody.AddForce(col.transform.up * -20f, ForceMode.Acceleration);
				col.rigidbody.AddForce(col.transform.forward * 22f, ForceMode.Acceleration);

				// force the moto to head forwards
				if(transform.lossyScale.x > 0){ // right
					// A negative X scale mirrors the X test. The front wheel is pushed along the
					// body's down axis only when the body is past the centre on the checked side,
					// below it, and at a greater Z.
					if(col.transform.position.x < transform.position.x && col.transform.position.y < transform.position.y && col.transform.position.z > transform.position.z)
						FrontWheel.rigidbody.AddForce(col.transform.up * -0.5f , ForceMode.VelocityChange);
				}else{ // left
					if(col.transform.position.x > transform.position.x && col.transform.position.y < transform.position.y && col.transform.position.z > transform.position.z)
						FrontWheel.rigidbody.AddForce(col.transform.up * -0.5f , ForceMode.VelocityChange);
				}

			}
		}
	}

	void OnTriggerExit(Collider col) {
		if(MotoBody != null && col.name == "MotoBody"){ // exit
			motoController.SetControllable(true, true, true);
			MotoBody = null;
			FrontWheel = null;
			RearWheel = null;
			FrontAbsorber = null;
			RearAbsorber = null;
		}
	}
}
