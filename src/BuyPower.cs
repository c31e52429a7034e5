/*
 * Refills the player's power to the maximum for jewels, priced per missing unit. The label is
 * refreshed on every enable, and the charge is recomputed at click time from the same formula, so
 * both follow the current power. A buy saves, logs the spend, runs the base class's BuyInPlayGame
 * and hides the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyPower : BuyEventOccur
{
	public UILabel price;
	private GUIController guiController;

	private void Start()
	{
		GameObject sceneManager = GameObject.Find("Scene Manager");
		if (sceneManager != null)
		{
			guiController = sceneManager.GetComponent<GUIController>();
		}
	}
	
	private void OnEnable()
	{
		price.text = ((GameConfig.MaxPower - GameDataManger.CurrentPlayerInfo.Power) * GameConfig.powerUnitPrice).ToString();
	}
	
	public void ButtonClick(GameObject obj)
	{
		switch (obj.name)
		{
		case "btnBuy":
			MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClick);
			// With MaxPower 5, Power 2 and a unit price of 3, the charge is (5 - 2) * 3 = 9
			// jewels. At full power it is 0 and the purchase goes through.
			int spendJewels = (GameConfig.MaxPower - GameDataManger.CurrentPlayerInfo.Power) * GameConfig.powerUnitPrice;
			if (GameDataManger.CurrentPlayerInfo.jewels >= spendJewels)
			{
				GameDataManger.CurrentPlayerInfo.jewels -= spendJewels;
				GameDataManger.CurrentPlayerInfo.Power = GameConfig.MaxPower;
				GameDataManger.SavePlayerInfo();
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("cost_on", "buy_hearts");
				UmengInterface.TrackEvent(UmengEvent.jewels_cost, parameters);
				
				BuyInPlayGame();
				guiController.DialogHide(PlayGameDialogType.BuyPower , 0.25f , false);
			}
			else
			{
				guiController.OpenStore();
			}
			break;
		case "Back":
			MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClose);
			guiController.DialogHide(PlayGameDialogType.BuyPower , 0.25f , false);
			break;
		default:
			break;
		}
	}
}
