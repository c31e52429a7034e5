/*
 * Wires the quit panel's Yes and No buttons when the object wakes. Yes quits the application.
 */
using UnityEngine;

public class GameQuit : MonoBehaviour {
	
	private GameObject btnYes;
	private GameObject btnNo;

	void Awake(){
		btnYes = transform.FindChild ("ButtonYes").gameObject;
		UIEventListener.Get (btnYes).onClick = onClickYesButton;
		btnNo = transform.FindChild ("ButtonNo").gameObject;
		UIEventListener.Get (btnNo).onClick = onClickNoButton;
	}

	// Update is called once per frame
	void Update () {
	}
	
	private void onClickYesButton(GameObject obj)
	{
		Application.Quit ();
	}
	
	private void onClickNoButton(GameObject obj)
	{
		// No leaves the panel active and moves it to local position (0, -800, 0).
		transform.localPosition=new Vector3(0,-800,0);
	}
}
