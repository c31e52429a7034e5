/*
 * Drives the level-failed panel. OnFailed fills the panel with the level name, the single task's
 * progress, currency and player level. It also plays the failure sound, shows an interstitial and
 * sends an analytics event. The static failedFlag makes later OnFailed calls return at once; Start
 * clears the flag, hides the panel, hooks currency refresh to in-scene purchases and sets up the
 * ad button by language. OnEnable checks the ad button again each time the panel appears, and
 * BtnClick routes presses by GameObject name to GUIController or the rider and bike selection
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;
public class Failed : MonoBehaviour
{
    public GameObject selectInterface;

    public UILabel goldLabel;
    public UILabel jewelsLabel;
    public UILabel levelLabel;

    public UISlider lvSlider;
    public UILabel playerLv;

    public UIButton btnPlayAds;
    public Transform btnSkip;
    public Transform btnNext;

    public UISprite CurCharactor;
    public UISprite CurMoto;

    public UILabel comesoon;
    public UISprite TaskIcon;
    public UILabel progressLabel;
    public UISprite TaskStatus;
    /// <summary>
    /// Task progress count passed into OnFailed; count-based tasks show it as "count / target".
    /// </summary>
    private int _taskItemCount;
    private float _finalHeight;
    private SceneManager _sceneManager;
    private GUIController guiController;
    private LevelConfig config;
    /// <summary>
    /// Ad zone key whose video availability decides, in OnEnable, whether the play-ads button is
    /// enabled.
    /// </summary>
    public string zoneIdKey = string.Empty;
    /// <summary>
    /// Task icon sprites indexed by LevelConfig.ConditionIndex, the same index the switch in
    /// InitSingleTaskUI compares with SingleModeTaskType values; slot 4 holds no sprite name.
    /// </summary>
    readonly string[] taskIconName = { "rw_star", "rw_up", "rw_qkf", "rw_hkf", string.Empty, "rw_sc", "rw_time" };
    readonly string taskNotComplete = "tb_tishi";
    /// <summary>
    /// Static so PlayTime can refuse to pause once the failure panel is up; set at the end of
    /// OnFailed and cleared in Start.
    /// </summary>
    public static bool failedFlag = false;

    public void OnFailed(int taskItemCount, float finalHeight, SceneManager sceneManager)
    {
        if (failedFlag)
        {
            return; //防止onfailed多次调用
        }
        AdMobInterface.RemoveBanner();
        _taskItemCount = taskItemCount;
        _finalHeight = finalHeight;
        _sceneManager = sceneManager;

        _sceneManager.soundManager.PlaySceneSound(SoundType.Failed);
        // guiController is assigned only here, so BtnClick relies on OnFailed having run first.
        guiController = _sceneManager.GetComponent<GUIController>();

        // Needs _sceneManager and _taskItemCount to be set above, because it reads the level
        // config and the progress count.
        InitSingleTaskUI();

        // Turns the global level number into a number within the scene: scene 2, level 15 and 12
        // levels per scene give 15 - 12 = 3, shown as "2 - 3".
        string levelInScene = string.Format("{0} - {1}", GameConfig.currentScene, GameConfig.currentLevel - (GameConfig.currentScene - 1) * GameConfig.levelCountInScene);
        levelLabel.text = Localization.Get("PlayResultLevelText") + " " + levelInScene;

        goldLabel.text = GameDataManger.CurrentPlayerInfo.gold.ToString();
        jewelsLabel.text = GameDataManger.CurrentPlayerInfo.jewels.ToString();
        playerLv.text = "lv." + GameDataManger.CurrentPlayerInfo.level;
        // Fraction of the exp needed for the next level, e.g. 30 of 120 gives 0.25; the float cast
        // stops integer division from truncating it to 0.
        lvSlider.value = GameDataManger.CurrentPlayerInfo.exp / (float)GameDataManger.GetPlayerLevelupExp();
        AdMobInterface.DisplayInterstitial(20.0f);
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("Level", levelInScene);
        // The same scene-level string labels the analytics event.
        UmengInterface.TrackEvent(UmengEvent.game_failed, eventData);
        failedFlag = true;
    }
    // Use this for initialization
    void Start()
    {
        // The panel starts hidden; each later activation runs OnEnable, which resets its buttons.
        gameObject.SetActive(false);

        // Clears the static flag left over from an earlier scene load so OnFailed can run again.
        failedFlag = false;


        // Removed in OnDestroy so the static event stops calling into this panel once it is
        // destroyed.
        BuyEventOccur.BuyInPlayGameSceneEvent += RefreshCurrency;
        // With the Chinese localization the ad button stays disabled with a coming-soon text, and
        // no ad availability callback is registered.
        if (Localization.language == "Chinese")
        {
            btnPlayAds.isEnabled = false;
            comesoon.text = Localization.Get("DialogComesoon");
        }
        else
        {
            comesoon.text = Localization.Get("PlayResultPlayAds");

            ADCAdManager.AddOnAdAvailabilityChangeMethod(OnAvailabilityChange);
        }
        InitRiderIcon();
    }

    void RefreshCurrency()
    {
        goldLabel.text = GameDataManger.CurrentPlayerInfo.gold.ToString();
        jewelsLabel.text = GameDataManger.CurrentPlayerInfo.jewels.ToString();
    }

    void OnDestroy()
    {
        BuyEventOccur.BuyInPlayGameSceneEvent -= RefreshCurrency;
        ADCAdManager.RemoveOnAdAvailabilityChangeMethod(OnAvailabilityChange);
    }

    /// <summary>
    /// Runs each time the panel is shown: the skip and next buttons shrink to zero scale and the
    /// ads button ends at normal scale.
    /// </summary>
    void OnEnable()
    {
        btnSkip.localScale = Vector3.zero;
        btnNext.localScale = Vector3.zero;

        btnPlayAds.gameObject.transform.localScale = Vector3.zero;
        btnPlayAds.gameObject.transform.localScale = Vector3.one;

        if (Localization.language == "Chinese") return;

        // Enabled only when a video is ready for zoneIdKey and the stored count for the play-scene
        // ad zone is not 20; the check below keeps it off at 20.
        btnPlayAds.isEnabled = ADCAdManager.IsVideoAvailableByZoneKey(zoneIdKey) && GameData.GetInt(ADCAdManager.PlaySceneAdZone) != 20;

        if (GameData.GetInt(ADCAdManager.PlaySceneAdZone) == 20)
        {
            btnPlayAds.isEnabled = false;
        }

    }

    /// <summary>
    /// Picks the icon, status sprite and progress text from the level's task condition; a Racing
    /// task hides the whole task group instead.
    /// </summary>
    void InitSingleTaskUI()
    {
        config = _sceneManager.scene.GetComponent<LevelConfig>();
        TaskIcon.spriteName = taskIconName[config.ConditionIndex];
        TaskStatus.gameObject.SetActive(true);
        progressLabel.gameObject.SetActive(true);
        progressLabel.color = new Color(255, 255, 255, 255);
        // Target value of the current task, used as the right side of the progress text.
        string condition = config.Conditions[config.ConditionIndex].ToString();

        switch (config.ConditionIndex)
        {
            case (int)SingleModeTaskType.GetItem:
            case (int)SingleModeTaskType.Frontflip:
            case (int)SingleModeTaskType.Backflip:
            case (int)SingleModeTaskType.DeathCount:
                TaskStatus.spriteName = taskNotComplete;
                // Count-based tasks show progress against the target, e.g. 2 items collected of 5
                // gives "2 / 5".
                progressLabel.text = _taskItemCount.ToString() + " / " + condition;
                break;
            case (int)SingleModeTaskType.Height:
                TaskStatus.spriteName = taskNotComplete;
                // Height tasks always show 0 progress, with a metre suffix on the target.
                progressLabel.text = "0 / " + condition + "m";
                break;
            case (int)SingleModeTaskType.Racing:
                TaskIcon.transform.parent.gameObject.SetActive(false);
                break;
            case (int)SingleModeTaskType.CountingDown:
                TaskStatus.spriteName = taskNotComplete;
                // Countdown tasks show a zeroed time in red.
                progressLabel.color = new Color(1, 0, 0, 255);
                progressLabel.text = CommonMethod.SecondToFormatTime(0);
                break;
        }
    }

    public void InitRiderIcon()
    {
        // The sprite name arrays start at index 0, while playerIndex and motorbikeIndex start at
        // 1.
        CurCharactor.spriteName = GameConfig.RiderSpriteName[GameConfig.playerIndex - 1];
        CurMoto.spriteName = GameConfig.MotoSpriteName[GameConfig.motorbikeIndex - 1];
    }

    public void BtnClick(GameObject obj)
    {

        // The ads button plays no click sound; every other button does.
        if (obj.name != "btnPlayAds")
            MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClick);
        switch (obj.name)
        {
            case "SelRider":
            case "SelMoto":
                if (obj.name == "SelRider")
                {
                    selectInterface.GetComponent<SimpleSelectUIManager>().curSelectManager = selectInterface.GetComponent<SelectRiderManager>();
                }
                else
                {
                    selectInterface.GetComponent<SimpleSelectUIManager>().curSelectManager = selectInterface.GetComponent<SelectMotoManager>();
                }

                // Hands this panel's icon refresh to the selection screen so a newly picked rider
                // or bike shows here.
                selectInterface.GetComponent<SimpleSelectUIManager>().InitRiderIcon = InitRiderIcon;
                selectInterface.SetActive(true);
                break;
            case "AddCoins":
            case "AddJewel":
                guiController.OpenStore();
                break;
            case "btnMenu":
                guiController.ToHome();
                break;
            case "btnLevel":
                guiController.ToSelectLevelUI();
                break;
            case "btnReplay":
                guiController.Replay();
                break;
            case "btnPlayAds":
                guiController.AskIfPlayAds(obj);
                break;
            case "btnNext":
                guiController.LoadNextLevel();
                break;
        }
    }
    /// <summary>
    /// Re-enables the ad button when the play-scene zone reports a video available, under the same
    /// language and count limit used in OnEnable.
    /// </summary>
    public void OnAvailabilityChange(bool availability, string zoneId)
    {
        if (ADCAdManager.GetZoneIdByKey(ADCAdManager.PlaySceneAdZone) == zoneId && availability && Localization.language != "Chinese" &&
            GameData.GetInt(ADCAdManager.PlaySceneAdZone) < 20)
        {
            btnPlayAds.isEnabled = true;
        }
    }
}
