/*
 * Drives one pet card in the selection screen. Start loads the pet's property table and saved
 * status, then InitUI picks the card image by level, fills up to three ability slots and shows the
 * lock, price, select or selected state. ButtonClick handles select and purchase clicks. It
 * updates GameConfig.petIndex, the saved data and the player's currency, then asks the owning
 * manager to redraw the previously selected card before redrawing this one. Pet numbers are
 * 1-based for status and selection (index + 1) but 0-based for the property lookup.
 */
using UnityEngine;

public class SelectPetItem : BuyEventOccur
{
	public int index;
	public GameObject manager;
	public UILabel itemName;
	public UISprite img;

	public UISprite lockImg;
	public GameObject jump, speed, skillful;
	public UILabel jumpProperty, speedProperty, skillfulProperty;

	public UIButton btnSelect;
	public UIButton btnGold;
	public UILabel goldPrice;
	public UIButton btnJewels;
	public UILabel jewelsPrice;
	public UISprite Selected;

	/// <summary>
	/// itemStatus holds the level and the status, where 0 shows the card as locked and 1 as owned.
	/// A purchase changes it before it is passed to UnlockPet. itemProperty holds the per-level
	/// abilities and the prices.
	/// </summary>
	PetModel itemStatus;
	PetProperty itemProperty;
	private GUIController sceneManager;

	/// <summary>
	/// Indexed by Ability.icon: 0 gold, 1 exp, 2 star, 3 life. The static names are assigned before
	/// any instance is built, so the array gets their values even though it is declared above them.
	/// </summary>
	private string[] iconName = {GoldIconName, ExpIconName, StarIconName, LifeIconName};
	private static string GoldIconName = "menu__up_coin";
	private static string ExpIconName = "result_exp";
	private static string StarIconName = "menu__up_hz";
	private static string LifeIconName = "result_select_life";

	void Start ()
	{
		// Property is looked up by the 0-based index and status by the 1-based pet number, and
		// InitUI reads both straight away.
		itemProperty = GameDataManger.GetPetProperty(index);
		itemStatus = GameDataManger.GetPetStatus(index + 1);
		GameObject uiObject = GameObject.Find("Scene Manager");
		// sceneManager stays null when the scene has no "Scene Manager" object.
		if(uiObject != null)
		{
			sceneManager = uiObject.GetComponent<GUIController>();
		}
		InitUI();
	}

	/// <summary>
	/// One row of the ability list. Type 0 shows the name as text; type 1 hides the text and shows
	/// iconName[icon]. icon defaults to 0, the gold icon.
	/// </summary>
	private struct Ability
	{
		public string name;
		public int type;	// 0=text 1=spirit
		public int icon;
		public string value;
	}

	/// <summary>
	/// Switches the slot between its text label and its icon sprite. It then moves the value label
	/// so it sits after whichever one is shown: x 49 after text, x 10 after the narrower icon.
	/// </summary>
	void SetProperty(Ability ability, GameObject parent, UILabel property)
	{
		if(ability.type == 0)
		{
			parent.transform.FindChild("Label").gameObject.SetActive(true);
			parent.transform.FindChild("Sprite").gameObject.SetActive(false);
			parent.transform.FindChild("Label").GetComponent<UILabel>().text = ability.name;
			property.gameObject.transform.localPosition = new Vector3(49f, -3f, 0f);
		}
		else
		{
			parent.transform.FindChild("Label").gameObject.SetActive(false);
			parent.transform.FindChild("Sprite").gameObject.SetActive(true);
			parent.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = iconName[ability.icon];
			property.gameObject.transform.localPosition = new Vector3(10f, -3f, 0f);
		}
		property.text = ability.value;
	}

