/*
 * Runs the daily-mission panel: each time it is enabled it reloads the reward-box status string
 * from saved data, scales the panel in, shows the mission list after 0.25 s, and maps the day's
 * activity total to four reward boxes. Box states live in GameConfig.dailyMissionRewardStatus as
 * one character per box at positions 0, 2, 4 and 6, where '0' is locked, '1' is claimable and '2'
 * is claimed. GetRewardStatus reads these characters, ChangeRewardStatus writes them back to
 * GameData, and BtnDisplayStatus draws them. Claiming a box grants coins or exp and saves the
 * player. The list's Play buttons hide the panel and open a home-page section.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MissionUI:MonoBehaviour
{
    //任务裸

    //奖励按钮
    public UIButton reward1;
    public UIButton reward2;
    public UIButton reward3;
    public UIButton reward4;

    //奖励按钮动效
    public TweenScale reward1ts;
    public TweenScale reward2ts;
    public TweenScale reward3ts;
    public TweenScale reward4ts;

    //活跃度进度
    public UIProgressBar actPro;

    //任务列表
    public GameObject list;

    //当前活力
    public UILabel currentAct;
    //下一阶活力
    public UILabel nextAct;

    //HomePage
    public GameObject homepagePlane;

    public TipsUI tips;
    public PlayerInfoUI playerInfo;
    public TimerTask tt;


    private string Label1;
    private string Label2;

    /// <summary>
    /// Activity points still needed for the next box threshold, or 0 once the total reaches 100.
    /// </summary>
    private int nextValue;

    //返回时是否打开HomePage
    private bool showHomepage = false;
	void Awake ()
	{
        // Each child of Grid is expected to have a child named Play, and every such button is
        // routed to BtnClick.
        Transform li = list.transform.FindChild("Grid");
        for (int i = 0; i < li.childCount; i++)
        {
            UIEventListener.Get(li.GetChild(i).FindChild("Play").gameObject).onClick = BtnClick;
        }
	}

    void Start() {
    }
    //返回
    void Back() {
        // Passing true makes OnDisable reopen the home page after the hide animation.
        HideUI(true);
    }

    void OnEnable()
    {
        // This is paired with UnRegister in OnDisable, so the back key reaches this panel only
        // while it is active.
        BackKeyEvent.Register(Back);
        TweenScale.Begin(gameObject, 0.25f, Vector3.one);
        // The saved string is reloaded first, with the in-memory value as the fallback, so the
        // ChangeRewardStatus calls in RefreshActivities work on the persisted state.
        GameConfig.dailyMissionRewardStatus = GameData.GetString(GameKey.DailyMissionReward.ToString(), GameConfig.dailyMissionRewardStatus);
        // The list appears after the same 0.25 s as the scale-in. OnDisable hides the list again,
        // so every opening repeats this delay.
        Invoke("ShowList", 0.25f);
        RefreshActivities();
    }

    void OnDisable()
    {
        BackKeyEvent.UnRegister(Back);
        if (showHomepage)
        {
            // This runs only when HideUI was called with true, as Back and the DailySign mission
            // do.
            homepagePlane.GetComponent<HomePageUI>().Show(true);
        }
        // The activity total is zeroed on every disable. Unless it is set again before the next
        // OnEnable, RefreshActivities shows 0 and locks all four boxes.
        GameConfig.dailyMissionActivities = 0;
        list.SetActive(false);
    }

    void ShowList()
    {
        list.SetActive(true);
    }

    /// <summary>
    /// 隐藏ui，showHomePage为true时显示HomePage
    /// </summary>
    /// <param name="showHomepage"></param>
    public void HideUI(bool showHomepage = false)
    {
        // The flag is stored for OnDisable, which runs when HideMissionUI deactivates the object.
        this.showHomepage = showHomepage;
        StartCoroutine(HideMissionUI());
    }

    /// <summary>
    /// 隐藏MissionUI
    /// </summary>
    /// <returns></returns>
    IEnumerator HideMissionUI()
    {
        // The panel shrinks over 0.25 s and then deactivates, and deactivation is what triggers
        // OnDisable.
        TweenScale.Begin(gameObject, 0.25f, Vector3.zero);
        yield return new WaitForSeconds(0.25f);
        gameObject.SetActive(false);
    }


    public void RefreshActivities()
    {
		// The thresholds 20, 50, 80 and 100 unlock boxes 1 to 4. Each reached box moves from '0'
		// to '1' in GameData without writing to disk. For example, 65 activities takes the third
		// branch: nextValue is 80 − 65 = 15, boxes 1 and 2 become claimable unless already
		// claimed, BtnStatus(2) runs, and the bar shows 0.65.
		if(GameConfig.dailyMissionActivities < 20){
			nextValue = 20 - GameConfig.dailyMissionActivities;
			BtnStatus(0);
		}else if(GameConfig.dailyMissionActivities >= 20 && GameConfig.dailyMissionActivities < 50){
			nextValue = 50 - GameConfig.dailyMissionActivities;
			ChangeRewardStatus(1, '1', false);
			BtnStatus(1);
		}else if(GameConfig.dailyMissionActivities >= 50 && GameConfig.dailyMissionActivities < 80){
			nextValue = 80 - GameConfig.dailyMissionActivities;
			ChangeRewardStatus(1, '1', false);
			ChangeRewardStatus(2, '1', false);
			BtnStatus(2);
		}else if(GameConfig.dailyMissionActivities >= 80 && GameConfig.dailyMissionActivities < 100){
			nextValue = 100 - GameConfig.dailyMissionActivities;
			ChangeRewardStatus(1, '1', false);
			ChangeRewardStatus(2, '1', false);
			ChangeRewardStatus(3, '1', false);
			BtnStatus(3);
		}else{
			nextValue = 0;
			ChangeRewardStatus(1, '1', false);
			ChangeRewardStatus(2, '1', false);
			ChangeRewardStatus(3, '1', false);
			ChangeRewardStatus(4, '1', false);
			BtnStatus(4);
		}

		// The bar fills against 100, so a total of 100 fills it.
		actPro.value = GameConfig.dailyMissionActivities / 100f;
		currentAct.text = GameConfig.dailyMissionActivities.ToString();
		nextAct.text = nextValue.ToString();
    }

	/// <summary>
	/// Dispatches on the clicked object's name. Names that match no case do nothing.
	/// </summary>
	public void BtnClick(GameObject obj){
		switch(obj.name){
		case "Back": Back(); break;
		case "GetBtn1": 
		    // A box is claimed only from status 1. Its status then becomes '2' and is written to
		    // disk (isSave true), so a second click does nothing.
		    if (GetRewardStatus(1) == 1)
		    {
		        ChangeRewardStatus(1, '2', true);
		        BtnDisplayStatus(reward1, GetRewardStatus(1), reward1ts);
		        // Box 1 gives 100 coins, box 2 gives 300 exp, box 3 gives 500 coins and box 4
		        // gives 1000 exp. Each claim shows a tip, saves the player and refreshes the
		        // player info.
		        tips.ShowTips(new RewardModel[1]{ new RewardModel(RewardType.Coins, 100) });
                GameDataManger.CurrentPlayerInfo.gold += 100;
                GameDataManger.SavePlayerInfo();
		        playerInfo.Refresh();
		    }
		    break;
		case "GetBtn2": 
		    if (GetRewardStatus(2) == 1)
		    {
		        ChangeRewardStatus(2, '2', true);
		        BtnDisplayStatus(reward2, GetRewardStatus(2), reward2ts);
		        tips.ShowTips(new RewardModel[1]{ new RewardModel(RewardType.Exp, 300) });
                GameDataManger.CurrentPlayerInfo.exp += 300;
                // Level-ups are applied before the save, so the new level and the leftover exp are
                // stored together.
                PlayerLevelUp();
                GameDataManger.SavePlayerInfo();
		        playerInfo.Refresh();
		    }
		    break;
		case "GetBtn3": 
		    if (GetRewardStatus(3) == 1)
		    {
		        ChangeRewardStatus(3, '2', true);
		        BtnDisplayStatus(reward3, GetRewardStatus(3), reward3ts);
		        tips.ShowTips(new RewardModel[1]{new RewardModel(RewardType.Coins, 500)});
                GameDataManger.CurrentPlayerInfo.gold += 500;
                GameDataManger.SavePlayerInfo();
		        playerInfo.Refresh();
		    }
		    break;
		case "GetBtn4": 
		    if (GetRewardStatus(4) == 1)
		    {
		        ChangeRewardStatus(4, '2', true);
		        BtnDisplayStatus(reward4, GetRewardStatus(4), reward4ts);
		        tips.ShowTips(new RewardModel[1]{new RewardModel(RewardType.Exp, 1000)});
		        GameDataManger.CurrentPlayerInfo.exp += 1000;
                PlayerLevelUp();
                GameDataManger.SavePlayerInfo();
		        playerInfo.Refresh();
		    }
		    break;
		case "Play": 
		    // The Play button's parent holds the MissionChildUI that carries the mission id.
		    DailyMissionID missionId = obj.transform.parent.GetComponent<MissionChildUI>().missionId;
		    switch (missionId)
		    {
		        case DailyMissionID.DailySign:
		            // DailySign uses Back, so the home page is reshown on disable. The other
		            // missions call HideUI() with false and rely on ButtonClick, which runs at
		            // once while the panel is still shrinking.
		            Back();
		            homepagePlane.GetComponent<HomePageUI>().ButtonClick("DailyReward");
		            break;
		        case DailyMissionID.FinishAnyLevel:
		            HideUI();
		            homepagePlane.GetComponent<HomePageUI>().ButtonClick("SinglePlayer");
		            break;
		        case DailyMissionID.UpgrageMoto:
		            HideUI();
		            homepagePlane.GetComponent<HomePageUI>().ButtonClick("Moto");
		            break;
		        case DailyMissionID.JoinMultiGame:
		            HideUI();
		            // ShowSubUI is set before ButtonClick so that MultiPlayersUI.OnEnable opens
		            // the join sub-panel (2), or the create sub-panel (1) in the CreateMultiGame
		            // case. That method resets the value to 0 after reading it.
		            MultiPlayersUI.ShowSubUI = 2;
		            homepagePlane.GetComponent<HomePageUI>().ButtonClick("MultiPlayers");
		            break;
		        case DailyMissionID.JoinBossBattle:
		            HideUI();
		            homepagePlane.GetComponent<HomePageUI>().ButtonClick("SinglePlayer");
		            break;
		        case DailyMissionID.FinishLevelWithoutCrash:
		            HideUI();
		            homepagePlane.GetComponent<HomePageUI>().ButtonClick("SinglePlayer");
		            break;
		        case DailyMissionID.Finish3BackFlips:
		        case DailyMissionID.Finish3FrontFlips:
		            HideUI();
		            homepagePlane.GetComponent<HomePageUI>().ButtonClick("SinglePlayer");
		            break;
		        case DailyMissionID.JoinChallengeGame:
		            HideUI();
		            homepagePlane.GetComponent<HomePageUI>().ButtonClick("Challenge");
		            break;
		        case DailyMissionID.WatchSampleVideo:
		            HideUI();
		            homepagePlane.GetComponent<HomePageUI>().ButtonClick("SinglePlayer");
		            break;
		        case DailyMissionID.CreateMultiGame:
		            HideUI();
		            MultiPlayersUI.ShowSubUI = 1;
		            homepagePlane.GetComponent<HomePageUI>().ButtonClick("MultiPlayers");
		            break;
		        case DailyMissionID.PetUpgrade:
		            HideUI();
		            homepagePlane.GetComponent<HomePageUI>().ButtonClick("Pet");
		            break;
		        // Any other mission id simply returns to the home page.
		        default:
		            Back();
		            break;
		    }
		    break;
		}
	}

    /// <summary>
    /// Recurses so a large exp grant can pass several levels. Each level-up takes that level's
    /// requirement from exp, sets Power to MaxPower and refills through the timer task. A
    /// requirement of zero or less would never end the recursion.
    /// </summary>
    private void PlayerLevelUp()
    {
        // The requirement is read again after each level increment. For example, with a fixed
        // requirement of 400, gaining 1000 exp raises two levels and leaves 200 exp.
        int currentLvExp = GameDataManger.GetPlayerLevelupExp();
        if (GameDataManger.CurrentPlayerInfo.exp >= currentLvExp)
        {
            GameDataManger.CurrentPlayerInfo.exp -= currentLvExp;
            GameDataManger.CurrentPlayerInfo.level++;
            GameDataManger.CurrentPlayerInfo.Power = GameConfig.MaxPower;
            tt.RecoveryFull();
            PlayerLevelUp();
        }
    }

    /// <summary>
    /// 获取指定索引的宝箱状态
    /// </summary>
    /// <param name="index">索引</param>
    /// <returns></returns>
    private int GetRewardStatus(int index)
    {
        // Box n is the character at (n − 1) × 2, so box 1 is at 0 and box 4 is at 6, and the
        // string needs at least 7 characters. Any character other than '0' or '1' reads as 2.
        char[] status = GameConfig.dailyMissionRewardStatus.ToCharArray();
        if(status[(index -1)* 2] == '0'){
			return 0;
		}else if(status[(index -1)* 2] == '1'){
			return 1;
		}else{
			return 2;
		}
    }

	/// <summary>
	/// 返回可领取的宝箱数量，从记录中读取
	/// </summary>
	public static int GetActiveBoxCount(){
		// This method is static and reads the saved string directly, falling back to the in-memory
		// value, so it works without an instance. For example, characters '1', '1', '0', '2' at
		// positions 0, 2, 4 and 6 give a count of 2.
		int count = 0;
		char[] status = GameData.GetString(GameKey.DailyMissionReward.ToString(), GameConfig.dailyMissionRewardStatus).ToCharArray();
		for(int i = 0; i < 4; i ++){
			if(status[i * 2] == '1'){
				count ++;
			}
		}
		return count;
	}

    /// <summary>
    /// 修改指定宝箱的状态
    /// </summary>
    /// <param name="index">索引</param>
    /// <param name="value">值</param>
    /// <param name="isSave">是否保存字符串到本地</param>
    private void ChangeRewardStatus(int index, char value, bool isSave)
    {
        char[] status = GameConfig.dailyMissionRewardStatus.ToCharArray();
        // Only '0' or '1' can be overwritten, so a claimed '2' stays claimed and RefreshActivities
        // cannot make it claimable again.
        if(status[(index - 1) * 2] == '0' || status[(index - 1) * 2] == '1'){
			status[(index -1)* 2] = value;
		}
		GameConfig.dailyMissionRewardStatus = new string(status);
        // Every call stores the string in GameData. Writing to disk happens only when isSave is
        // true.
        GameData.SetString(GameKey.DailyMissionReward.ToString(), GameConfig.dailyMissionRewardStatus);
        if(isSave){
        	GameData.Save(false);
        }
    }

	/// <summary>
	/// 根据当前的活力，决定宝箱的显隐
	/// </summary>
	/// <param name="activeBtnNum">计数器</param>
	private void BtnStatus(int activeBtnNum){
		// Boxes above activeBtnNum are drawn locked whatever their saved state; boxes at or below
		// it follow the saved status.
		switch(activeBtnNum){
		case 0: 
			BtnDisplayStatus(reward1, 0, reward1ts); 
			BtnDisplayStatus(reward2, 0, reward2ts); 
			BtnDisplayStatus(reward3, 0, reward3ts); 
			BtnDisplayStatus(reward4, 0, reward4ts);
			break;
		case 1: 
			BtnDisplayStatus(reward1, GetRewardStatus(1), reward1ts); 
			BtnDisplayStatus(reward2, 0, reward2ts); 
			BtnDisplayStatus(reward3, 0, reward3ts); 
			BtnDisplayStatus(reward4, 0, reward4ts);
			break;
		case 2: 
			BtnDisplayStatus(reward1, GetRewardStatus(1), reward1ts); 
			BtnDisplayStatus(reward2, GetRewardStatus(2), reward2ts); 
			BtnDisplayStatus(reward3, 0, reward3ts); 
			BtnDisplayStatus(reward4, 0, reward4ts);
			break;
		case 3: 
			BtnDisplayStatus(reward1, GetRewardStatus(1), reward1ts); 
			BtnDisplayStatus(reward2, GetRewardStatus(2), reward2ts); 
			BtnDisplayStatus(reward3, GetRewardStatus(3), reward3ts); 
			BtnDisplayStatus(reward4, 0, reward4ts);
			break;
		case 4: 
			BtnDisplayStatus(reward1, GetRewardStatus(1), reward1ts); 
			BtnDisplayStatus(reward2, GetRewardStatus(2), reward2ts); 
			BtnDisplayStatus(reward3, GetRewardStatus(3), reward3ts); 
			BtnDisplayStatus(reward4, GetRewardStatus(4), reward4ts);
			break;
		}
	}

	/// <summary>
	/// 根据对应的数字，显示宝箱
	/// </summary>
	/// <param name="btn">对应的按钮</param>
	/// <param name="status">显示状态</param>
	private void BtnDisplayStatus(UIButton btn, int status, TweenScale ts){
		// Status 0 is disabled with no bounce. Status 1 is enabled and bouncing. Status 2 is
		// enabled with the tween stopped and the scale reset to one, because the bounce may have
		// left it mid-scale. Any other value leaves the button as it was.
		switch(status){
		case 0: 
			btn.isEnabled = false;
			ts.enabled = false;
			btn.normalSprite = "mission_box_1"; break;
		case 1: 
			btn.isEnabled = true;
			ts.enabled = true;
			btn.normalSprite = "mission_box_2"; break;
		case 2: 
			btn.isEnabled = true;
			ts.enabled = false;
			btn.transform.localScale = Vector3.one;
			btn.normalSprite = "mission_box_3"; break;
		}
	}
}
