/*
 * Spawns a skill-tip object when the player enters the trigger and places it under the scene
 * object named Anchor.
 */
using UnityEngine;

public class DisplaySkillTipTrigger : MonoBehaviour {

	public GameObject skillTipObj;
	private GameObject anchor;

	void Start()
	{
		anchor = GameObject.Find("Anchor");
	}

	void OnTriggerEnter(Collider col) {
		if(skillTipObj != null && col.tag == "Player")
		{
			GameObject go_tipObj = Instantiate(skillTipObj) as GameObject;
 
			if(anchor != null){

				// The trigger is switched off only when an anchor was found, so without one a new
				// tip spawns on every entry.
				collider.enabled = false;

				go_tipObj.transform.parent = anchor.transform;
				go_tipObj.transform.localPosition = new Vector3(0, 400, 0);
				go_tipObj.transform.localRotation = Quaternion.identity;
				go_tipObj.transform.localScale = Vector3.one;

			}
		}
	}
}
