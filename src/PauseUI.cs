/*
 * Routes pause-menu buttons by object name to GUIController.Instance.
 */
using UnityEngine;

public class PauseUI : MonoBehaviour
{
	public void BtnClick(GameObject obj)
	{
		if(obj.name == "Back")
		{
			MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClose);
		}
		else
		{
			MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClick);
		}
		switch (obj.name)
		{
		// Back and Resume both call PausePressed on the PlayTime component that shares
		// GUIController.Instance's object; only Back plays the close sound.
		case "Back":
		case "btnResume":
			GUIController.Instance.GetComponent<PlayTime>().PausePressed();
			break;
		case "btnMenu":
			GUIController.Instance.ToHome();
			break;
		case "btnLevel":
			GUIController.Instance.ToSelectLevelUI();
			break;
		case "btnReplay":
			GUIController.Instance.Replay();
			break;
		case "btnNext":
			GUIController.Instance.LoadNextLevel();
			break;
		default:
			break;
		}
	}
}
