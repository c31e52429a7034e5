/*
 * Drives the daily challenge panel from stored game data. Each time it is enabled it scales in,
 * reloads ChallengeModel and redraws every mission slot and point-reward tier in UiInit. Scene
 * buttons all route through BtnClick by object name; each branch changes mission status, currency
 * or reward state and then calls UiInit again to redraw. Points from claimed missions build up
 * under TodayChallengePoints and unlock four reward tiers, whose states are stored as an int array
 * under ChallengeReward. HideUI records whether to return to the home page, and OnDisable acts on
 * that once the close tween deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ChallengeUI : MonoBehaviour
{
    /// <summary>
    /// Set by HideUI and read in OnDisable. Back passes true so the home page reappears. Jumps to
    /// other screens pass false so that screen stays in front.
    /// </summary>
    private bool showHomepage = true;
    public GameObject homepagePlane;
    public GameObject firstRefresh;
    public GameObject otherRefresh;
    /// <summary>
    /// Slots run parallel to ChallengeModel.TodayChallenge by index. Each slot needs children named
    /// Accept, Challenge, Completed, Get, Title, Icon, Desc and Point, and its buttons' parent must
    /// be named "Type" plus the index.
    /// </summary>
    public GameObject[] missionObject;
    /// <summary>
    /// One object per reward tier, named "Point0" to "Point3" so GetReward can parse the tier
    /// index. Each needs children Point, PointValue, Completed and GetReward.
    /// </summary>
    public GameObject[] pointsObject;
    /// <summary>
    /// Indexed by the integer value of ChallengeType, as is lineColor, so both need an entry for
    /// every type that can appear.
    /// </summary>
    public Color[] bottomColor;
    public Color[] lineColor;
    public UIProgressBar pointsExp;
    public UILabel todayMissionTimes;
    public TipsUI tips;
    public PlayerInfoUI playerInfo;
    public DialogUI dialog;
    /// <summary>
    /// Loaded from GameData in UiInit and added to in CompletedMission, so UiInit must run before
    /// any mission is claimed.
    /// </summary>
    private int currentPoints;

    void Back()
    {
        HideUI(true);
    }
    void OnEnable()
    {
        // Lets the hardware back key close the panel the same way as the Back button. OnDisable
        // unregisters it so a hidden panel does not react.
        BackKeyEvent.Register(Back);
        TweenScale.Begin(this.gameObject, 0.25f, Vector3.one);
        Init();
    }

    void OnDisable()
    {
        BackKeyEvent.UnRegister(Back);
        // Runs on every disable, whatever showHomepage holds. Only showing the home page depends
        // on the flag.
        homepagePlane.GetComponent<HomePageUI>().CheckMission();
        if (showHomepage == true)
        {
            homepagePlane.GetComponent<HomePageUI>().Show(true);
        }
    }

    public void BtnClick(GameObject obj)
    {
        // Dispatch is by GameObject name, so renaming a button in the scene silently disables its
        // branch.
        switch (obj.name)
        {
            case "Back":
                Back();
                break;
            case "GiveUp":
                // Puts every mission currently being attempted back to the accepted state.
                // Missions waiting to be claimed keep their status.
                for (int i = 0; i < ChallengeModel.TodayChallenge.Length; i++)
                {
                    if (ChallengeModel.TodayChallenge[i].Status == ChallengeStatus.Challenge)
                    {
                        ChallengeModel.TodayChallenge[i].Status = ChallengeStatus.Accept;
                    }
                }
                UiInit();
                break;
            case "Refresh":
                if (GameData.GetBool(GameKey.ChallengeFree.ToString(), true) == false)
                {
                    if (GameDataManger.CurrentPlayerInfo.jewels < 20)
                    {
                        dialog.ShowDialog(DialogType.NoJewels, null, null, null, null);
                        return;
                    }
                    else
                    {
                        GameDataManger.CurrentPlayerInfo.jewels -= 20;
                        Dictionary<string, string> dictionary = new Dictionary<string, string>();
                        dictionary.Add("Cost_on", "RefreshMission");
                        UmengInterface.TrackEvent(UmengEvent.jewels_cost, dictionary);
                    }
                }
                GameData.SetBool(GameKey.ChallengeFree.ToString(), false);
                // Builds a new mission set. Every Accept button is re-enabled here, but UiInit
                // disables them again if no attempts remain today.
                ChallengeModel.Create();
                for (int i = 0; i < missionObject.Length; i++)
                {
                    missionObject[i].transform.FindChild("Accept").GetComponent<UIButton>().isEnabled = true;
                }
                playerInfo.Refresh();
                UiInit();
                break;
            case "Accept":
                // The parent name "TypeN" gives the mission index, so a parent named "Type2"
                // selects TodayChallenge[2]. int.Parse throws if the name does not follow that
                // form.
                ChallengeModel.TodayChallenge[int.Parse(obj.transform.parent.name.Replace("Type", string.Empty))].Accept();
                UiInit();
                break;
            case "Challenge":
                Challenge(ChallengeModel.TodayChallenge[int.Parse(obj.transform.parent.name.Replace("Type", string.Empty))]);
                UiInit();
                break;
            case "Get":
                ChallengeModel.TodayChallenge[int.Parse(obj.transform.parent.name.Replace("Type", string.Empty))].Get();
                // After the mission is marked claimed, its score feeds CompletedMission, which
                // also uses up one of today's attempts.
                CompletedMission(ChallengeModel.TodayChallenge[int.Parse(obj.transform.parent.name.Replace("Type", string.Empty))].GetScore());
                homepagePlane.GetComponent<HomePageUI>().CheckMission();
                UiInit();
                break;
            case "GetReward":
                int gold = 0;
                int jewel = 0;
                switch (obj.transform.parent.name)
                {
                    case "Point0":
                        gold = 150;
                        jewel = 5;
                        break;
                    case "Point1":
                        gold = 300;
                        jewel = 5;
                        break;
                    case "Point2":
                        gold = 600;
                        jewel = 20;
                        break;
                    case "Point3":
                        gold = 900;
                        jewel = 300;
                        break;
                }
                tips.ShowTips(new RewardModel(RewardType.Coins, gold), new RewardModel(RewardType.Jewel, jewel));
                GameDataManger.CurrentPlayerInfo.gold += gold;
                GameDataManger.CurrentPlayerInfo.jewels += jewel;
                GameDataManger.SavePlayerInfo();
                // ChangeRewardStatus only moves a tier from claimable to claimed, and the true
                // flag saves GameData at once.
                ChangeRewardStatus(int.Parse(obj.transform.parent.name.Replace("Point", string.Empty)), REWARD_COMPLETED, true);
                playerInfo.Refresh();
                this.UiInit();
                break;
        }
    }

    void Challenge(ChallengeItemData cid)
    {
        // Missions in any other status do nothing here, and the caller just redraws.
        if (cid.Status == ChallengeStatus.Challenge)
        {
            // Called before the type switch, so it runs for every type, including the default
            // branch.
            MissionController.JoinChallengeGame();

            switch (cid.ChallengeType)
            {
                case ChallengeType.WildRider:
                    loadLevel(cid.Level);
                    break;
                case ChallengeType.Challenger:
                    // SubType 0 opens multiplayer sub-screen 2, and any other value opens
                    // sub-screen 3.
                    MultiPlayersUI.ShowSubUI = cid.SubType == 0 ? 2 : 3;
                    homepagePlane.GetComponent<HomePageUI>().ButtonClick("MultiPlayers");
                    HideUI(false);
                    break;
                case ChallengeType.TalentOfSkills:
                    loadLevel(cid.Level);
                    break;
                case ChallengeType.RichBoy:
                    homepagePlane.GetComponent<HomePageUI>().ButtonClick("Store");
                    HideUI(false);
                    break;
                case ChallengeType.SafeDrive:
                    loadLevel(cid.Level);
                    break;
                case ChallengeType.Fancier:
                    homepagePlane.GetComponent<HomePageUI>().ButtonClick("Moto");
                    HideUI(false);
                    break;
                case ChallengeType.PetOwner:
                    homepagePlane.GetComponent<HomePageUI>().ButtonClick("Pet");
                    HideUI(false);
                    break;
                default:
                    // Any unlisted challenge type just closes the panel back to the home page.
                    Back();
                    break;
            }
        }
    }

    private void loadLevel(int lvNum)
    {
        // Level 1 skips the stored-level check and is played directly. Other levels are looked up
        // under the Level key followed by the number.
        if (lvNum != 1)
        {
            LevelModel level = GameData.Get<LevelModel>(GameKey.Level.ToString() + lvNum);
            if (level == null || level.lvStar == LevelStatus.LOCK) //还未通关下一级, 切换到单机模式
            {
                HideUI(false);
                homepagePlane.GetComponent<HomePageUI>().ButtonClick("SinglePlayer");
                return;
            }
        }

        if (LevelDetailUI.PlayLevel(lvNum) == false)
        {
            // This dialog comes from the parent's DialogManger, not from the dialog field.
            transform.parent.GetComponent<DialogManger>().dialog.ShowDialog(DialogType.HeartEmpty, null, null, null, null);
        }
    }

    public void HideUI(bool showHomepage = false)
    {
        // Stored before the coroutine starts so OnDisable, which fires 0.25 s later when the
        // object is deactivated, sees the right value.
        this.showHomepage = showHomepage;
        StartCoroutine(HideChallengeUI());
    }

    IEnumerator HideChallengeUI()
    {
        // The wait matches the tween length, so the panel shrinks to nothing before
        // SetActive(false) triggers OnDisable.
        TweenScale.Begin(gameObject, 0.25f, Vector3.zero);
        yield return new WaitForSeconds(0.25f);
        gameObject.SetActive(false);
    }

    void Init()
    {
        // Reload comes first so UiInit draws the stored state, not whatever was left in memory
        // when the panel last closed.
        ChallengeModel.Reload();
        UiInit();
    }

    void UiInit()
    {
        // These two counts decide, after the loop, whether the Refresh or the GiveUp button is
        // shown.
        int dayChallengeCount = 0;
        int getChallengeCount = 0;
        // Attempts left today. CompletedMission lowers it by one per claimed mission, and below 1
        // every Accept button is disabled.
        int challengeTimes = GameData.GetInt(GameKey.TodayChallengeTimes.ToString());

        for (int i = 0; i < ChallengeModel.TodayChallenge.Length; i++)
        {
            if (ChallengeModel.TodayChallenge[i].Status == ChallengeStatus.Accept)
            {
                missionObject[i].transform.FindChild("Accept").gameObject.SetActive(true);
                missionObject[i].transform.FindChild("Challenge").gameObject.SetActive(false);
                missionObject[i].transform.FindChild("Completed").gameObject.SetActive(false);
                missionObject[i].transform.FindChild("Get").gameObject.SetActive(false);
                if (challengeTimes < 1)
                {
                    missionObject[i].transform.FindChild("Accept").GetComponent<UIButton>().isEnabled = false;
                }
                else
                {
                    missionObject[i].transform.FindChild("Accept").GetComponent<UIButton>().isEnabled = true;
                }
            }
            else if (ChallengeModel.TodayChallenge[i].Status == ChallengeStatus.Challenge)
            {
                dayChallengeCount += 1;
                missionObject[i].transform.FindChild("Accept").gameObject.SetActive(false);
                missionObject[i].transform.FindChild("Challenge").gameObject.SetActive(true);
                missionObject[i].transform.FindChild("Completed").gameObject.SetActive(false);
                missionObject[i].transform.FindChild("Get").gameObject.SetActive(false);
            }
            else if (ChallengeModel.TodayChallenge[i].Status == ChallengeStatus.Get)
            {
                getChallengeCount += 1;
                missionObject[i].transform.FindChild("Accept").gameObject.SetActive(false);
                missionObject[i].transform.FindChild("Challenge").gameObject.SetActive(false);
                missionObject[i].transform.FindChild("Completed").gameObject.SetActive(false);
                missionObject[i].transform.FindChild("Get").gameObject.SetActive(true);
            }
            else if (ChallengeModel.TodayChallenge[i].Status == ChallengeStatus.Completed)
            {
                missionObject[i].transform.FindChild("Accept").gameObject.SetActive(false);
                missionObject[i].transform.FindChild("Challenge").gameObject.SetActive(false);
                missionObject[i].transform.FindChild("Completed").gameObject.SetActive(true);
                missionObject[i].transform.FindChild("Get").gameObject.SetActive(false);
            }
            // The enum's integer value indexes both color arrays. For example, a type with value 3
            // uses bottomColor[3] and lineColor[3].
            int type = (int)ChallengeModel.TodayChallenge[i].ChallengeType;
            missionObject[i].transform.FindChild("Title").GetComponent<UILabel>().gradientBottom = bottomColor[type];
            missionObject[i].transform.FindChild("Title").GetComponent<UILabel>().effectColor = lineColor[type];
            missionObject[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = ChallengeModel.TodayChallenge[i].GetIcon();
            missionObject[i].transform.FindChild("Title").GetComponent<UILabel>().text = ChallengeModel.TodayChallenge[i].GetName();
            missionObject[i].transform.FindChild("Desc").GetComponent<UILabel>().text = ChallengeModel.TodayChallenge[i].GetDesc();
            // A score of 3 shows as "+3 " followed by the localized ChallengePoints text.
            missionObject[i].transform.FindChild("Point").GetComponent<UILabel>().text = "+" + ChallengeModel.TodayChallenge[i].GetScore() + " " + Localization.Get("ChallengePoints");
        }

        // While any mission is being attempted or waiting to be claimed, Refresh is hidden and no
        // further mission can be accepted. GiveUp stays disabled until every pending claim has
        // been collected.
        if (dayChallengeCount > 0 || getChallengeCount > 0)
        {
            transform.FindChild("Refresh").gameObject.SetActive(false);
            transform.FindChild("GiveUp").gameObject.SetActive(true);

            for (int i = 0; i < ChallengeModel.TodayChallenge.Length; i++)
            {
                if (ChallengeModel.TodayChallenge[i].Status == ChallengeStatus.Accept)
                {
                    missionObject[i].transform.FindChild("Accept").GetComponent<UIButton>().isEnabled = false;
                }
            }
            transform.FindChild("GiveUp").GetComponent<UIButton>().isEnabled = getChallengeCount == 0;
        }
        else
        {
            transform.FindChild("Refresh").gameObject.SetActive(true);
            transform.FindChild("GiveUp").gameObject.SetActive(false);
            // With no missions in progress, a refresh is only allowed while at least one attempt
            // remains today.
            transform.FindChild("Refresh").GetComponent<UIButton>().isEnabled = challengeTimes >= 1;
        }
        // The "/5" is fixed text. The left number is the remaining attempt count, not the number
        // used.
        todayMissionTimes.text = GameData.GetInt(GameKey.TodayChallengeTimes.ToString(), 0) + "/5";
        currentPoints = GameData.GetInt(GameKey.TodayChallengePoints.ToString(), 0);
        pointsExp.transform.FindChild("Value").GetComponent<UILabel>().text = currentPoints.ToString() + "/25";
        // 25 points fills the bar, so 10 points gives 0.4. The 25 matches the top tier threshold
        // in CompletedMission.
        pointsExp.value = currentPoints / 25f;

        for (int j = 0; j < pointsObject.Length; j++)
        {
            RefreshReward(GetRewardStatus(j), pointsObject[j]);
        }
        // ChallengeFree defaults to true, so the free-refresh variant shows until the first
        // refresh has been used.
        if (GameData.GetBool(GameKey.ChallengeFree.ToString(), true))
        {
            firstRefresh.SetActive(true);
            otherRefresh.SetActive(false);
        }
        else
        {
            firstRefresh.SetActive(false);
            otherRefresh.SetActive(true);
        }
    }

    //0:No 1: GetReward 2: Completed
    private const int REWARD_NO = 0;
    /// <summary>
    /// These values are stored in the ChallengeReward array, so changing them would change the
    /// meaning of saved data.
    /// </summary>
    private const int REWARD_GET = 1;
    private const int REWARD_COMPLETED = 2;

    /// <summary>
    /// 完成目标
    /// </summary>
    void CompletedMission(int points)
    {
        // Each threshold reached asks for its tier to become claimable. ChangeRewardStatus only
        // upgrades tiers that are still at REWARD_NO, so already claimable or claimed tiers stay
        // as they are. For example, 8 points plus 3 gives 11, which makes tiers 0 and 1 claimable.
        // The tier updates pass false, and the single Save at the end persists them together with
        // the points and attempt count.
        currentPoints += points;
        if (currentPoints >= 5)
        {
            ChangeRewardStatus(0, REWARD_GET, false);
        }
        if (currentPoints >= 10)
        {
            ChangeRewardStatus(1, REWARD_GET, false);
        }
        if (currentPoints >= 15)
        {
            ChangeRewardStatus(2, REWARD_GET, false);
        }
        if (currentPoints >= 25)
        {
            ChangeRewardStatus(3, REWARD_GET, false);
        }
        GameData.SetInt(GameKey.TodayChallengePoints.ToString(), currentPoints);
        int challengeTimes = GameData.GetInt(GameKey.TodayChallengeTimes.ToString());
        // Each claimed mission uses one of today's attempts. No lower bound is applied here.
        challengeTimes--;
        GameData.SetInt(GameKey.TodayChallengeTimes.ToString(), challengeTimes);
        GameData.Save(false);
    }

    /// <summary>
    ///  刷新积分奖励UI
    /// </summary>
    void RefreshReward(int status, GameObject obj)
    {
        // For REWARD_GET, PointValue keeps whatever state it had before. A status outside 0 to 2
        // leaves the object unchanged.
        switch (status)
        {
            case REWARD_NO:
                obj.transform.FindChild("Point").gameObject.SetActive(true);
                obj.transform.FindChild("PointValue").gameObject.SetActive(true);
                obj.transform.FindChild("Completed").gameObject.SetActive(false);
                obj.transform.FindChild("GetReward").gameObject.SetActive(false);
                break;
            case REWARD_GET:
                obj.transform.FindChild("GetReward").gameObject.SetActive(true);
                obj.transform.FindChild("Point").gameObject.SetActive(false);
                obj.transform.FindChild("Completed").gameObject.SetActive(false);
                break;
            case REWARD_COMPLETED:
                obj.transform.FindChild("Completed").gameObject.SetActive(true);
                obj.transform.FindChild("Point").gameObject.SetActive(false);
                obj.transform.FindChild("PointValue").gameObject.SetActive(false);
                obj.transform.FindChild("GetReward").gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 从缓存获取积分奖励领取情况
    /// </summary>
    int GetRewardStatus(int index)
    {
        // The array is read fresh from GameData on every call, so the stored array needs at least
        // as many entries as pointsObject.
        int[] tempRewardStatus = GameData.Get<int[]>(GameKey.ChallengeReward.ToString());
        return tempRewardStatus[index];
    }

    /// <summary>
    /// 修改积分奖励状态
    /// </summary>
    void ChangeRewardStatus(int index, int statusValue, bool isSave)
    {
        // A read, modify and write on the stored array. Only the forward steps NO to GET and GET
        // to COMPLETED take effect. Any other request writes the array back unchanged. Set always
        // runs, and Save only runs when isSave is true.
        int[] tempRewardStatus = GameData.Get<int[]>(GameKey.ChallengeReward.ToString());
        switch (statusValue)
        {
            case REWARD_GET:
                if (tempRewardStatus[index] == REWARD_NO)
                {
                    tempRewardStatus[index] = REWARD_GET;
                }
                break;
            case REWARD_COMPLETED:
                if (tempRewardStatus[index] == REWARD_GET)
                {
                    tempRewardStatus[index] = REWARD_COMPLETED;
                }
                break;
        }
        GameData.Set<int[]>(GameKey.ChallengeReward.ToString(), tempRewardStatus);
        if (isSave)
        {
            GameData.Save(false);
        }
    }
}
