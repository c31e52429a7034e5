/*
 * Decides whether the play-ad button on the save-me panel is enabled. It uses the language, the
 * value stored under PlaySceneAdZone and the ad availability callbacks.
 */
using UnityEngine;
public class SaveMeUI : MonoBehaviour {
    public UIButton btnPlayAds;
    public GameObject comesoonLabel;

    private void Start()
    {
        // For the Chinese language, the button stays disabled with a coming-soon label, and no
        // availability callback is registered.
        if (Localization.language == "Chinese")
        {
            btnPlayAds.isEnabled = false;
            comesoonLabel.SetActive(true);
        }
        else
        {
            ADCAdManager.AddOnAdAvailabilityChangeMethod(OnAvailabilityChange);
        }
    }

    void OnDestroy()
    {
        ADCAdManager.RemoveOnAdAvailabilityChangeMethod(OnAvailabilityChange);
    }

    /// <summary>
    /// Disables the button when the stored value has reached 20 or no video is available. Only
    /// OnAvailabilityChange re-enables it.
    /// </summary>
    void OnEnable()
    {
        if (Localization.language == "Chinese")
        {
            return;
        }
        if (GameData.GetInt(ADCAdManager.PlaySceneAdZone, 0) == 20)
        {
            btnPlayAds.isEnabled = false;            
        }
        if (!ADCAdManager.IsVideoAvailableByZoneKey(ADCAdManager.PlaySceneAdZone))
        {
            btnPlayAds.isEnabled = false;           
        }
    }
    public void OnAvailabilityChange(bool availability,string zoneId)
    {
        // Re-enables the button only for the play-scene zone, when an ad is available, the
        // language is not Chinese and the stored value is below 20.
        if (ADCAdManager.GetZoneIdByKey(ADCAdManager.PlaySceneAdZone) == zoneId && availability && Localization.language != "Chinese" && GameData.GetInt(ADCAdManager.PlaySceneAdZone, 0) < 20)
        {  
            btnPlayAds.isEnabled = true;
        }
    }
}
