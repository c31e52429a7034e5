/*
 * Sells a fixed bundle of ten gas for jewels during play. A successful buy saves the player, logs
 * the spend, refreshes the on-screen gas count and closes the dialog. A short balance opens the
 * store instead and leaves the dialog open.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyGas : MonoBehaviour
{
	public UILabel price;
	private int count = 10;
	private int priceCnt;
	private GUIController guiController;
	private PlayTime playTime;
	
	private void Start()
	{
		// The price is worked out once here and used by both the label and the charge; a unit
		// price of 3 gives 30 jewels.
		priceCnt = GameConfig.gasUnitPrice * count;
		price.text = priceCnt.ToString();
		
		// Both references stay null if no object named "Scene Manager" exists when Start runs.
		GameObject sceneManager = GameObject.Find("Scene Manager");
		if (sceneManager != null)
		{
			guiController = sceneManager.GetComponent<GUIController>();
			playTime = sceneManager.GetComponent<PlayTime>();
		}
	}
	
	public void ButtonClick(GameObject obj)
	{
		switch (obj.name)
		{
		case "btnBuy":
			MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClick);
			if (GameDataManger.CurrentPlayerInfo.jewels >= priceCnt)
			{
				GameDataManger.CurrentPlayerInfo.jewels -= priceCnt;
				GameDataManger.CurrentPlayerInfo.gas += count;
				GameDataManger.SavePlayerInfo();
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("cost_on", "buy_n2o");
				UmengInterface.TrackEvent(UmengEvent.jewels_cost, parameters);
				guiController.GasCount.text = "x" + GameDataManger.CurrentPlayerInfo.gas.ToString();
				// Buy and Back both pass through PausePressed before hiding, so the pause state is
				// handled the same way however the dialog closes.
				playTime.PausePressed();
				guiController.DialogHide(PlayGameDialogType.BuyGas , 0.25f , false);
			}
			else
			{
				guiController.OpenStore();
			}
			break;
		case "Back":
			MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClose);
			playTime.PausePressed();
			guiController.DialogHide(PlayGameDialogType.BuyGas , 0.25f , false);
			break;
		default:
			break;
		}
	}
}
