/*
 * Edits the player name. OnEnable loads the current name, OnChange disables the confirm button
 * while the input is empty, and UpdateName saves the text and refreshes the player panel.
 */
using UnityEngine;

public class UpdateNameDialog : MonoBehaviour {
	
	public UIInput nameInput;
	public UIButton updateName;
	public PlayerInfoUI info;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void UpdateName(){
		GameDataManger.CurrentPlayerInfo.name = nameInput.value;
		GameDataManger.SavePlayerInfo ();
		info.Refresh ();
	}

	public void OnChange()
	{
		if (nameInput.value.Length <= 0) {
			updateName.isEnabled = false;
		} else {
			if(!updateName.isEnabled)
      			updateName.isEnabled = true;
		}
	}
	
	void OnEnable()
	{
		nameInput.value = GameDataManger.CurrentPlayerInfo.name;
	}
}
