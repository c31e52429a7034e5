/*
 * Shows the level-complete panel and applies the run's results. OnFinished, guarded by the static
 * finishFlag, rates the run with one to three stars and updates the saved best time and star
 * count. It then grants gold and exp, with at most one level-up, saves player data, starts the
 * star animation and shows an interstitial. Start hides the panel, clears finishFlag, caches
 * GUIController and subscribes currency refresh, which OnDestroy removes. UploadRecord chains
 * create, upload and confirm calls to the multiplayer service, and BtnClick routes presses by
 * object name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * Describes the status of the game upon completion.
 * Can be displayed onto the GUI.
 **/
public class Finished : MonoBehaviour
{

    public GameObject selectInterface;

    public UILabel timeLabel;
    public UILabel bestTimeLabel;
    public UILabel bonusLabel;
    public UILabel expLabel;

    public UISprite[] stars;

    public UILabel goldLabel;
    public UILabel jewelsLabel;

    public UISlider lvSlider;
    public UILabel playerLv;
    public UILabel levelLabel;
    public UISprite CurCharactor;
    public UISprite CurMoto;

    public SceneManager sceneManager;
    private GUIController guiController;
    /// <summary>
    /// Static so PlayTime can block pausing after the level is done; cleared in Start and set in
    /// OnFinished once the level config is found.
    /// </summary>
    public static bool finishFlag = false;

    /// <summary>
    /// Seconds from ts1 to ts2 as text; negative when ts2 is earlier.
    /// </summary>
    string TimeDiffString(TimeSpan ts1, TimeSpan ts2)
    {
        return (ts2 - ts1).TotalSeconds.ToString();
    }

    /**
     * Sets the finished panel upon game completion.
     * 
     * @param finishTime The finish time of the game.
     **/
    public void OnFinished(TimeSpan finishTime)
    {
        int elapsedTime;
        if (finishFlag)
        {
            return; //防止onfinished多次调用
        }
        AdMobInterface.RemoveBanner();
        sceneManager.soundManager.PlaySceneSound(SoundType.Celebration);
        // Without a LevelConfig the method stops after removing the banner and playing the sound.
        // finishFlag stays clear, so a later call runs the whole sequence again.
        LevelConfig conf = sceneManager.scene.GetComponent<LevelConfig>();
        if (conf == null)
        {
            return;
        }
        finishFlag = true;

        // Numbers the level within its scene: scene 3, level 27 and 12 levels per scene give 27 -
        // 24 = 3, shown as "3 - 3".
        string levelInScene = String.Format("{0} - {1}", GameConfig.currentScene, GameConfig.currentLevel - (GameConfig.currentScene - 1) * GameConfig.levelCountInScene);
        levelLabel.text = Localization.Get("PlayResultLevelText") + " " + levelInScene;
        // Run time in milliseconds, built from the minute, second and millisecond parts weighted
        // by the DateMark constants; lvTime and TypicalTime * 1000 are compared in this unit.
        elapsedTime = finishTime.Minutes * DateMark.MIN_WIGHT_IN_MILLSEC + finishTime.Seconds * DateMark.SEC_WIGHT_IN_MILLSEC + finishTime.Milliseconds;
        /** Calculate time for displaying. */
        timeLabel.text = CommonMethod.TimeSpanToFormatTime(finishTime);

        /** Calculate and display the least time taken. */
        LevelModel level = GameDataManger.GetCurrentLevel(GameConfig.currentLevel);
        // Read before lvStar is raised below, so it is true only when the level had no stars
        // before this run.
        bool first = level.lvStar == LevelStatus.NOSTAR;

        // A stored time of 0 means there is no best time yet, so this run becomes the best.
        if (level.lvTime == 0)
        {
            bestTimeLabel.text = timeLabel.text;
            level.lvTime = elapsedTime;
        }
        else
        {
            bestTimeLabel.text = CommonMethod.SecondToFormatTime(level.lvTime);
        }
        // Every finish earns at least one star.
        int starCnt = 1;
        /** Rating is based on time taken and times of retries. */
        if (level.lvTime > elapsedTime)
        {
            level.lvTime = elapsedTime;
            bestTimeLabel.text = timeLabel.text;
        }
        // TypicalTime is in seconds: 40 gives 40000 ms, so a 38500 ms run earns this star and a
        // 41000 ms run does not.
        if (conf.TypicalTime * 1000 >= elapsedTime)
        {
            starCnt++;
        }
        // The third star comes only when retryCount equals retryCountForPerGame; their difference
        // is what FinishChallenge receives below.
        if (GUIController.retryCount == GUIController.retryCountForPerGame)
        {
            starCnt++;
        }

        // Stored stars only go up; a weaker run never lowers them.
        if (level.lvStar < starCnt)
        {

            level.lvStar = starCnt;
        }

        ChallengeModel.FinishChallenge(GUIController.retryCountForPerGame - GUIController.retryCount, starCnt, Motorcycle_Controller.frontflipCount, Motorcycle_Controller.backflipCount);

        //displays starCnt stars with a delay.
        StartCoroutine(SetStars(starCnt));

        // The level is saved only after the best time and stars are settled.
        GameDataManger.SaveLevel(GameConfig.currentLevel, level);
        /** Calculate rewards. */
        int gold = SceneManager.gameMode == SceneMode.CommonSingle ? 0 : conf.Gold;
        bonusLabel.text = "+" + gold.ToString();

        int exp = SceneManager.gameMode == SceneMode.CommonSingle ? 0 : conf.Exp;
        expLabel.text = "+" + exp;

        // Exp needed at the current level, read before any level-up.
        int totalexp = GameDataManger.GetPlayerLevelupExp();
        // At most one level-up per finish. With 90 exp, 50 gained and 120 needed, the level rises,
        // 20 exp carries over and power refills to the maximum.
        if (GameDataManger.CurrentPlayerInfo.exp + exp >= totalexp)
        {
            GameDataManger.CurrentPlayerInfo.level++;
            Dictionary<string, string> eventData = new Dictionary<string, string>();
            eventData.Add("Level", GameDataManger.CurrentPlayerInfo.level.ToString());
            UmengInterface.TrackEvent(UmengEvent.levelup, eventData);
            GameDataManger.CurrentPlayerInfo.exp = GameDataManger.CurrentPlayerInfo.exp + exp - totalexp;
            GameDataManger.CurrentPlayerInfo.Power = GameConfig.MaxPower;
        }
        else
        {
            GameDataManger.CurrentPlayerInfo.exp += exp;
        }
        // Read again so that, after a level-up, the slider uses the new level's requirement.
        totalexp = GameDataManger.GetPlayerLevelupExp();

        lvSlider.value = GameDataManger.CurrentPlayerInfo.exp / (float)totalexp;
        playerLv.text = "lv." + GameDataManger.CurrentPlayerInfo.level;

        // Gold is added after the level-up logic and saved in the same SavePlayerInfo call.
        GameDataManger.CurrentPlayerInfo.gold += gold;
        GameDataManger.SavePlayerInfo();
        goldLabel.text = GameDataManger.CurrentPlayerInfo.gold.ToString();
        jewelsLabel.text = GameDataManger.CurrentPlayerInfo.jewels.ToString();

        AdMobInterface.DisplayInterstitial(20.0f);

        // The win event goes out only on the level's first clear and carries the run time in
        // milliseconds.
        if (first)
        {
            Dictionary<string, string> eventData = new Dictionary<string, string>();
            eventData.Add("Level", levelInScene);
            UmengInterface.TrackEvent(UmengEvent.game_win, eventData, elapsedTime);
        }
    }


