/*
 * Slides the object moveDistance back along its local Z axis over moveTime, once, when a
 * Player-tagged collider first enters its trigger.
 */
using UnityEngine;

public class CraneMove : MonoBehaviour {

	public float moveDistance;
	public float moveTime;

	private bool moveFlag = true;

	void Start () {
	
	}
	
	void Move() {
		TweenPosition.Begin(gameObject, moveTime, transform.localPosition + new Vector3(0, 0, -moveDistance) );
	}

	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player")
		{
			Debug.Log("ASS");
		    if(moveFlag)
			{
				moveFlag = false;
		   		Move();
			}
		}
	}

}