	public void InitUI()
	{
		//先根据index设置图像 如果等级是1级就用默认图像 否则通过计算来设置图像
		string resultPetName = "result_select_pet" + (index + 1);
		// Example: index 0 at level 1 uses "result_select_pet1"; at level 3 it uses
		// "result_select_pet1_2".
		string petName = resultPetName + "_" + (itemStatus.level - 1);
		img.spriteName = (itemStatus.level == 1 ? resultPetName : petName);

		//设置属性显示
		System.Collections.Generic.List<Ability> abilityItems = new System.Collections.Generic.List<Ability>();
		// Every stat comes from the ability entry for the current level, so level must be at least
		// 1 and within the ability array. Stats of zero are left out, so the list order decides
		// which slot each remaining stat lands in.
		if(itemProperty.ability[itemStatus.level - 1].JumpForce > 0f)
		{
			abilityItems.Add(new Ability(){name = Localization.Get("SelectAttrJump"), value = "+" + itemProperty.ability[itemStatus.level - 1].displayJump.ToString()});
		}
		if(itemProperty.ability[itemStatus.level - 1].Speed > 0f)
		{
			abilityItems.Add(new Ability(){name = Localization.Get("SelectAttrSpeed"), value = "+" + itemProperty.ability[itemStatus.level - 1].displaySpeed.ToString()});
		}
		if(itemProperty.ability[itemStatus.level - 1].Skill > 0f)
		{
			abilityItems.Add(new Ability(){name = Localization.Get("SelectAttrSkill"), value = "+" + itemProperty.ability[itemStatus.level - 1].displaySkill.ToString()});
		}
		if(itemProperty.ability[itemStatus.level - 1].AddGold > 0f)
		{
			// Fractions become percentages, so an AddGold of 0.15 shows "+15%".
			abilityItems.Add(new Ability(){name = "ADD GOLD", type = 1, value = "+" + (itemProperty.ability[itemStatus.level - 1].AddGold * 100).ToString() + "%"});
		}
		if(itemProperty.ability[itemStatus.level - 1].AddExp > 0f)
		{
			abilityItems.Add(new Ability(){name = "ADD EXP", type = 1, icon = 1, value = "+" + (itemProperty.ability[itemStatus.level - 1].AddExp * 100).ToString() + "%"});
		}
		if(itemProperty.ability[itemStatus.level - 1].AddLife > 0)
		{
			abilityItems.Add(new Ability(){name = "ADD LIFE", type = 1, icon = 3, value = "+" + (itemProperty.ability[itemStatus.level - 1].AddLife).ToString()});
		}
		if(itemProperty.ability[itemStatus.level - 1].GetTime > 0)
		{
			abilityItems.Add(new Ability(){name = "GetTime", type = 1, icon = 2, value = "+" + (itemProperty.ability[itemStatus.level - 1].GetTime * 100).ToString() + "%"});
		}
		// Slots are filled in list order: the jump slot takes the first entry, speed the second
		// and skillful the third. Entries past the third are not shown, and a single entry leaves
		// only the jump slot visible.
		speed.SetActive(false);
		skillful.SetActive(false);
		jump.SetActive(true);
		SetProperty(abilityItems[0], jump, jumpProperty);
		if(abilityItems.Count == 2)
		{
			speed.SetActive(true);
			SetProperty(abilityItems[1], speed, speedProperty);
		}
		if(abilityItems.Count >= 3)
		{
			speed.SetActive(true);
			SetProperty(abilityItems[1], speed, speedProperty);
			skillful.SetActive(true);
			SetProperty(abilityItems[2], skillful, skillfulProperty);
		}

		//根据status判断状态
		switch (itemStatus.status)
		{
			// Status 0 shows the lock and a price button. Status 1 shows the card as owned. Any
			// other value leaves the widgets as they were.
			case 0:
				UnLockUI();
				break;
			case 1:
				lockImg.gameObject.SetActive(false);
				img.color = Color.white;
				btnGold.gameObject.SetActive(false);
				btnJewels.gameObject.SetActive(false);
				// Only the card matching the current selection shows the Selected marker; every
				// other owned card offers the select button.
				if(GameConfig.petIndex == index + 1)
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
	}

	void UnLockUI()
	{
		lockImg.gameObject.SetActive(true);
		Selected.gameObject.SetActive(false);
		btnSelect.gameObject.SetActive(false);
		goldPrice.text = itemProperty.GoldPrice.ToString();
		jewelsPrice.text =  itemProperty.JewelsPrice.ToString();
		// currencyType 0 offers only the gold button and 1 only the jewels button; other values
		// leave both buttons as they were.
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
		// Cases are compared with the clicked GameObject's exact name, including letter case.
		switch(obj.name)
		{
			case "btnSelect":
				GameConfig.petIndex = index + 1;
                GameDataManger.SetPetIndex(GameConfig.petIndex);
				manager.GetComponent<SimpleSelectUIManager>().NotifySelectedItem();
				refreshUI = true;
				break;
			case "BtnGold":
				// Too little gold opens the store and returns before any state changes and before
				// BuyInPlayGame.
				if(itemProperty.GoldPrice > GameDataManger.CurrentPlayerInfo.gold)
				{
                    sceneManager.OpenStore();
					return;
				}
				// A purchase both unlocks and selects the pet. status is set to 1 on the same
				// itemStatus that UnlockPet receives, so the redraw below shows the owned state.
				GameDataManger.CurrentPlayerInfo.gold -= itemProperty.GoldPrice;
                GameDataManger.SavePlayerInfo();
                GameConfig.petIndex = index + 1;
                GameDataManger.SetPetIndex(GameConfig.petIndex);
                itemStatus.status = 1;
				GameDataManger.UnlockPet(index + 1, itemStatus, "Coins");
				// The manager redraws the card that was selected before, clearing its marker, then
				// records this pet as the selection.
				manager.GetComponent<SelectPetManager>().NotifySelectedItem();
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
                GameConfig.petIndex = index + 1;
                GameDataManger.SetPetIndex(GameConfig.petIndex);
                itemStatus.status = 1;
                GameDataManger.UnlockPet(index + 1, itemStatus, "Jewel");
				var umengpar = new System.Collections.Generic.Dictionary<string, string>()
				{
					{"cost_on","unlock_pet"}
				};
				UmengInterface.TrackEvent(UmengEvent.jewels_cost, umengpar);
				manager.GetComponent<SelectPetManager>().NotifySelectedItem();
				refreshUI = true;
				break;
			default:
				break;
		}
		// Reached by every click that does not return early, including names that match no case.
		BuyEventOccur.BuyInPlayGame();
		if(refreshUI)
		{
			// Redraws this card after the manager has reset the previous one.
			InitUI();
		}
	}
}