    /// <summary>
    /// Uploads a race recording only when GameStatus is FINISHED and the score passes the cached
    /// limit; it then creates a record, uploads the file, and confirms the record with whether the
    /// upload worked.
    /// </summary>
    private void UploadRecord(int score)
    {
        if (GUIController.GameStatus != GuiStatus.FINISHED)
        {
            return;
        }

        // Recording stops with the score even when the upload check below fails.
        SceneManager.moto.GetComponent<TransformRec>().StopRecord(score);

        int cur_scene_id = GameConfig.currentLevel;
        // Uploads only when the cached data for this level accepts the score: above 5000 and below
        // its stored limit.
        if (!SampleGameManager.Instance.CanUpload(cur_scene_id, score))
        {
            return;
        }

        // The local file name is fixed, so each upload overwrites the previous recording file.
        string local_file = "record.kwrec";
        SceneManager.moto.GetComponent<TransformRec>().SaveToFile(local_file);
        int petLevel = GameDataManger.GetPetStatus(GameConfig.petIndex).level;
        // The bike, rider and pet choices, plus the pet's level, are sent with the record.
        MultiPlayerInfo pInfo = new MultiPlayerInfo(GameConfig.motorbikeIndex, GameConfig.playerIndex, GameConfig.petIndex, petLevel);

        // Creating the record returns a record id and a file id. Only on error code 0 is the file
        // uploaded, and the record is then confirmed with whether the upload returned 0; the
        // confirm result is not handled.
        MultiPlayersGame.CreateRecord(cur_scene_id, MultiPlayersGame.ver_code, pInfo, score, (int err_code, int record_id, string file_id) =>
        {
            if (err_code == 0)
            {
                MultiPlayersGame.UploadFile(file_id, local_file, (int err_code2) =>
                {
                    MultiPlayersGame.ConfirmRecord(record_id, err_code2 == 0, (int err_code3) =>
                    {
                    });
                });
            }
        });

    }

    /**
     * Displays starCnt stars.
     * 
     * @param starCnt Times of stars earned.
     **/
    IEnumerator SetStars(int starCnt)
    {
        for (int i = 0; i < starCnt; ++i)
        {
            if (i == 0)
            {
                // The first star appears after 1.5 seconds and each further star 1 second later,
                // so 3 stars appear at 1.5, 2.5 and 3.5 seconds.
                yield return new WaitForSeconds(1.5f);
            }
            else
            {
                yield return new WaitForSeconds(1.0f);
            }

            // stars must hold at least starCnt entries; OnFinished passes at most 3.
            stars[i].gameObject.SetActive(true);
            sceneManager.soundManager.PlaySceneSound(SoundType.FinishStar);

        }
    }

    void Start()
    {
        // The panel starts hidden and the static flag is cleared for this scene.
        gameObject.SetActive(false);
        finishFlag = false;

        BuyEventOccur.BuyInPlayGameSceneEvent += RefreshCurrency;
        // BtnClick depends on this cached controller.
        guiController = sceneManager.GetComponent<GUIController>();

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
    }

    public void InitRiderIcon()
    {
        // The sprite name arrays start at index 0, while the selection indices start at 1.
        CurCharactor.spriteName = GameConfig.RiderSpriteName[GameConfig.playerIndex - 1];
        CurMoto.spriteName = GameConfig.MotoSpriteName[GameConfig.motorbikeIndex - 1];
    }

    public void BtnClick(GameObject obj)
    {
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
            case "btnNext":
                guiController.LoadNextLevel();
                break;
        }
    }
}
