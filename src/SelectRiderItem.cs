/*
 * Drives one rider card. Start loads the rider's property and saved status, and InitUI shows the
 * locked, owned or selected state plus the name and fixed jump, speed and skill values.
 * ButtonClick selects or buys the rider, updating GameConfig.playerIndex, the saved data and the
 * currency. It then has the manager redraw the previously selected card before redrawing this one.
 * Rider numbers are 1-based for status and selection and 0-based for the property lookup.
 */
using UnityEngine;

public class SelectRiderItem : BuyEventOccur
{
	public int index;
	public GameObject manager;
	public UILabel itemName;
	public UISprite img;

	public UISprite lockImg;
	public UILabel jumpProperty, speedProperty, skillfulProperty;

	public UIButton btnSelect;
	public UIButton btnGold;
	public UILabel goldPrice;
	public UIButton btnJewels;
	public UILabel jewelsPrice;
	public UISprite Selected;

	/// <summary>
	/// Changing status on purchase lets InitUI redraw the card as owned.
	/// </summary>
	RiderModel itemStatus;
	RiderProperty itemProperty;
	private GUIController sceneManager;

	void Start ()
	{
		itemProperty = GameDataManger.GetRiderProperty(index);
		itemStatus = GameDataManger.GetRiderStatus(index + 1);
		GameObject uiObject = GameObject.Find("Scene Manager");
		if(uiObject != null)
		{
			sceneManager = uiObject.GetComponent<GUIController>();
		}
		InitUI();
	}

	public void InitUI()
	{

		//根据status判断状态
		switch (itemStatus.status)
		{
			// Status 0 shows the lock and price; status 1 shows the card as owned; other values
			// leave the widgets as they were.
			case 0:
				UnLockUI();
				break;
			case 1:
				lockImg.gameObject.SetActive(false);
				img.color = Color.white;
				btnGold.gameObject.SetActive(false);
				btnJewels.gameObject.SetActive(false);
				if(GameConfig.playerIndex == index + 1)
				{
					Selected.gameObject.SetActive(true);
					btnSelect.gameObject.SetActive(false);
				}
				else
				{
					Selected.gameObject.SetActive(false);
					btnSelect.gameObject.SetActive(true);
				}
				break;
			default:
				break;
		}

		itemName.text = Localization.Get(itemProperty.Name);
		// Unlike pets, rider stats do not depend on a level and are always shown in all three
		// labels.
		jumpProperty.text = "+" + itemProperty.displayJump;
		speedProperty.text = "+" + itemProperty.displaySpeed;
		skillfulProperty.text = "+" + itemProperty.displaySkill;
	}

	void UnLockUI()
	{
		lockImg.gameObject.SetActive(true);
		Selected.gameObject.SetActive(false);
		btnSelect.gameObject.SetActive(false);
		goldPrice.text = itemProperty.GoldPrice.ToString();
		jewelsPrice.text =  itemProperty.JewelsPrice.ToString();
		// currencyType picks which price button appears: 0 gold, 1 jewels.
		switch (itemProperty.currencyType)
		{
			case 0:
				btnGold.gameObject.SetActive(true);
				btnJewels.gameObject.SetActive(false);
				break;
			case 1:
				btnGold.gameObject.SetActive(false);
				btnJewels.gameObject.SetActive(true);
				break;
			default:
				break;
		}
	}

	public void ButtonClick(GameObject obj)
	{
		MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClick);
		bool refreshUI = false;
		switch(obj.name)
		{
			case "btnSelect":
				GameConfig.playerIndex = (index + 1);
                GameDataManger.SetRiderIndex(GameConfig.playerIndex);
				manager.GetComponent<SimpleSelectUIManager>().NotifySelectedItem();
				refreshUI = true;
				break;
			case "btnGold":
				// Too little currency opens the store and returns before any change or the
				// BuyInPlayGame call.
				if(itemProperty.GoldPrice > GameDataManger.CurrentPlayerInfo.gold)
				{
					sceneManager.OpenStore();
					return;
				}
				GameDataManger.CurrentPlayerInfo.gold -= itemProperty.GoldPrice;
                GameDataManger.SavePlayerInfo();
                GameConfig.playerIndex = (index + 1);
                GameDataManger.SetRiderIndex(GameConfig.playerIndex);
				// Set before the redraw so the card shows as owned. UnlockRider receives only the
				// rider number and the currency name.
				itemStatus.status = 1;
                GameDataManger.UnlockRider(index + 1, "Coins");
				manager.GetComponent<SelectRiderManager>().NotifySelectedItem();
				refreshUI = true;
				break;
			case "btnJewels":
				if(itemProperty.JewelsPrice > GameDataManger.CurrentPlayerInfo.jewels)
				{
					sceneManager.OpenStore();
					return;
				}
				GameDataManger.CurrentPlayerInfo.jewels -= itemProperty.JewelsPrice;
                GameDataManger.SavePlayerInfo();
                GameConfig.playerIndex = (index + 1);
                GameDataManger.SetRiderIndex(GameConfig.playerIndex);
				itemStatus.status = 1;
                GameDataManger.UnlockRider(index + 1, "Jewel");
				var umengpar = new System.Collections.Generic.Dictionary<string, string>()
				{
					{"cost_on","unlock_rider"}
				};
				UmengInterface.TrackEvent(UmengEvent.jewels_cost, umengpar);
				// Redraws the card selected before and then records this rider as the selection.
				manager.GetComponent<SelectRiderManager>().NotifySelectedItem();
				refreshUI = true;
				break;
			default:
				break;
		}
		BuyEventOccur.BuyInPlayGame();
		if(refreshUI)
		{
			InitUI();
		}
	}
}
