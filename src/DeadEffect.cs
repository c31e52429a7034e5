using UnityEngine;

/// <summary>
/// Added to the rider on a crash: throws the ragdoll off the bike, spinning the way it flies.
/// </summary>
public class DeadEffect : MonoBehaviour
{
	/// <param name="blowout">Velocity the rider is thrown with.</param>
	/// <param name="direction">0 thrown forward, 1 thrown back.</param>
	public void SetPropertyValue(Vector3 blowout, int direction)
	{
		rigidbody.AddForce(blowout, ForceMode.VelocityChange);
		rigidbody.AddTorque((direction == 0 ? Vector3.right : Vector3.left) * blowout.magnitude, ForceMode.VelocityChange);
	}
}
