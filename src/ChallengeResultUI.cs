/*
 * Result panel for a paid challenge replay, where costType selects gold (1000) or jewels (10) as
 * the fee. Replay checks power first, then the fee, and only after both pass does it deduct them,
 * save and reload the current scene.
 */
using UnityEngine;

public class ChallengeResultUI : MonoBehaviour
{
	public GameObject sceneManager;
	public UILabel goldCount;
	public UILabel badgeCount;
	
	public UISprite priceIcon;
	public UILabel price;
	
	private GUIController gui;
	
	private int cost;
	
	private int costType;
	void Start()
	{
		gui = sceneManager.GetComponent<GUIController>();
	}
	
	void OnEnable()
	{
		goldCount.text = string.Empty;
		badgeCount.text = string.Empty;
		
		// For any costType other than 1 or 2, the icon and cost keep the values they held before.
		switch (costType)
		{
		case 1:
			priceIcon.spriteName = "menu__up_coin";
			cost = 1000;
			break;
		case 2:
			priceIcon.spriteName = "menu__up_zs";
			cost = 10;
			break;
		default:
			break;
		}
		
		price.text = cost.ToString();
	}
	
	public void BtnClick(GameObject obj)
	{
		if (obj.name == "Back")
		{
			MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClose);
		}
		else
		{
			MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClick);
		}
		
		switch (obj.name)
		{
		case "btnReplay":
			Replay();
			break;
		case "btnMenu":
		case "Back":
			gui.ToHome();
			break;
		default:
			break;
		}
	}
	
	private void Replay()
	{
		if (GameDataManger.CurrentPlayerInfo.Power < GameConfig.powerCostForPerSingleGame)
		{
			gui.DialogShow (PlayGameDialogType.BuyPower ,string.Empty,  0.25f);
		}
		else
		{
			switch (costType)
			{
				case 1:
					// Returning here leaves both gold and power untouched, so nothing is charged
					// when the player is sent to the store.
					if (cost > GameDataManger.CurrentPlayerInfo.gold)
					{
						gui.OpenStore();
						return;
					}
					GameDataManger.CurrentPlayerInfo.gold -= cost;
					break;
				case 2:
					if (cost > GameDataManger.CurrentPlayerInfo.jewels)
					{
						gui.OpenStore();
						return;
					}
					GameDataManger.CurrentPlayerInfo.jewels -= cost;
					break;
				default:
					break;
			}
			GameDataManger.CurrentPlayerInfo.Power -= GameConfig.powerCostForPerSingleGame;
			// Saving comes before the reload so the deductions survive the scene change.
			GameDataManger.SavePlayerInfo();
			gui.InitStatus();
			
			Application.LoadLevel(Application.loadedLevel);
		}
	}
}
