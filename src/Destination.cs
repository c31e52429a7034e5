using UnityEngine;

public class Destination : MonoBehaviour {
	public static Vector3 position;
	GameObject _sceneManager;

	// Use this for initialization
	void Start () {
		// Static, so with several destinations the last one to start wins.
		position		= this.transform.position;
		_sceneManager 	= GameObject.Find("Scene Manager");
	}

	void OnTriggerEnter(Collider col)
	{
		//while get foot or player 's body
		if(col.name == "MotoBody")
		{
			//lock the moto controller and finsih the game
			col.transform.parent.GetComponent<Motorcycle_Controller>().enableControl	= false;
			_sceneManager.SendMessage ("Finish");
		}
	}
}
