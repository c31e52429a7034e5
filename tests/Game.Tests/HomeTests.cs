using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests : World
{
	void Home (bool services = false)
	{
		Assert.NotNull (Server);
		RegisterHomePage (services: services);
		LoadHomePage ();
	}

	[Fact]
	public void J3_HomeButtonsOpenTheirPanelsAndTheBackKeyClosesThemThenAsksToQuit ()
	{
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		Home ();
		foreach (var pair in new[] { ("Store", home.storePlane), ("Mission", home.missionPlane), ("Challenge", home.challengePlane), ("DailyReward", home.dailyRewardPlane) }) {
			UICamera.Click (pair.Item1 == "Store" ? home.store : pair.Item1 == "Mission" ? home.mission : pair.Item1 == "Challenge" ? home.challenge : home.dailyReward);
			Frames ();
			Assert.True (pair.Item2.activeSelf, pair.Item1);
			pair.Item2.SetActive (false);
		}
		home.ButtonClick ("MultiPlayers");
		Engine.Run (0.3f);
		Assert.True (home.multiPlayerPlane.activeSelf);
		home.multiPlayerPlane.SetActive (false);
		UICamera.Click (home.setting);
		Frames ();
		Assert.True (setting.gameObject.activeSelf);
		Assert.True (home.blackDepth.activeSelf);

		Input.PressKey (KeyCode.Escape);
		Engine.Run (0.3f);
		Assert.False (setting.gameObject.activeSelf);
		Assert.False (dialog.confimDialog.activeSelf);
		Input.PressKey (KeyCode.Escape);
		Frames ();
		Assert.True (dialog.confimDialog.activeSelf);
		Assert.Equal ("DialogQuitGame", dialog.confimDialog.transform.FindChild ("Label").GetComponent<UILabel> ().text);
		Input.PressKey (KeyCode.Escape);
		Engine.Run (0.3f);
		Assert.False (dialog.confimDialog.activeSelf);
		Assert.False (Application.QuitCalled);
		Input.PressKey (KeyCode.Escape);
		Frames ();
		Yes (dialog.confimDialog);
		Assert.True (Application.QuitCalled);
		AssertNoErrors ();
	}

	[Fact]
	public void J3_TheQuitPanelAndTheProfileDialogs ()
	{
		Home (services: true);
		PromoListFetched ();
		// No promo was downloaded: the back key brings up the plain quit panel.
		Input.PressKey (KeyCode.Escape);
		Frames ();
		GameObject quit = UnityEngine.Object.FindObjectOfType<Recommendation> ().quitUINoNetWork;
		Assert.Equal (400, quit.transform.localPosition.y);
		UICamera.Click (quit.transform.FindChild ("ButtonNo").gameObject);
		Assert.Equal (-800, quit.transform.localPosition.y);
		Assert.False (Application.QuitCalled);
		UICamera.Click (quit.transform.FindChild ("ButtonYes").gameObject);
		Assert.True (Application.QuitCalled);

		DialogManger manager = home.GetComponent<DialogManger> ();
		manager.BtnClick (Button ("Name"));
		Assert.True (dialog.updateNameDialog.activeSelf);
		GameDataManger.CurrentPlayerInfo.Power = 10;
		manager.BtnClick (Button ("AddHp"));
		Assert.True (dialog.noMoneyDialog.activeSelf);
		GameDataManger.CurrentPlayerInfo.jewels = 5;
		manager.BtnClick (Button ("AddHp"));
		Assert.True (dialog.addheartDialog.activeSelf);
		GameDataManger.CurrentPlayerInfo.Power = GameConfig.MaxPower;
		manager.BtnClick (Button ("AddHp"));
		Assert.Equal ("DialogHeartFull", dialog.failedDialog.transform.FindChild ("Label").GetComponent<UILabel> ().text);
	}

	[Fact]
	public void J4_TheTutorialRunsItsStepsOnAFirstRunAndIsSavedWhenDone ()
	{
		Home ();
		Engine.Run (2.1f);
		Assert.True (newbie.talk.activeSelf);
		Assert.True (newbie.npc.activeSelf);
		Assert.Equal ("NewbieStep1", newbie.npcDesc.GetComponent<UILabel> ().text);
		newbie.NextDialog ();
		Assert.True (newbie.step [0].activeSelf);
		Assert.False (newbie.talk.activeSelf);
		newbie.NewbieGoOn ();
		Engine.Run (0.3f);
		Assert.True (newbie.player.activeSelf);
		Assert.Equal ("Player", newbie.playerName.GetComponent<UILabel> ().text);
		for (int i = 0; i < 3; i++) newbie.NextDialog ();
		Assert.Equal (4, GameConfig.newbieIndex);
		newbie.NextDialog ();
		Assert.True (newbie.step [1].activeSelf);
		newbie.NewbieGoOn ();
		Engine.Run (0.3f);
		newbie.NextDialog ();
		Assert.True (newbie.singlePlayer.detail.activeSelf);
		newbie.NewbieGoOn ();
		Engine.Run (0.3f);
		Assert.True (GameData.GetBool (GameKey.NewbieStatus.ToString (), true));
		newbie.NextDialog ();
		Assert.False (GameData.GetBool (GameKey.NewbieStatus.ToString (), true));

		LoadHomePage ();
		NewbieUI again = UnityEngine.Object.FindObjectOfType<NewbieUI> ();
		Engine.Run (3);
		Assert.False (again.talk.activeSelf);
	}

	[Fact]
	public void J5_SettingsAreToggledSavedAndApplied ()
	{
		Home ();
		setting.gameObject.SetActive (true);
		Assert.Equal ("on", setting.musicBtn.normalSprite);
		setting.ButtonClick (Button ("MusicOn"));
		setting.ButtonClick (Button ("SoundOn"));
		setting.ButtonClick (Button ("VibrateOn"));
		setting.ButtonClick (Button ("LeftAndRight"));
		Frames ();
		Assert.Equal ("off", setting.musicBtn.normalSprite);
		Assert.True (sounds.asHome.mute && sounds.asMap.mute);
		Assert.Equal (0, NGUITools.soundVolume);
		Assert.False (GameData.GetBool (GameKey.GameMusic.ToString (), true));
		Assert.False (GameData.GetBool (GameKey.GameSound.ToString (), true));
		Assert.False (GameData.GetBool (GameKey.GameVibrate.ToString (), true));
		Assert.False (GameData.GetBool (GameKey.GameControl.ToString (), true));
		setting.ButtonClick (Button ("ContactUs"));
		Assert.Single (AndroidJavaObject.CallsOf ("SendEmail"));

		Configs ();
		RacePrefabs (3);
		StartRace (3);
		Go ();
		MotoSoundManager race = MotoSoundManager.Instance;
		race.PlaySceneSound (SoundType.Finish);
		Assert.False (race.Finish.isPlaying);
		Assert.False (gui.leftBtn.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J5_InARaceThePauseSettingsEnableReplayAndLevelByTheGameMode ()
	{
		Configs ();
		RacePrefabs (3);
		MultiPlayersGame.MultiPlayerModels ["7"] = new MultiPlayerModel { game_id = 7, isCreater = true, creater_file = "c7", status = MultiGameStatus.CREATER_CREATED };
		GameConfig.currMultiGameId = 7;
		foreach (int mode in new[] { SceneMode.HighScoreSingle, SceneMode.CreatGame, SceneMode.CommonSingle }) {
			StartRace (3, mode);
			Go ();
			Input.PressKey (KeyCode.Escape);
			Frames ();
			Transform pause = GUIController.Instance.GetComponent<PlayTime> ().pauseInterface.transform;
			Assert.True (pause.gameObject.activeSelf);
			bool replay = pause.FindChild ("btnReplay").GetComponent<UIButton> ().isEnabled, level = pause.FindChild ("btnLevel").GetComponent<UIButton> ().isEnabled;
			if (mode == SceneMode.HighScoreSingle) Assert.True (replay && level);
			if (mode == SceneMode.CreatGame) {
				Assert.True (replay && !level);
				Assert.Equal ("result_video", pause.FindChild ("btnReplay/Background").GetComponent<UISprite> ().spriteName);
			}
			if (mode == SceneMode.CommonSingle) Assert.False (replay || level);
		}
	}

	[Fact]
	public void J6_TheProfileIsRenamedShownAndRewardsAndNoticesPopUp ()
	{
		GameDataManger.CurrentPlayerInfo.gold = 321;
		GameDataManger.AddDeadTimes ();
		GameDataManger.GamePlayTime (3725);
		GameDataManger.GameSave ();
		GameDataManger.IncreaseCurrencyAmount (40);
		Home ();
		Assert.Equal ("321", header.coins.text);
		Assert.Equal ("30/30", header.heart.text);
		Transform labels = header.transform;
		Assert.Equal ("1", labels.FindChild ("DeadTimes").GetComponent<UILabel> ().text);
		Assert.Equal ("01:02:05", labels.FindChild ("GamePlayTime").GetComponent<UILabel> ().text);
		Assert.Equal ("1", labels.FindChild ("GameSaveTimes").GetComponent<UILabel> ().text);
		Assert.Equal ("40", labels.FindChild ("Currency").GetComponent<UILabel> ().text);

		home.GetComponent<DialogManger> ().BtnClick (Button ("Name"));
		var rename = dialog.updateNameDialog.GetComponent<UpdateNameDialog> ();
		Assert.Equal ("Player", rename.nameInput.value);
		rename.nameInput.value = "";
		Assert.False (rename.updateName.isEnabled);
		rename.nameInput.value = "Zed";
		Assert.True (rename.updateName.isEnabled);
		UICamera.Click (rename.updateName.gameObject);
		Assert.Equal ("Zed", header.name.text);
		Assert.Contains ("Zed", StringEncryption.Decrypt (System.IO.File.ReadAllText (Application.persistentDataPath + "/GameData.txt")));
		Engine.Run (0.3f);
		Assert.False (dialog.updateNameDialog.activeSelf);

		TipsUI.Instance.ShowTips (new RewardModel (RewardType.Coins, 5), new RewardModel (RewardType.Heart, 2));
		Transform[] shown = TipsUI.Instance.transform.Cast<Transform> ().Where (t => t.name == "tips(Clone)").ToArray ();
		Assert.Equal (new[] { "coin", "menu__up_life" }, shown.Select (t => t.FindChild ("Icon").GetComponent<UISprite> ().spriteName));
		Assert.Equal ("x2", shown [1].FindChild ("Value").GetComponent<UILabel> ().text);
		AssertNoErrors ();
	}

	[Fact]
	public void J38_TheRankFallsAfterALongAbsenceAndRisesForStars ()
	{
		var label = Make<RankingLabelUI> ();
		label.gameObject.SetActive (true);
		Frames ();
		Assert.Equal ("25000", label.RankingLabel.text);
		var ranking = new GameObject ("Ranking").AddComponent<Ranking> ();
		Assert.InRange (GameDataManger.GetPlayRanking (), 1, 25000);
		Assert.Equal (RankingType.Null, GameConfig.currentRankingType);
		int first = GameDataManger.GetPlayRanking ();

		int up = ranking.CheckUpRankingForStar (3);
		Assert.Equal (RankingType.Up, GameConfig.currentRankingType);
		Assert.Equal (first - up, GameDataManger.GetPlayRanking ());
		Assert.Equal (300, GameDataManger.GetPlayerScore ());
		Assert.Equal ((first - up).ToString (), label.RankingLabel.text);

		GameDataManger.SetNetWorkDateTime (DateTime.Now.AddHours (-13).ToString ());
		int before = GameDataManger.GetPlayRanking ();
		int down = ranking.CheckDownRanking ();
		Assert.Equal (RankingType.Down, GameConfig.currentRankingType);
		Assert.Equal (before + down, GameDataManger.GetPlayRanking ());
		ranking.CheckDownRanking ();
		Assert.Equal (RankingType.Null, GameConfig.currentRankingType);
	}

	[Fact]
	public void J39_RatingOpensTheStorePageAndPaysOnce ()
	{
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		Home ();
		UICamera.Click (home.setting);
		Frames ();
		RateGameBtn btn = setting.GetComponentInChildren<RateGameBtn> ();
		GameObject rate = btn.rateGameUI;
		Assert.Equal (Vector3.zero, rate.transform.localScale);
		UICamera.Click (btn.gameObject);
		Engine.Run (0.4f);
		Assert.Equal (Vector3.one, rate.transform.localScale);
		UICamera.Click (rate.transform.FindChild ("Rate").gameObject);
		UICamera.Click (rate.transform.FindChild ("Rate").gameObject);
		Assert.Equal (new[] { GameConfig.rateURL, GameConfig.rateURL }, Application.OpenedUrls);
		Assert.Equal (600, GameDataManger.GetCurrencyAmount ());
		Assert.Equal (13, GameDataManger.GetRateUICounter ());

		// A player back from level 5 or more is asked at three starts in ten.
		GameConfig.currentLevel = 5;
		for (int i = 0; i < 30 && !dialog.rateUsDialog.activeSelf; i++) LoadHomePage ();
		Assert.True (dialog.rateUsDialog.activeSelf);
		UICamera.Click (dialog.rateUsDialog.transform.FindChild ("RateUs").gameObject);
		Assert.Equal (200, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal ("200", header.jewel.text);
		Assert.False (GameData.GetBool (GameKey.RateUsStatus.ToString (), true));
		Assert.Equal (3, Application.OpenedUrls.Count);
		AssertNoErrors ();
	}
}
