using UnityEngine;

public class ActiveOnEnter : MonoBehaviour {

	public GameObject[] objects;
	// Use this for initialization
	void Start () {
		// The objects stay hidden until the player enters the trigger.
		foreach( GameObject g in objects ) {
			g.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider col) {
		if(col.tag == "Player") {
			foreach( GameObject g in objects ) {
				g.SetActive(true);
			}
		}
	}
}
