/*
 * On the player's first trigger entry, scales bombObject by pow and sends SpawnRing; any later
 * entry destroys the bomb object. Start sets collision between layers 8 and 9 from harmless.
 */
using UnityEngine;

public class Explode : MonoBehaviour {

	public float pow;
	public Transform bombObject;
	public static GameObject controllee;
	
	bool disabled;

	public bool harmless = true;

	// Use this for initialization
	void Start () {

		if (harmless) {
			Physics.IgnoreLayerCollision(8,9);
		} else {
			Physics.IgnoreLayerCollision(8,9,false);
		}

	}
	
	void DoExplode() {
		
		if(!disabled) {
			disabled = true;

			Debug.Log("Fire in the hole");

			bombObject.localScale = bombObject.localScale * pow;

			gameObject.SendMessage("SpawnRing");
		} else {
			Destroy(bombObject.gameObject);
		}
	}
	
	void OnTriggerEnter(Collider other) {
			if(other.tag == "Player") {

				DoExplode();
			}

	}
}
