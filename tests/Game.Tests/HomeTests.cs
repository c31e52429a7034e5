using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests : World
{
	void Home ()
	{
		Assert.NotNull (Server);
		RegisterHomePage ();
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
		Home ();
		GameQuit quit = Make<GameQuit> ();
		Child (quit.gameObject, "ButtonYes");
		Child (quit.gameObject, "ButtonNo");
		quit.gameObject.SetActive (true);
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
	public void J5_InARaceTheReplayAndLevelButtonsFollowTheGameMode ()
	{
		var panel = Make<SettingUI> ();
		Child<UIButton> (panel.gameObject, "btnReplay");
		Child<UISprite> (panel.gameObject, "btnReplay/Background");
		Child<UIButton> (panel.gameObject, "btnLevel");
		SceneManager.gameMode = (int)SceneManager.GameMode.ENDLESS;
		panel.gameObject.SetActive (true);
		Assert.True (panel.transform.FindChild ("btnLevel").GetComponent<UIButton> ().isEnabled);
		panel.gameObject.SetActive (false);
		SceneManager.gameMode = (int)SceneManager.GameMode.DEMO;
		panel.gameObject.SetActive (true);
		Assert.True (panel.transform.FindChild ("btnReplay").GetComponent<UIButton> ().isEnabled);
		Assert.Equal ("result_video", panel.transform.FindChild ("btnReplay/Background").GetComponent<UISprite> ().spriteName);
		Assert.False (panel.transform.FindChild ("btnLevel").GetComponent<UIButton> ().isEnabled);
		panel.gameObject.SetActive (false);
		SceneManager.gameMode = SceneMode.CommonSingle;
		panel.gameObject.SetActive (true);
		Assert.False (panel.transform.FindChild ("btnReplay").GetComponent<UIButton> ().isEnabled);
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
		var info = Make<PlayerInfoUI> ();
		foreach (UILabel l in info.GetComponentsInChildren<UILabel> (true)) l.gameObject.SetActive (true);
		info.exp.gameObject.SetActive (true);
		info.playerIcon.gameObject.SetActive (true);
		info.gameObject.SetActive (true);
		Assert.Equal ("321", info.coins.text);
		Assert.Equal ("30/30", info.heart.text);

		var rename = Make<UpdateNameDialog> ();
		rename.info = info;
		rename.nameInput.gameObject.SetActive (true);
		EventDelegate.Set (rename.nameInput.onChange, rename.OnChange);
		rename.gameObject.SetActive (true);
		Assert.Equal ("Player", rename.nameInput.value);
		rename.nameInput.value = "";
		Assert.False (rename.updateName.isEnabled);
		rename.nameInput.value = "Zed";
		Assert.True (rename.updateName.isEnabled);
		rename.UpdateName ();
		Assert.Equal ("Zed", info.name.text);
		Assert.Contains ("Zed", StringEncryption.Decrypt (System.IO.File.ReadAllText (Application.persistentDataPath + "/GameData.txt")));

		var dead = new GameObject ("Dead", typeof(UILabel), typeof(DeadTimes));
		var played = new GameObject ("Played", typeof(UILabel), typeof(GamePlayTime));
		var saves = new GameObject ("Saves", typeof(UILabel), typeof(GameSaveTimes));
		var currency = Make<CurrencyLabelUI> ();
		currency.gameObject.SetActive (true);
		Frames ();
		Assert.Equal ("1", dead.GetComponent<UILabel> ().text);
		Assert.Equal ("01:02:05", played.GetComponent<UILabel> ().text);
		Assert.Equal ("1", saves.GetComponent<UILabel> ().text);
		Assert.Equal ("40", currency.currencyLabel.text);

		TipsUI.Instance.ShowTips (new RewardModel (RewardType.Coins, 5), new RewardModel (RewardType.Heart, 2));
		Transform[] shown = TipsUI.Instance.transform.Cast<Transform> ().Where (t => t.name == "tips(Clone)").ToArray ();
		Assert.Equal (new[] { "coin", "menu__up_life" }, shown.Select (t => t.FindChild ("Icon").GetComponent<UISprite> ().spriteName));
		Assert.Equal ("x2", shown [1].FindChild ("Value").GetComponent<UILabel> ().text);

		var notice = Make<TipMessage> ();
		notice.gameObject.SetActive (true);
		GameDataManger.ShowTipMessageShow (TipMsgType.Buy);
		Assert.True (notice.tip.activeSelf);
		Assert.Equal ("BuySuccess", notice.msgLabel.text);
		Engine.Run (1.1f);
		Assert.False (notice.tip.activeSelf);

		var prompt = Make<PromptUI> ();
		prompt.gameObject.SetActive (true);
		prompt.SetPromptText ("Saved");
		Frames ();
		Assert.True (PromptUI.promptInstanceFlag);
		Engine.Run (3.1f);
		Assert.True (prompt == null);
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
		Home ();
		var rate = Make<RateGame> ();
		rate.gameObject.SetActive (true);
		rate.OpenRateURL ();
		rate.OpenRateURL ();
		Assert.Equal (new[] { GameConfig.rateURL, GameConfig.rateURL }, Application.OpenedUrls);
		Assert.Equal (600, GameDataManger.GetCurrencyAmount ());
		Assert.Equal (13, GameDataManger.GetRateUICounter ());
		rate.SetBonusPrompt (true);
		Assert.True (rate.bonusPrompt.activeSelf);

		var btn = Make<RateGameBtn> ();
		btn.rateGameUI.transform.localScale = Vector3.zero;
		btn.rateGameUI.SetActive (true);
		btn.gameObject.SetActive (true);
		UICamera.Click (btn.gameObject);
		Engine.Run (0.4f);
		Assert.Equal (Vector3.one, btn.rateGameUI.transform.localScale);

		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		home.ButtonClick ("RateUs");
		Assert.True (dialog.rewardHeartDialog.activeSelf);
		var us = Make<RateUS> ("RateUsDialog", dialog.gameObject);
		us.tips = TipsUI.Instance;
		us.player = Make<PlayerInfoUI> ("Info");
		us.gameObject.SetActive (true);
		us.RateUs ();
		Assert.Equal (200, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.False (GameData.GetBool (GameKey.RateUsStatus.ToString (), true));
		Assert.Equal (3, Application.OpenedUrls.Count);
		AssertNoErrors ();
	}
}
