using UnityEngine;

/// <summary>
/// On the bike's body: reports its collisions to the Motorcycle_Controller above it, as
/// WheelCollision does for the wheels.
/// </summary>
public class BodyCollision : MonoBehaviour {

	void OnCollisionEnter(Collision collision) {
		transform.parent.SendMessage("OnBodyCollision", collision);
	}
}
