/*
 * Offers a rewarded video for the ad zone named by zoneIdKey and closes the dialog once the player
 * answers. Availability is queried on Start and again on every enable. The availability callback
 * registered in Start is removed in OnDestroy, so the ad manager does not keep calling a destroyed
 * panel.
 */
using UnityEngine;

public class AskPlayAdsUI : MonoBehaviour
{
	public GUIController guiController;
	public DialogUI dialogUI;
	public int whoOpenMe;
	
	public  string zoneIdKey = string.Empty;
	
	
	void  Start()
	{
		ADCAdManager.IsVideoAvailableByZoneKey(zoneIdKey);
		ADCAdManager.AddOnAdAvailabilityChangeMethod(OnAvailabilityChange);
	}

	void OnDestroy()
	{
		ADCAdManager.RemoveOnAdAvailabilityChangeMethod(OnAvailabilityChange);
	}
	
	void OnEnable()
	{
		ADCAdManager.IsVideoAvailableByZoneKey(zoneIdKey);
	}
	
	/// <summary>
	/// Both buttons fall through to the scene switch, so in GamePlay the dialog is hidden after
	/// either answer. When whoOpenMe is 1, the SaveMe dialog is shown again; HomePage does nothing
	/// here.
	/// </summary>
	public void BtnClick(GameObject obj)
	{
		switch (obj.name)
		{
		case "btnYes":
			MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClick);
			ADCAdManager.ShowVideoAdByZoneKey(zoneIdKey,false,false);
			
			break;
		case "btnNo":
			MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClose);
			
			break;
		default:
			break;
		}

		switch (Application.loadedLevelName)
		{
		case "HomePage":
			break;
		case "GamePlay":
			guiController.DialogHide(PlayGameDialogType.AskPlayAds , 0.25f , false);
			if(whoOpenMe == 1)
			{
				guiController.DialogShow(PlayGameDialogType.SaveMe , string.Empty , 0.25f);
			}
			
			break;
		}
		
	}
	
	public void OnAvailabilityChange(bool availability, string zoneId)
	{
		if(ADCAdManager.GetZoneIdByKey(ADCAdManager.PlaySceneAdZone) == zoneId)
		{
			if(Localization.language != "Chinese" && GameData.GetInt(ADCAdManager.PlaySceneAdZone , 0) < 20)
			{
			}
		}
	}
}
