/*
 * Runs the in-game screen of a motorcycle run. It forwards touch-button presses to the controlled
 * bike, turns a finish or a death into the right flow for the current SceneMode, charges gold,
 * jewels or power for save-me and replays, and either reloads the current scene or leaves through
 * the "Loading" scene. The per-game state lives in static fields (GameStatus, retryCount,
 * is1stSaveme, realFinishTime), so it survives Application.LoadLevel reloads and only
 * ResetStaticVariable restores it. Multiplayer results follow a fixed callback chain: stop the
 * recording, save it to a file, upload it, submit the time, then show the result dialog.
 * SetControlledObj must run before any input or end-of-run handler, because they all dereference
 * controlledObj.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Linq;

public class GUIController : SingleModeTask
{
	/// <summary>
	/// Set in Awake, so it points at the controller of the scene that loaded last.
	/// </summary>
	public static GUIController Instance = null;

	public GameObject leftBtn;
	public GameObject rightBtn;
	public UIButton useGasBtn;
	public GameObject newUserGuideUI;
	public GameObject playInterface;
	public GameObject finishInterface;
	public GameObject failedInterface;
	public GameObject timeInterface;
	public GameObject storeUI;

	public GameObject buyGasInterface;
	public GameObject buyPowerInterface;
	public GameObject multipleResultInterface;
	public GameObject creatGameInterface;
	public GameObject waitInterface;
	public GameObject wrongInterface;
	public GameObject savemeInterface;
	public GameObject rewardInterface;
	public GameObject bossDialogInterface;
	public GameObject askLevelInterface;
	public GameObject DialogMask;
	public GameObject GiftDialogMask;
	public GameObject payInterface;
	public GameObject payFailedInterface;
	public GameObject StoreDialogMask;
	public GameObject giftCodeInterface;
	public GameObject replayFinishInterface;
	public GameObject askPlayAdsInterface;

	/// <summary>
	/// Assigned only through SetControlledObj; every button handler, UseGas and the finish and
	/// failure paths send messages or read components on it.
	/// </summary>
	private GameObject controlledObj;
	private TransformRec transformRec;

	/// <summary>
	/// Shared by MultipleFinish and RewardFinish so that each runs at most once per scene instance.
	/// Start clears it again, and a reload creates a new instance anyway.
	/// </summary>
	private bool isMultipleGameFinish = false;

	/// <summary>
	/// Lives left beyond the current one. Being static, it survives scene reloads: a death with
	/// lives left decrements it and reloads, and InitUI shows it plus one, so a value of 2 is shown
	/// as "X3".
	/// </summary>
	public static int retryCount = 0;
	/// <summary>
	/// 0 : not finish 
	/// 1 : finished
	/// 2 : died
	/// -1: pause
	/// </summary>
	public static int GameStatus = GuiStatus.NOT_FINISH;
	public static int exitLevel = -1;
	public static TimeSpan realFinishTime = new TimeSpan (0L);
	public static int retryCountForPerGame
	{
		get{
			// The base retry count plus the AddLife of the selected pet's ability at its current
			// level. Both the pet index and the level are 1-based, hence the -1 offsets. For
			// example, a base of 2 with an AddLife of 1 gives 3.
			return GameConfig.retryCountForPerGame + PetConfig.PetPropertys [GameConfig.petIndex - 1].ability [GameDataManger.GetPetStatus (GameConfig.petIndex).level - 1].AddLife;
		}
	}

	/// <summary>
	/// Multiplayer save-me costs jewels only (20 the first time, 50 afterwards). Single-player
	/// save-me costs 200 gold the first time, then 50 jewels.
	/// </summary>
	private readonly int saveMeCostJewels1st = 20;
	private readonly int saveMeCostJewels2nd = 50;
	private readonly int singleSaveMeCostGold = 200;
	private readonly int singleSaveMeCostJewels = 50;

	/// <summary>
	/// True after ResetStaticVariable and false after the first paid save-me. Because it is static
	/// across reloads, every later save-me in the same game is charged the second price.
	/// </summary>
	private static bool is1stSaveme = true;

	/// <summary>
	/// Target time in milliseconds for racing-condition levels. A finish whose elapsed time is
	/// above it is turned into a failure in Finish.
	/// </summary>
	public static int recDataScore;
	SceneManager sceneManager;
	public UILabel GasCount;
	
	void Awake ()
	{
		Instance = this;
	}
	
	void Start ()
	{
		GameStatus = GuiStatus.NOT_FINISH;
		isMultipleGameFinish = false;

		// Restores normal speed, because Leave and other scenes may leave the time scale changed.
		// First-run single-player then freezes time again until something elsewhere resumes it.
		Time.timeScale = 1;
		sceneManager = timeInterface.GetComponent<SceneManager> ();
		if (SceneManager.gameMode == SceneMode.HighScoreSingle || SceneManager.gameMode == SceneMode.CommonSingle) {
			if (SuggestUI.isFirst) {
				Time.timeScale = 0;
			}
		}
		// On a fresh instance this is set only if SetControlledObj ran before Start. In that case
		// the bike stays uncontrollable until another component enables it.
		if(controlledObj != null)
		{
			controlledObj.GetComponent<Motorcycle_Controller>().isControllable = false;
		}
		
		// The recorder on the scene's bike. The multiplayer paths call StopRecord and SaveToFile
		// on it.
		transformRec = SceneManager.moto.GetComponent<TransformRec> ();

		InitUI ();
	}

	void InitUI ()
	{
		UILabel m_lifeCount = playInterface.transform.FindChild ("Life Bar").FindChild ("LifeCount").GetComponent<UILabel> ();
		// Counts the life in use, so the label reads retryCount + 1.
		m_lifeCount.text = "X" + (retryCount + 1);

		this.GasCount.text = "x" + GameDataManger.CurrentPlayerInfo.gas;

		switch (SceneManager.gameMode) {
		case SceneMode.Rollback:
		case SceneMode.ReplayNoTouch:
			// In replay modes every HUD child is hidden except the "Pause Button" and "ReadyGo"
			// children, which are left as they are, and "RecordLine", which is shown.
			foreach (Transform item in playInterface.transform) {
				if(item.gameObject.name == "Pause Button" || item.gameObject.name == "ReadyGo"){

				}else if(item.gameObject.name == "RecordLine"){
					item.gameObject.SetActive (true);
				}else{
					item.gameObject.SetActive (false);
				}
			}
			break;
		case SceneMode.CreatGame:
		case SceneMode.MultipleGame:
			playInterface.transform.FindChild ("Video Button").gameObject.SetActive (false);
			break;
		default:
			break;
		}
	}
	
	void Update ()
	{
		// Replays skip the per-frame sync, so the steering buttons stay as InitUI left them.
		if (SceneManager.gameMode == SceneMode.ReplayNoTouch || SceneManager.gameMode == SceneMode.Rollback)
			return;

		// Re-applied every frame so that the left and right buttons follow GameConfig.isTouch if
		// it changes during play.
		if (GameConfig.isTouch) {
			leftBtn.SetActive (true);
			rightBtn.SetActive (true);
		} else {
			leftBtn.SetActive (false);
			rightBtn.SetActive (false);
		}
	}

	public void AccBtnOnPress ()
	{
		Debug.Log ("AccBtnOnPress");
		
		// Each press and release handler sends a bool message to the bike. With Unity's default
		// SendMessage options, a missing receiver method logs an error instead of doing nothing
		// silently.
		controlledObj.SendMessage ("SetAccelerate", true);
	}
	
	public void AccBtnOnRelease ()
	{	
		Debug.Log ("AccBtnOnRelease");
		controlledObj.SendMessage ("SetAccelerate", false);
	}
	
	public void BreakBtnOnPress ()
	{
		controlledObj.SendMessage ("SetBreak", true);
	}
	
	public void BreakBtnOnRelease ()
	{
		controlledObj.SendMessage ("SetBreak", false);
	}
	
	public void JumpBtnOnPress ()
	{
		controlledObj.SendMessage ("SetJump", true);
	}

	public void JumpBtnOnRelease ()
	{
		controlledObj.SendMessage ("SetJump", false);
	}
	
	public void LeftBtnOnPress ()
	{
		controlledObj.SendMessage ("SetLeft", true);
	}
	
	public void LeftBtnOnRelease ()
	{
		controlledObj.SendMessage ("SetLeft", false);
	}

	public void RightBtnOnPress ()
	{
		controlledObj.SendMessage ("SetRight", true);
	}
	
	public void RightBtnOnRelease ()
	{
		controlledObj.SendMessage ("SetRight", false);
	}

	/// <summary>
	/// Gas is spent once per run. With none left, the timer is paused and the buy-gas dialog opens
	/// without spending anything. Otherwise one unit is deducted and saved, the label is refreshed,
	/// and the button is disabled and greyed so it cannot be pressed again in this scene.
	/// </summary>
	public void UseGas ()
	{
		if (GameStatus == GuiStatus.PAUSE)
			return;

		MotoSoundManager.Instance.PlaySceneSound (SoundType.BtnClick);

		if (GameDataManger.CurrentPlayerInfo.gas == 0) {
			GetComponent<PlayTime>().PausePressed();
			DialogShow(PlayGameDialogType.BuyGas);
			return;
		}
		GameDataManger.CurrentPlayerInfo.gas -= 1;

		GameDataManger.SavePlayerInfo();
		this.GasCount.text = "x" + GameDataManger.CurrentPlayerInfo.gas;

		this.useGasBtn.isEnabled = false;
		this.useGasBtn.transform.FindChild("BackgroundImg").GetComponent<UISprite>().color = new Color(0.5f,0.5f,0.5f);
		
		controlledObj.SendMessage("SetGas");
	}

	/// <summary>
	/// Records the elapsed time and dispatches by mode without changing GameStatus. Reward mode
	/// ends a failed run the same way as a finished one.
	/// </summary>
	public void Failed ()
	{
		realFinishTime =  PlayTime.ts;
		if(SceneManager.gameMode == SceneMode.HighScoreSingle || SceneManager.gameMode == SceneMode.CommonSingle)
		{
			SingleFailed();
		}else if(SceneManager.gameMode == SceneMode.MultipleGame || SceneManager.gameMode == SceneMode.CreatGame)
		{
			MultipleFailed();
		}else if(SceneManager.gameMode == SceneMode.Reward)
		{
			RewardFinish();
		}
		
	}

	public void Finish()
	{

		// Only the first finish from a running game proceeds. GameStatus becomes FINISHED before
		// the task checks below, so a repeat call returns early even when the run is then handled
		// as a failure.
		if(GameStatus != GuiStatus.NOT_FINISH)
			return;

		GameStatus = GuiStatus.FINISHED;

		if(SceneManager.gameMode == SceneMode.HighScoreSingle || SceneManager.gameMode == SceneMode.CommonSingle)
		{
			LevelConfig curlevel = sceneManager.scene.GetComponent<LevelConfig>();
			// The level's condition decides what a valid finish means. Conditions below Racing
			// need isSingleTaskCompleted. Conditions above it need isSingleTaskCompletedFor56,
			// which ResetStaticVariable starts as true. Racing needs the time to be within
			// recDataScore: 61000 ms against a target of 60000 fails.
			if(curlevel.ConditionIndex < (int)SingleModeTaskType.Racing)
			{
				if(!PlayUI.isSingleTaskCompleted)
				{
					SingleNotSaveMe();
					return;
				}
			}else if(curlevel.ConditionIndex > (int)SingleModeTaskType.Racing)
			{
				if(!PlayUI.isSingleTaskCompletedFor56)
				{
					SingleNotSaveMe();
					return;
				}
			}else if(curlevel.ConditionIndex == (int)SingleModeTaskType.Racing)
			{
				if(PlayTime.ts.TotalMilliseconds > recDataScore)
				{
					SingleNotSaveMe();
					return;
				}
			}
		}

		// Success path: freeze the time, play the sound and fireworks, and hand the camera its end
		// state before the delayed result UI.
		realFinishTime =  PlayTime.ts;
		sceneManager.soundManager.PlaySceneSound(SoundType.Finish);
		FireWorkManager.Instance.Fire();
		Camera.main.GetComponent<SmoothFollow>().GameOver();
		StartCoroutine(CoroutineFinish());
	}

	IEnumerator CoroutineFinish()
	{
		yield return new WaitForSeconds(3.5f); //3.5 seconds before task UI show

		// Set after the delay so the fireworks stop only once the result panels are about to
		// appear.
		FireWorkManager.Instance.finish = true;

		if(SceneManager.gameMode == SceneMode.HighScoreSingle || SceneManager.gameMode == SceneMode.CommonSingle)
		{
			SingleFinish();
		}else if(SceneManager.gameMode == SceneMode.MultipleGame || SceneManager.gameMode == SceneMode.CreatGame)
		{
			MultipleFinish();
		}else if(SceneManager.gameMode == SceneMode.Reward)
		{
			RewardFinish();
		}

	}

	/// <summary>
	/// Watching the recording is free up to level 10. Above that it costs 30 jewels, and too few
	/// jewels opens the store and leaves the mode unchanged. Switching to Rollback makes Replay
	/// skip every charge and just reload the scene.
	/// </summary>
	public void PlayRecord()
	{
		if (GameStatus == GuiStatus.PAUSE)
			return;
		MotoSoundManager.Instance.PlaySceneSound (SoundType.BtnClick);

		if(GameConfig.currentLevel > 10)
		{
			if(GameDataManger.CurrentPlayerInfo.jewels < 30)
			{
				OpenStore();
				return;
			}
			
			GameDataManger.CurrentPlayerInfo.jewels -= 30;
			GameDataManger.SavePlayerInfo();
			var jewelCostType = new Dictionary<string, string>();
			jewelCostType.Add("cost_on", "unlock_video");
			UmengInterface.TrackEvent(UmengEvent.jewels_cost, jewelCostType);
		}

		SceneManager.gameMode = SceneMode.Rollback;
		Replay ();
	}

	public void Replay ()
	{
		if( SceneManager.gameMode == SceneMode.Rollback || SceneManager.gameMode == SceneMode.ReplayNoTouch)
		{
			AudioListener.pause = false; 
		}else
		{
			// The per-game statics are reset before the power is charged, so a refused charge
			// still leaves retryCount, the save-me price and the flip counts reset. The lives left
			// at the death are kept to decide the charge.
			int livesLeft = retryCount;
			ResetStaticVariable();
			// A finished game always costs power to replay. A died game costs power only if no
			// lives were left. Otherwise one life is taken from the freshly reset count, so with
			// retryCountForPerGame 3 and one life left, retryCount ends at 2.
			if(GameStatus == GuiStatus.FINISHED)
			{
				if(!Cost(GameConfig.powerCostForPerSingleGame,2))
				{
					return;
				}
			}else if(GameStatus == GuiStatus.DIED)
			{
				if(livesLeft == 0)
				{
					if(!Cost(GameConfig.powerCostForPerSingleGame,2))
					{
						return;
					}
				}else{
					retryCount -= 1;
				}
			}
		}
	
		// Resets the start position and played time before the reload, so the new scene starts
		// from the default point at zero.
		InitStatus ();

		Application.LoadLevel (Application.loadedLevel);
	}
	
	public void ReplayFinish()
	{
		DialogShow(PlayGameDialogType.ReplayFinish);
	}

	public void ToHome ()
	{ 
		// Each exit path sets a different GameConfig.returnValue (0 to 3) before Leave, for the
		// Loading scene to read.
		GameConfig.returnValue = 0;

		if(GameStatus == GuiStatus.NOT_FINISH)
		{
			// Leaving an unfinished multiplayer game needs confirmation, which comes back through
			// AskToHome.
			if(SceneManager.gameMode == SceneMode.MultipleGame || SceneManager.gameMode == SceneMode.CreatGame)
			{
				DialogShow(PlayGameDialogType.AskLeave);
				return;
			}
		}

		Leave ();
	}

	public void ToSelectLevelUI ()
	{
		GameConfig.returnValue = 1;

		if(GameStatus == GuiStatus.NOT_FINISH)
		{
			if(SceneManager.gameMode == SceneMode.MultipleGame || SceneManager.gameMode == SceneMode.CreatGame)
			{
				DialogShow(PlayGameDialogType.AskLeave);
				return;
			}
		}

		Leave ();
	}
	
	public void LoadNextLevel ()
	{
		//current game finished -> next level
		GameConfig.returnValue = 2;
		// Advances and persists the level index only while below maxLevel. At the last level, the
		// same level index is handed to Leave.
		if (GameConfig.currentLevel < GameConfig.maxLevel) {
			GameConfig.currentLevel += 1;
			GameData.Set<int> (GameKey.LevelIndex.ToString (), GameConfig.currentLevel);
			GameData.Save (false);
		}

		Leave();
	}

	public void ToReportUI ()
	{
		GameConfig.returnValue = 3;
		Leave ();
	}

	void Leave ()
	{
		// Steps before the scene switch: remove the banner, reset the position and time, restore
		// the time scale (a pause or dialog may have left it at zero), set the loading mode, and
		// reset every per-game static.
		AdMobInterface.RemoveBanner ();
		
		InitStatus ();
		
		Time.timeScale = 1f;
		LoadingSceneManager.mode = 1;
		ResetStaticVariable ();
		
		Application.LoadLevel ("Loading");
	}

	public void AskIfPlayAds(GameObject obj)
	{
		MotoSoundManager.Instance.PlaySceneSound (SoundType.BtnClick);

		// whoOpenMe records the source: 0 for the in-game "btnPlayAds" button, 1 for any other
		// caller. In the second case the save-me dialog closes but keeps its mask, so the ad
		// prompt appears over it.
		if (obj.name == "btnPlayAds") {
			askPlayAdsInterface.GetComponent<AskPlayAdsUI>().whoOpenMe = 0;
		}else{
			askPlayAdsInterface.GetComponent<AskPlayAdsUI>().whoOpenMe = 1;
			DialogHide(PlayGameDialogType.SaveMe, 0.25f, true);
		}
		DialogShow(PlayGameDialogType.AskPlayAds);

	}

	public void OpenStore ()
	{
		storeUI.SetActive (true);
		// CloseStore leaves the store active at zero scale, so its size is brought back here.
		TweenScale.Begin (storeUI, 0.25f, Vector3.one);
	}

	public void CloseStore ()
	{
		// Only shrinks the store to zero scale without deactivating it, which is why OpenStore
		// rescales it. The timer is then resumed.
		TweenScale.Begin (storeUI, 0.1f, Vector3.zero);
		
		//开始计时
		GetComponent<PlayTime>().SetPauseEx(false);
	}

	private void SingleFinish ()
	{
		playInterface.SetActive (false);
		// The finish panel is skipped if the failure panel already opened, so a run never shows
		// both.
		if (failedInterface.activeSelf == false) {
			timeInterface.SendMessage ("SetCountingTime", false);
			controlledObj.GetComponent<Motorcycle_Controller> ().FreezeMotor();
			controlledObj.GetComponent<Motorcycle_Controller> ().isControllable = false;

			finishInterface.SetActive (true);
			TweenPosition.Begin (finishInterface, 0.5f, Vector3.zero);
			// Slides the finish panel to the origin and passes it the time captured in Finish.
			finishInterface.GetComponent<Finished> ().OnFinished (realFinishTime);
		}
		// NewbieStatus defaults to true when the key is missing, so the guide appears until
		// something stores false.
		if (GameData.GetBool (GameKey.NewbieStatus.ToString (), true)) {
			newUserGuideUI.SetActive (true);
		}

		// Shows the boss dialog only on levels that are multiples of 10.
		BossDialogStart (GuiStatus.FINISHED);
	}

	private void SingleFailed ()
	{
		// On death-count levels, each death is reported to the task before the save-me decision.
		if (sceneManager.scene.GetComponent<LevelConfig> ().ConditionIndex == (int)SingleModeTaskType.DeathCount) {
			ConditionTrigger (SingleModeTaskType.DeathCount, 1);
		}

		controlledObj.GetComponent<Motorcycle_Controller> ().FreezeMotor();
		controlledObj.GetComponent<Motorcycle_Controller> ().isControllable = false;
		// With no lives left, the save-me dialog is priced at 200 gold with the coin sprite the
		// first time, then at 50 jewels with the diamond sprite. Otherwise a life is consumed and
		// the scene reloads, while the static state carries over.
		if (retryCount == 0) {
			savemeInterface.transform.FindChild ("price").GetComponent<UILabel> ().text = is1stSaveme ? singleSaveMeCostGold.ToString () : singleSaveMeCostJewels.ToString ();
			savemeInterface.transform.FindChild ("Jewel").GetComponent<UISprite> ().spriteName = is1stSaveme ? "coin" : "diamond";
			DialogShow (PlayGameDialogType.SaveMe);
		} else {
			retryCount -= 1;
			InitStatus ();
			Application.LoadLevel (Application.loadedLevel);
		}
	}

	/// <summary>
	/// Type 0 charges gold and type 1 charges jewels; a shortfall opens the store. Type 2 charges
	/// power; a shortfall opens the buy-power dialog. A shortfall returns false before saving, and
	/// a balance exactly equal to the cost is allowed, so 200 gold minus 200 leaves 0. Any other
	/// type charges nothing but still saves and returns true.
	/// </summary>
	private bool Cost(int cost,int type)
	{
		bool result = true;
		switch (type) {
		case 0:
			if(GameDataManger.CurrentPlayerInfo.gold >= cost)
			{
				GameDataManger.CurrentPlayerInfo.gold -= cost;
			}else{
				OpenStore();
				return false;
			}
			break;
		case 1:
			if(GameDataManger.CurrentPlayerInfo.jewels >= cost)
			{
				GameDataManger.CurrentPlayerInfo.jewels -= cost;
			}else{
				OpenStore();
				return false;
			}
			break;
		case 2:
			if(GameDataManger.CurrentPlayerInfo.Power < cost)
			{
				DialogShow(PlayGameDialogType.BuyPower);
				return false;
			}
			GameDataManger.CurrentPlayerInfo.Power -= cost;
			break;
		default:
			break;
		}

		GameDataManger.SavePlayerInfo();

		return result;
	}
	
	private void SingleSaveMe ()
	{
		if (is1stSaveme) {
			if(!Cost(singleSaveMeCostGold, 0)) return;
		}
		else {
			if(!Cost(singleSaveMeCostJewels, 1)) return;
		}
		
		// Cleared only after a successful charge. retryCount stays 0, so the next death opens
		// save-me again at the jewel price.
		is1stSaveme = false;

		InitStatus ();
		Application.LoadLevel (Application.loadedLevel);
	}

	private void SingleNotSaveMe ()
	{   
		// On boss levels the shared mask is kept, because BossDialogStart at the end opens the
		// boss dialog over it. This path also runs from Finish when the task was not met, where
		// the save-me dialog was never shown.
		if (GameConfig.currentLevel % 10 == 0) {
			DialogHide(PlayGameDialogType.SaveMe, 0.25f, true);
		}else{
			DialogHide(PlayGameDialogType.SaveMe, 0.25f);
		}
		playInterface.SetActive (false);
		if (finishInterface.activeSelf == false)
		{
			timeInterface.SendMessage("SetCountingTime", false);
			controlledObj.GetComponent<Motorcycle_Controller>().isControllable = false;

			failedInterface.SetActive(true);
			TweenPosition.Begin(failedInterface, 0.3f, Vector3.zero);
			float finalHeight = 0;
			// TryParse sets 0 when finalHeight is empty or not a number, so the failure panel then
			// receives 0.
			float.TryParse (PlayUI.finalHeight, out finalHeight);
			failedInterface.GetComponent<Failed>().OnFailed(PlayUI.taskItemCount, finalHeight, sceneManager);
		}
		if (GameData.GetBool(GameKey.NewbieStatus.ToString(), true))
		{
			newUserGuideUI.SetActive(true);
		}
		
		BossDialogStart(GuiStatus.DIED);
	}

	public bool BossDialogStart (int status)
	{
		// Finished and died runs always qualify. A not-finished status qualifies only on the first
		// run. The dialog opens only when the level is a multiple of 10, so level 20 returns true
		// and level 15 returns false.
		if ((SuggestUI.isFirst && status == GuiStatus.NOT_FINISH) || status == GuiStatus.FINISHED || status == GuiStatus.DIED) {
			if (GameConfig.currentLevel % 10 == 0) {
				bossDialogInterface.GetComponent<BossDialogUI> ().status = status;
				
				DialogShow (PlayGameDialogType.BossDialog);
				return true;
			}
		}
		return false;
	}

	public void BossDialogOver (int status)
	{
		DialogHide(PlayGameDialogType.BossDialog);

		// Only the pre-game boss dialog starts the game when closed. End-of-run dialogs just hide.
		if (status == GuiStatus.NOT_FINISH) {
			GetComponent<SceneManager> ().StartGame ();
		}
	}

	private void MultipleFinish ()
	{
		if (isMultipleGameFinish)
			return;
		isMultipleGameFinish = true;

		// Lives used is the per-game total minus the lives left: 3 - 1 gives 2.
		ChallengeModel.FinishChallenge ((retryCountForPerGame - retryCount), 0, Motorcycle_Controller.frontflipCount, Motorcycle_Controller.backflipCount);

		timeInterface.SendMessage ("SetCountingTime", false);
		controlledObj.GetComponent<Motorcycle_Controller> ().FreezeMotor();
		controlledObj.GetComponent<Motorcycle_Controller> ().isControllable = false;

		//sending game result
		int mills = 0;
		if (GameStatus == GuiStatus.FINISHED) {
			// Only the minutes, seconds and milliseconds components are weighted; the hours are
			// not included. A time of 1:02.345 becomes 1 × MIN_WIGHT_IN_MILLSEC + 2 ×
			// SEC_WIGHT_IN_MILLSEC + 345. An unfinished run sends the GameConfig.NOT_FINISH value
			// instead.
			mills = realFinishTime.Minutes * DateMark.MIN_WIGHT_IN_MILLSEC
				+ realFinishTime.Seconds * DateMark.SEC_WIGHT_IN_MILLSEC
				+ realFinishTime.Milliseconds;
		} else {
			mills = GameConfig.NOT_FINISH;
		}

		// The recording is stopped with the result before UploadFile saves it to disk.
		transformRec.StopRecord (mills);

		UploadFile ();
	}

	private void MultipleFailed ()
	{
		controlledObj.GetComponent<Motorcycle_Controller> ().FreezeMotor();
		controlledObj.GetComponent<Motorcycle_Controller> ().isControllable = false;

		//sending game result
		int mills = 0;
		// Failed leaves GameStatus untouched, so unless it was already FINISHED, the recording
		// ends with NOT_FINISH.
		if (GameStatus == GuiStatus.FINISHED) {
	
			mills = realFinishTime.Minutes * DateMark.MIN_WIGHT_IN_MILLSEC
				+ realFinishTime.Seconds * DateMark.SEC_WIGHT_IN_MILLSEC
				+ realFinishTime.Milliseconds;
		} else {
			mills = GameConfig.NOT_FINISH;
		}

		transformRec.StopRecord (mills);

		// As in single mode: with no lives left, save-me is offered, here always in jewels (20,
		// then 50). With lives left, one is consumed and the scene reloads.
		if (retryCount == 0) {
			savemeInterface.transform.FindChild ("price").GetComponent<UILabel> ().text = is1stSaveme ? saveMeCostJewels1st.ToString () : saveMeCostJewels2nd.ToString ();
			savemeInterface.transform.FindChild ("Jewel").GetComponent<UISprite> ().spriteName = "diamond";
			DialogShow (PlayGameDialogType.SaveMe);
		} else {
			retryCount -= 1;
			InitStatus ();
			Application.LoadLevel (Application.loadedLevel);
		}
	}

	private void MultipleSaveMe ()
	{
		int jewelCost = is1stSaveme ? saveMeCostJewels1st : saveMeCostJewels2nd;
		if(!Cost(jewelCost, 1)) return;

		is1stSaveme = false;
		
		InitStatus ();
		Application.LoadLevel (Application.loadedLevel);
	}

	private void MultipleNotSaveMe ()
	{
		// Declining save-me still uploads the run, which goes on to submit the result and show the
		// result dialog.
		DialogHide(PlayGameDialogType.SaveMe);
		UploadFile ();
	}

	private void UploadFile ()
	{
		string trFile = string.Empty;
		// The recording is saved under the creator's file name when creating a game and under the
		// challenger's name when joining one. Any other mode keeps the empty path.
		if (SceneManager.gameMode == SceneMode.CreatGame) {
			trFile = GameConfig.curMultipleResult.creater_file;
			transformRec.SaveToFile (GameConfig.curMultipleResult.creater_file);
		} else if (SceneManager.gameMode == SceneMode.MultipleGame) {
			trFile = GameConfig.curMultipleResult.challenger_file;
			transformRec.SaveToFile (GameConfig.curMultipleResult.challenger_file);
		}

		// The wait dialog stays up through the upload and the submit. Each callback hides it on
		// error, and OnGameResultSubmitOver also hides it on success.
		DialogShow(PlayGameDialogType.Wait);
		
		MultiPlayersGame.UploadFile (trFile, OnUploadGameResultDone);
	}

	private void OnUploadGameResultDone (int ret_code)
	{
		// A non-zero code is a failure and swaps the wait dialog for the error dialog. Zero moves
		// on to submitting the time.
		if (ret_code != 0) {
			DialogHide(PlayGameDialogType.Wait);
			DialogShow(PlayGameDialogType.Wrong);
		} else {
			SubmitGameResult ();
		}
	}

	private void SubmitGameResult ()
	{
		int mills = 0;

		if (GameStatus == GuiStatus.FINISHED) {

			mills = realFinishTime.Minutes * DateMark.MIN_WIGHT_IN_MILLSEC
				+ realFinishTime.Seconds * DateMark.SEC_WIGHT_IN_MILLSEC
				+ realFinishTime.Milliseconds;
		} else {
			mills = GameConfig.NOT_FINISH;
		}
		
		// The pet level is sent as 0 when no pet is selected (index 0 or below), so GetPetStatus
		// is not called then.
		int petLevel = GameConfig.currPetIndex <= 0 ? 0 : GameDataManger.GetPetStatus (GameConfig.currPetIndex).level;

		MultiPlayerInfo pinfo = new MultiPlayerInfo (GameConfig.motorbikeIndex, GameConfig.playerIndex, GameConfig.currPetIndex, petLevel);

		MultiPlayersGame.FinishGame (GameConfig.curMultipleResult.game_id, mills, pinfo, OnGameResultSubmitOver);
	}

	private void OnGameResultSubmitOver (int ret_code)
	{
		DialogHide(PlayGameDialogType.Wait);
		// On a submit error, the error dialog shows and the result and ad steps are skipped.
		if (ret_code != 0) {
			DialogShow(PlayGameDialogType.Wrong);
			return;
		}

		if (SceneManager.gameMode == SceneMode.CreatGame) {
			// The creator sees the score label only after a finish and the not-finished label only
			// after a death. The score text comes from the server-side result in
			// curMultipleResult.
			creatGameInterface.transform.FindChild("yourSprite").FindChild("yourscore").gameObject.SetActive(GameStatus == GuiStatus.FINISHED);
			creatGameInterface.transform.FindChild("yourSprite").FindChild("yourscore").GetComponent<UILabel>().text = CommonMethod.SecondToFormatTime(GameConfig.curMultipleResult.creater_score);
			creatGameInterface.transform.FindChild("yourSprite").FindChild("yournotfinish").gameObject.SetActive(GameStatus == GuiStatus.DIED);
			DialogShow(PlayGameDialogType.CreatGame);
		} else if (SceneManager.gameMode == SceneMode.MultipleGame) {
			DialogShow(PlayGameDialogType.MultipleResult);
		}

		AdMobInterface.DisplayInterstitial (20);
	}

	public void AskToHome(GameObject obj)
	{
		
		// Dispatches on the name of the confirmation button that was clicked. Any other name does
		// nothing.
		switch (obj.name) {
		case "btnYes":

			MotoSoundManager.Instance.PlaySceneSound (SoundType.BtnClick);
			Leave();
			
			break;
		case "btnNo":
			
			MotoSoundManager.Instance.PlaySceneSound (SoundType.BtnClose);
			DialogHide(PlayGameDialogType.AskLeave);
			
			break;
			
		default:
			break;
		}
	}

	private void RewardFinish ()
	{
		// Reachable from both Failed and CoroutineFinish. The shared flag keeps the reward dialog
		// to a single appearance.
		if (isMultipleGameFinish)
			return;
		isMultipleGameFinish = true;
		
		GameDataManger.SavePlayerInfo ();

		DialogShow(PlayGameDialogType.Reward);
	}

	public GameObject SetControlledObj (GameObject obj)
	{
		controlledObj = obj;

		// Returns the same object, so a caller can assign and use it in one expression.
		return controlledObj;
	}

	/// <summary>
	/// Called before every reload of the current scene and in Leave, so the next scene starts at
	/// the default position with zero time.
	/// </summary>
	public void InitStatus ()
	{
		InitPlayerPos ();
		InitPlayedTime ();
	}

	private void InitPlayerPos ()
	{
		SceneManager.startPos = SceneManager.defaultPos;
	}

	/// <summary>
	/// 初始化PlayTime.cs类中的TimeSpan
	/// </summary>
	private void InitPlayedTime ()
	{
		GetComponent<PlayTime>().SetPlayedTime(new TimeSpan(0L));
	}

	private void ResetStaticVariable ()
	{
		AudioListener.pause = false; 

		is1stSaveme = true;
		// Lives go back to the full per-game count, including the pet bonus.
		retryCount = retryCountForPerGame;
		realFinishTime = new TimeSpan (0L);
		Motorcycle_Controller.frontflipCount = 0;
		Motorcycle_Controller.backflipCount = 0;
		SceneManager.LastDeadPostionZ = 0;
		SceneManager.LastDeadTimeSpan = TimeSpan.Zero;
		QuestItem.DestroyItemIDs.Clear(); //金币不重生
		// Re-arms the first-run state that Start and BossDialogStart check.
		SuggestUI.SetIsFirstToTrue(); 
		
		PlayUI.taskItemCount = 0;
		PlayUI.isSingleTaskCompleted = false;
		PlayUI.isSingleTaskCompletedFor56 = true; //5，6关满足条件
		PlayUI.finalHeight = string.Empty;
		// Runs after all the statics above, so SceneManager initialises against the reset values.
		SceneManager.InitGame ();
	}

	public void DialogShow(PlayGameDialogType type, string message = "", float time = 0.25f)
	{
		
		GameObject target = null;
		// Maps the dialog type to its panel. Only PayFailed takes the message argument, written
		// into the panel's "message" label.
		switch (type) {
		case PlayGameDialogType.BuyGas:
			target = buyGasInterface;
			break;
		case PlayGameDialogType.BuyPower:
			target = buyPowerInterface;
			break;
		case PlayGameDialogType.MultipleResult:
			target = multipleResultInterface;
			break;
		case PlayGameDialogType.CreatGame:
			target = creatGameInterface;
			break;
		case PlayGameDialogType.Wait:
			target = waitInterface;
			break;
		case PlayGameDialogType.Wrong:
			target = wrongInterface;
			break;
		case PlayGameDialogType.SaveMe:
			target = savemeInterface;
			break;
		case PlayGameDialogType.Reward:
			target = rewardInterface;
			break;
		case PlayGameDialogType.BossDialog:
			target = bossDialogInterface;
			break;
		case PlayGameDialogType.AskLeave:
			target = askLevelInterface;
			break;
		case PlayGameDialogType.Pay:
			target = payInterface;
			break;
		case PlayGameDialogType.GiftCode:
			target = giftCodeInterface;
			break;
		case PlayGameDialogType.PayFailed:
			target = payFailedInterface;
			target.transform.FindChild("message").GetComponent<UILabel>().text = message;
			break;
		case PlayGameDialogType.ReplayFinish:
			target = replayFinishInterface;
			break;
		case PlayGameDialogType.AskPlayAds:
			target = askPlayAdsInterface;
			break;
		default:
			break;
		}
		// Gift-code and pay-failed dialogs use their own masks; every other dialog uses the shared
		// DialogMask.
		if(type == PlayGameDialogType.GiftCode){
			GiftDialogMask.SetActive(true);
		}else if(type == PlayGameDialogType.PayFailed){
			StoreDialogMask.SetActive(true);
		}else{
			DialogMask.SetActive(true);
		}
		target.SetActive (true);
		// Dialogs open by scaling from their current size to full size over the given time.
		TweenScale.Begin (target, time, Vector3.one);
	}

	/// <summary>
	/// isContinueMask leaves the shared DialogMask active, so that a dialog opened right
	/// afterwards, such as the boss dialog or the ad prompt, keeps the background covered.
	/// </summary>
	public void DialogHide(PlayGameDialogType type, float time = 0.25f, bool isContinueMask = false)
	{
		GameObject target = null;
		switch (type) {
		case PlayGameDialogType.BuyGas:
			target = buyGasInterface;
			break;
		case PlayGameDialogType.BuyPower:
			target = buyPowerInterface;
			break;
		case PlayGameDialogType.Wait:
			target = waitInterface;
			break;
		case PlayGameDialogType.BossDialog:
			target = bossDialogInterface;
			break;
		case PlayGameDialogType.SaveMe:
			target = savemeInterface;
			break;
		case PlayGameDialogType.AskLeave:
			target =askLevelInterface;
			break;
		case PlayGameDialogType.Pay:
			target =payInterface;
			break;
		case PlayGameDialogType.GiftCode:
			target =giftCodeInterface;
			break;
		case PlayGameDialogType.Wrong:
			target =wrongInterface;
			break;
		case PlayGameDialogType.PayFailed:
			target =payFailedInterface;
			break;
		case PlayGameDialogType.AskPlayAds:
			target =askPlayAdsInterface;
			break;
		default:
			break;
		}
		StartCoroutine (DialogHideCoroutine (target, time, type, isContinueMask));
	}

	IEnumerator DialogHideCoroutine(GameObject obj, float time, PlayGameDialogType type, bool isContinueMask)
	{
		TweenScale.Begin (obj, time, Vector3.zero);
		// WaitForSeconds runs on scaled time and would never finish at a time scale of zero. While
		// paused, the panel is deactivated at once, cutting its shrink tween short.
		if(Time.timeScale > 0)
		{
			yield return new WaitForSeconds (time);
		}			
		if(type == PlayGameDialogType.GiftCode){
			GiftDialogMask.SetActive(false);
		}else if(type == PlayGameDialogType.PayFailed){
			StoreDialogMask.SetActive(false);
		}else{
			if(isContinueMask == false){
				DialogMask.SetActive(false);
			}
		}
		// Deactivation comes after the mask change, so the panel disappears only once its tween is
		// done or skipped.
		obj.SetActive (false);
		yield break;
	}

	public void DialogButtonClick()
	{
		MotoSoundManager.Instance.PlaySceneSound (SoundType.BtnClick);
		ToHome ();
	}

	public void HidePayFailedUI()
	{
		DialogHide(PlayGameDialogType.PayFailed);
	}

	public void SaveMe ()
	{
		MotoSoundManager.Instance.PlaySceneSound (SoundType.BtnClick);
		// Only single-player and multiplayer modes have save-me flows. In other modes, both SaveMe
		// and NotSaveMe just play the click sound.
		if (SceneManager.gameMode == SceneMode.HighScoreSingle || SceneManager.gameMode == SceneMode.CommonSingle) {
			SingleSaveMe ();
		} else if (SceneManager.gameMode == SceneMode.MultipleGame || SceneManager.gameMode == SceneMode.CreatGame) {
			MultipleSaveMe ();
		}
	}

	public void NotSaveMe ()
	{
		MotoSoundManager.Instance.PlaySceneSound (SoundType.BtnClose);
		if (SceneManager.gameMode == SceneMode.HighScoreSingle || SceneManager.gameMode == SceneMode.CommonSingle) {
			SingleNotSaveMe ();
		} else if (SceneManager.gameMode == SceneMode.MultipleGame || SceneManager.gameMode == SceneMode.CreatGame) {
			MultipleNotSaveMe ();
		}
	}
}

/// <summary>
/// Integer values for GameStatus. PAUSE blocks UseGas and PlayRecord, and DIED and FINISHED select
/// the replay charge.
/// </summary>
public static class GuiStatus
{
	public const int NOT_FINISH = 0;
	public const int FINISHED = 1;
	public const int DIED = 2;
	public const int PAUSE = -1;
}
