/*
 * Swaps global Physics.gravity to this trigger's vector while a Player-tagged collider is inside,
 * and restores the value captured at class load on exit and at Start.
 */
using UnityEngine;

public class ChangeGravity : MonoBehaviour
{
	public Vector3 gravity;
	public static Vector3 originalGravitySetting = Physics.gravity;
	
	// Use this for initialization
	void Start ()
	{
		Physics.gravity = originalGravitySetting;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			Physics.gravity = gravity;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			Physics.gravity = originalGravitySetting;
		}
	}
}
