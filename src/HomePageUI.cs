/*
 * Runs the home screen: it wires the menu buttons, restores saved settings, and opens feature
 * panels. Opening a panel scales the menu buttons away and can add a dark backdrop. On start,
 * GameConfig.returnValue decides which panel is reopened, and badges are refreshed for finished
 * multiplayer matches, challenges and daily rewards. GameConfig.isButtonClick is a lock that
 * ButtonClick sets and PlaneShow clears once a panel is active. showCount tracks backdrop requests
 * so that HideBlack removes the backdrop only when none are left. The Escape key goes to
 * BackKeyEvent first and offers to quit only when nothing handles it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomePageUI : MonoBehaviour
{
    public GameObject singlePlayer;
    public GameObject multiplayers;
    public GameObject dailyReward;
    public GameObject store;
    public GameObject mission;
    public GameObject challenge;
    public GameObject rateUs;
    public GameObject setting;
    public GameObject character;
    public GameObject pet;
    public GameObject moto;

    public GameObject blackDepth;

    public GameObject singlePlayerPlane;
    public GameObject multiPlayerPlane;
    public GameObject dailyRewardPlane;
    public GameObject selectPlane;
    public GameObject settingPlane;
    public GameObject missionPlane;
    public GameObject storePlane;
    public GameObject challengePlane;
    public GameObject bounsPlane;
    public GameObject cgPlane;

    public GameObject Model3D;

    public GameObject playerInfo;
    public GameObject playerTimer;
    public GameObject rewardTime;
    /// <summary>
    /// Badge label under the multiplayer button, found in Awake and filled by MultiGameCallback.
    /// </summary>
    private UILabel multiMsgCount;

    /// <summary>
    /// Count of open panels that asked for the dark backdrop. PlaneShow raises or lowers it, and
    /// HideBlack clamps it at zero.
    /// </summary>
    private int showCount = 0;

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Every menu button goes to BtnClick, which switches on the button's GameObject name, so
        // the names must match the cases in ButtonClick.
        UIEventListener.Get(singlePlayer).onClick = this.BtnClick;
        UIEventListener.Get(multiplayers).onClick = this.BtnClick;
        UIEventListener.Get(dailyReward).onClick = this.BtnClick;
        UIEventListener.Get(store).onClick = this.BtnClick;
        UIEventListener.Get(mission).onClick = this.BtnClick;
        UIEventListener.Get(challenge).onClick = this.BtnClick;
        UIEventListener.Get(rateUs).onClick = this.BtnClick;
        UIEventListener.Get(setting).onClick = this.BtnClick;
        UIEventListener.Get(character).onClick = this.BtnClick;
        UIEventListener.Get(pet).onClick = this.BtnClick;
        UIEventListener.Get(moto).onClick = this.BtnClick;
        // Saved settings override GameConfig, and its current values serve as defaults when
        // nothing is stored.
        GameConfig.isMusic = GameData.GetBool(GameKey.GameMusic.ToString(), GameConfig.isMusic);
        GameConfig.isSound = GameData.GetBool(GameKey.GameSound.ToString(), GameConfig.isSound);
        GameConfig.isVibrate = GameData.GetBool(GameKey.GameVibrate.ToString(), GameConfig.isVibrate);
        GameConfig.isTouch = GameData.GetBool(GameKey.GameControl.ToString(), GameConfig.isTouch);

        multiMsgCount = multiplayers.transform.FindChild("MsgCount/Label").GetComponent<UILabel>();
    }

    void Start()
    {
        // Subscribes to TipsUI's TipsShowOver event so the player info panel is refreshed when it
        // fires.
        TipsUI.Instance.TipsShowOver += VideoRefresh;

        // returnValue 1 and 2 both reopen the single-player panel at once, without the button
        // animation, and turn off the main camera. 3 reopens the multiplayer panel on sub view 3.
        // Any other value animates the buttons in after one second.
        if (GameConfig.returnValue == 1)
        {
            StartCoroutine(BtnAnimHide(0, false));
            StartCoroutine(PlaneShow(singlePlayerPlane, 0, false));
            Camera.main.gameObject.SetActive(false);
        }
        else if (GameConfig.returnValue == 2)
        {
            StartCoroutine(BtnAnimHide(0, false));
            StartCoroutine(PlaneShow(singlePlayerPlane, 0, false));
            Camera.main.gameObject.SetActive(false);
        }
        else if (GameConfig.returnValue == 3)
        {
            MultiPlayersUI.ShowSubUI = 3;
            CloseAllUI();
            StartCoroutine(BtnAnimHide(0, false));
            StartCoroutine(PlaneShow(multiPlayerPlane, 0, false));
        }
        else
        {
            Invoke("BtnAnimShow", 1);
        }

        // NewbieStatus defaults to true, so the reward and rate prompts start only once it has
        // been saved as false.
        if (!GameData.GetBool(GameKey.NewbieStatus.ToString(), true))
        {
            CheckReward();
            CheckRateUs();
        }
        playerInfo.SetActive(true);
        playerTimer.SetActive(true);
        rewardTime.SetActive(true);
        // Fills the badge from local data right away, and QueryGame later calls the same method
        // with its own result.
        MultiGameCallback(0, 1);

        MultiPlayersGame.QueryGame(this.MultiGameCallback);
    }

    private void VideoRefresh()
    {
        playerInfo.GetComponent<PlayerInfoUI>().Refresh();
    }

    private void MultiGameCallback(int err_code, int update_count)
    {
        // Only a successful result that reports updates changes the badge. The badge then shows
        // the count of finished matches and is hidden when that count is zero.
        if (0 == err_code && update_count > 0)
        {
            int finishCount = MultiPlayersGame.GetFinishCount();
            if (finishCount > 0)
            {
                multiMsgCount.parent.gameObject.SetActive(true);
                multiMsgCount.text = finishCount.ToString();
            }
            else
            {
                multiMsgCount.parent.gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Back returns false when no registered handler took the key, and only then is
            // quitting offered.
            if (!BackKeyEvent.Back())
            {
                GetComponent<DialogManger>().dialog.ShowDialog(DialogType.Confim, Localization.Get("DialogQuitGame"), null, () =>
                {
                    Application.Quit();
                }, null);
            }
        }
    }

    private void CloseAllUI(bool showHomepage = false)
    {
        // Closes the single-player and challenge panels if they are still open, passing on whether
        // the home page should reappear.
        if (singlePlayerPlane.activeSelf)
        {
            singlePlayerPlane.GetComponent<SinglePlayerUI>().HideUI(showHomepage);
        }

        if (challengePlane.activeSelf)
        {
            challengePlane.GetComponent<ChallengeUI>().HideUI(showHomepage);
        }
    }

    public void NewbieSinglePlayer()
    {
        StartCoroutine(CGBG());
    }

    public void BtnClick(GameObject obj)
    {
        ButtonClick(obj.name);
    }

    public void ButtonClick(string btName)
    {
        // A click is ignored while a previous one is still opening its panel.
        if (GameConfig.isButtonClick)
        {
            return;
        }

        // While NewbieStatus is true, or not yet stored, every menu button is ignored.
        if (!GameData.GetBool(GameKey.NewbieStatus.ToString(), true))
        {
            // PlaneShow releases the lock once the panel is active. The RateUs and offline
            // DailyReward cases open only a dialog and release it straight away.
            GameConfig.isButtonClick = true;
            switch (btName)
            {
                case "SinglePlayer":
                    StartCoroutine(CGBG());
                    break;
                case "MultiPlayers":
                {
                    if (MultiPlayersGame.GetFinishCount() > 0)
                    {
                        MultiPlayersUI.ShowSubUI = 3;
                    }
                    CloseAllUI();
                    StartCoroutine(BtnAnimHide(0, false));
                    StartCoroutine(PlaneShow(multiPlayerPlane, 0.25f, false));
                    break;
                }
                case "Character":
                    StartCoroutine(BtnAnimHide(0, true));
                    StartCoroutine(PlaneShow(selectPlane, 0.25f, false));
                    // The same select panel serves three buttons, with index 0 for Character, 2
                    // for Pet and 1 for Moto.
                    selectPlane.GetComponent<SelectUI>().SetChoose(0);
                    break;
                case "Pet":
                    StartCoroutine(BtnAnimHide(0, true));
                    StartCoroutine(PlaneShow(selectPlane, 0.25f, false));
                    selectPlane.GetComponent<SelectUI>().SetChoose(2);
                    break;
                case "Moto":
                    StartCoroutine(BtnAnimHide(0, true));
                    StartCoroutine(PlaneShow(selectPlane, 0.25f, false));
                    selectPlane.GetComponent<SelectUI>().SetChoose(1);
                    break;
                case "RateUs":
                    gameObject.GetComponent<DialogManger>().dialog.ShowDialog(DialogType.RewardHeart, null, null, null, null);
                    GameConfig.isButtonClick = false;
                    break;
                case "Setting":
                    StartCoroutine(PlaneShow(settingPlane, 0, true));
                    break;
                case "DailyReward":
                    // The daily reward panel needs a network connection, and without one a tip is
                    // shown instead.
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        StartCoroutine(PlaneShow(dailyRewardPlane, 0f, true));
                    }
                    else
                    {
                        gameObject.GetComponent<DialogManger>().dialog.ShowDialog(DialogType.Tips, Localization.Get("DialogNoNetwork"), null, null, null);
                        GameConfig.isButtonClick = false;
                    }
                    break;
                case "Store":
                    StartCoroutine(PlaneShow(storePlane, 0, false));
                    break;
                case "Mission":
                    UmengInterface.TrackEvent(UmengEvent.mission_page);
                    StartCoroutine(PlaneShow(missionPlane, 0, true));
                    break;
                case "Challenge":
                    UmengInterface.TrackEvent(UmengEvent.challenge_page);
                    StartCoroutine(PlaneShow(challengePlane, 0, true));
                    break;
            }
        }
    }

    private IEnumerator PlaneShow(GameObject plane, float time, bool isBlack)
    {
        // A backdrop panel adds to showCount and shows the backdrop, while any other panel
        // subtracts and hides it. The panel activates after the delay, and only then is the click
        // lock released.
        if (isBlack)
        {
            showCount++;
            blackDepth.SetActive(true);
        }
        else
        {
            showCount--;
            blackDepth.SetActive(false);
        }
        yield return new WaitForSeconds(time);
        plane.SetActive(true);
        GameConfig.isButtonClick = false;
    }

    private void CheckRateUs()
    {
        if (GameData.GetBool(GameKey.RateUsStatus.ToString(), true) && GameConfig.currentLevel>=5)
        {
            // Random.Range with ints excludes 100, so 30 of its 100 values show the prompt, a 30
            // percent chance. This applies only while RateUsStatus is still true and the level is
            // 5 or higher.
            int rand=Random.Range(0, 100);
            if (rand < 30)
            {
                gameObject.GetComponent<DialogManger>().dialog.ShowDialog(DialogType.RateUs, null, null, null, null);
            }
        }
    }

    private IEnumerator BtnAnimHide(float time, bool isModel)
    {
        yield return new WaitForSeconds(time);
        // Scales nine buttons to zero and slides Setting and RateUs out to x 565 and -565.
        // BtnAnimShow brings them back to scale one and x 454 and -454.
        TweenScale.Begin(singlePlayer, 0.25f, Vector3.zero);
        TweenScale.Begin(multiplayers, 0.25f, Vector3.zero);
        TweenScale.Begin(dailyReward, 0.25f, Vector3.zero);
        TweenScale.Begin(character, 0.25f, Vector3.zero);
        TweenScale.Begin(pet, 0.25f, Vector3.zero);
        TweenScale.Begin(moto, 0.25f, Vector3.zero);
        TweenScale.Begin(store, 0.25f, Vector3.zero);
        TweenScale.Begin(mission, 0.25f, Vector3.zero);
        TweenScale.Begin(challenge, 0.25f, Vector3.zero);
        TweenPosition.Begin(setting, 0.25f, new Vector3(565f, -242.9f, 0));
        TweenPosition.Begin(rateUs, 0.25f, new Vector3(-565f, -242.9f, 0));
    }

    private IEnumerator CGBG()
    {
        // Hides the buttons and plays the CG, and the single-player panel opens one second later
        // without a backdrop.
        StartCoroutine(BtnAnimHide(0, false));
        yield return new WaitForSeconds(0);
        cgPlane.GetComponent<CGUI>().PlayCG(true);
        StartCoroutine(PlaneShow(singlePlayerPlane, 1, false));
    }

    public void Show(bool isShow)
    {
        // A returning panel releases its backdrop request before the buttons animate back in.
        HideBlack();
        if (isShow)
        {
            BtnAnimShow();
        }
    }

    public void HideBlack()
    {
        // Only an active backdrop is counted down. At zero or below it is hidden and the count is
        // reset, so a negative count from PlaneShow does not carry over.
        if (blackDepth.activeInHierarchy)
        {
            showCount--;
            if (showCount <= 0)
            {
                blackDepth.SetActive(false);
                showCount = 0;
            }
        }
    }

    public void CheckReward()
    {
        // Rewards are checked only once MultiPlayersGame.TimeNow holds a value other than
        // DateTime.MinValue.
        if (MultiPlayersGame.TimeNow != System.DateTime.MinValue)
        {
            RefreshDailyReward();
        }
    }

    public void CheckMission()
    {
        // The challenge button's Tips child shows while ChallengeModel reports any finished
        // challenge.
        if (ChallengeModel.GetFinishCount() > 0)
        {
            challenge.transform.FindChild("Tips").gameObject.SetActive(true);
        }
        else
        {
            challenge.transform.FindChild("Tips").gameObject.SetActive(false);
        }
    }

    private void BtnAnimShow()
    {
        // Badges are refreshed before the buttons scale back in.
        CheckMission();
        MultiGameCallback(0, 1);
        TweenScale.Begin(singlePlayer, 0.25f, Vector3.one);
        TweenScale.Begin(multiplayers, 0.25f, Vector3.one);
        TweenScale.Begin(dailyReward, 0.25f, Vector3.one);
        TweenScale.Begin(character, 0.25f, Vector3.one);
        TweenScale.Begin(pet, 0.25f, Vector3.one);
        TweenScale.Begin(moto, 0.25f, Vector3.one);
        TweenScale.Begin(store, 0.25f, Vector3.one);
        TweenScale.Begin(mission, 0.25f, Vector3.one);
        TweenScale.Begin(challenge, 0.25f, Vector3.one);
        TweenPosition.Begin(setting, 0.25f, new Vector3(454f, -242.9f, 0));
        TweenPosition.Begin(rateUs, 0.25f, new Vector3(-454f, -242.9f, 0));
    }

    public void RefreshDailyReward()
    {
        // Both stored dates are days of the year. The sign-in badge compares with the device
        // clock, so a sign day of 45 on day 46 shows the badge. The bonus compares with
        // MultiPlayersGame.TimeNow instead.
        int bounsDate = GameData.GetInt(GameKey.BounsDate.ToString(), 0);
        int signDate = GameData.GetInt(GameKey.DailySignDate.ToString(), 0);
        
        if(signDate != System.DateTime.Now.DayOfYear)
        {
            dailyReward.transform.FindChild("Tips").gameObject.SetActive(true);
        }
        else
        {
            dailyReward.transform.FindChild("Tips").gameObject.SetActive(false);
        }
        
		// The bonus panel opens when its stored day differs from TimeNow's day and BounsTimes is
		// not 99.
		if (bounsDate != MultiPlayersGame.TimeNow.DayOfYear && GameData.GetInt(GameKey.BounsTimes.ToString(), 0) != 99)
        {            
			StartCoroutine(ShowBouns());
        }
    }

    private IEnumerator ShowBouns()
    {
        yield return new WaitForSeconds(0);
        // Opens the bonus panel with a backdrop after 0.2 seconds.
        StartCoroutine(PlaneShow(bounsPlane, 0.2f, true));
    }
}
