/*
 * Swings two doors in opposite directions, opening them when "MotoBody" enters the trigger and
 * closing them when it leaves. Update animates a shared angle until it reaches its limit.
 */
using UnityEngine;

public class DoubleDoor : MonoBehaviour {
	
	public Transform door1;
	public Transform door2;

	bool isOpenDoor = true;

	void OnTriggerEnter(Collider col){
		if(col.name == "MotoBody") {
			isOpenDoor = true;
			isTriggered = true;
		}
	}

	void OnTriggerExit(Collider col) {
		if(col.name == "MotoBody") {
			isOpenDoor = false;
			isTriggered = true;
		}
	}

	bool isTriggered = false;
	float angle = 0f;
	public float duration = 0.25f;

	void Update() {
		if(isTriggered){
			if(isOpenDoor) {
				// The rate is 90/duration degrees per second, so with 0.25 a full swing takes 0.25
				// s. The door sound plays only when the doors finish opening.
				angle += 90f / duration * Time.deltaTime;
				if(angle >= 90f) {
					angle = 90f;
					isTriggered = false;
					AudioClips.Instance.playDoor();
				}
			}else{
				angle -= 90f / duration * Time.deltaTime;
				if(angle <= 0f) {
					angle = 0f;
					isTriggered = false;
				}
			}
			// rotate 90 degrees at duration
			door1.localRotation = Quaternion.Euler(0f, -angle, 0f);
			door2.localRotation = Quaternion.Euler(0f, angle, 0f);
		}
	}
}
