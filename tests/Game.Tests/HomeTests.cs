/*
 * Exercises the home page through clicks and the back key, and checks what the app records in the
 * save, on its widgets and in the calls it makes to the platform. The calls are read back from
 * Application.QuitCalled, Application.OpenedUrls and AndroidJavaObject.CallsOf. Home registers and
 * loads the home page; most tests first set NewbieStatus to false so the tutorial does not hold
 * the buttons. J4 instead plays the tutorial from a new save. J5 and J38 also carry settings and
 * rank changes into a race or a later load of the home page.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests : World
{
	/// <summary>
	/// services is passed on to RegisterHomePage; only the first J3 test turns it on.
	/// </summary>
	void Home (bool services = false)
	{
		Assert.NotNull (Server);
		RegisterHomePage (services: services);
		LoadHomePage ();
	}

	[Fact]
	public void J3_HomeButtonsOpenTheirPanelsWhoseBackClosesThemAndTheBackKeyAsksToQuit ()
	{
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		Home (services: true);
		PromoListFetched ();
		Recommendation promo = title.transform.FindChild ("Recommendation").GetComponent<Recommendation> ();
		// Each home button is paired with its panel. The panel must be open 0.3 s after the click
		// and closed 1.1 s after its Back, and the button's name labels any failing assertion.
		foreach (var pair in new[] { (home.store, home.storePlane), (home.mission, home.missionPlane), (home.challenge, home.challengePlane),
			(home.dailyReward, home.dailyRewardPlane), (home.multiplayers, home.multiPlayerPlane) }) {
			UICamera.Click (pair.Item1);
			Engine.Run (0.3f);
			Assert.True (pair.Item2.activeSelf, pair.Item1.name);
			Click (pair.Item2, "Back");
			Engine.Run (1.1f);
			Assert.False (pair.Item2.activeSelf, pair.Item1.name);
		}
		UICamera.Click (home.setting);
		Frames ();
		Assert.True (setting.gameObject.activeSelf);
		// The settings panel also brings up the blackDepth overlay behind it.
		Assert.True (home.blackDepth.activeSelf);

		// The first Escape only closes settings. The second opens the confirm dialog with the
		// DialogQuitGame text.
		Input.PressKey (KeyCode.Escape);
		Engine.Run (0.3f);
		Assert.False (setting.gameObject.activeSelf);
		Assert.False (dialog.confimDialog.activeSelf);
		Input.PressKey (KeyCode.Escape);
		Frames ();
		Assert.True (dialog.confimDialog.activeSelf);
		Assert.Equal ("DialogQuitGame", dialog.confimDialog.transform.FindChild ("Label").GetComponent<UILabel> ().text);
		// The promo's quit panels stand on the title and stay away.
		Assert.Equal (-800, promo.quitUINoNetWork.transform.localPosition.y);
		// A third Escape dismisses the quit dialog without quitting. A fourth reopens it, and only
		// Yes quits.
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
	public void J3_AtTheTitleTheBackKeyShowsThePromosQuitPanelAndTheHeaderOpensItsDialogs ()
	{
		Assert.NotNull (Server);
		RegisterHomePage ();
		// start: false leaves the title screen up, where the back key belongs to the promo panel.
		LoadHomePage (start: false);
		PromoListFetched ();
		// At the title, with no promo downloaded, the back key brings up the plain quit panel.
		Input.PressKey (KeyCode.Escape);
		Frames ();
		GameObject quit = title.GetComponentInChildren<Recommendation> ().quitUINoNetWork;
		// The quit panel is shown by sliding it to y 400. No slides it back to -800 without
		// quitting, and Yes quits.
		Assert.Equal (400, quit.transform.localPosition.y);
		Click (quit, "ButtonNo");
		Assert.Equal (-800, quit.transform.localPosition.y);
		Assert.False (Application.QuitCalled);
		Click (quit, "ButtonYes");
		Assert.True (Application.QuitCalled);

		// The start button leaves the title for the home header, whose name and heart buttons are
		// tested next.
		UICamera.Click (startButton);
		Frames (2);
		Click (home.playerInfo, "Name");
		Assert.True (dialog.updateNameDialog.activeSelf);
		// At 10 Power and before any jewels are set, adding hearts shows the no-money dialog. With
		// 5 jewels it shows the add-heart dialog. At MaxPower the failed dialog says
		// DialogHeartFull.
		GameDataManger.CurrentPlayerInfo.Power = 10;
		Click (home.playerInfo, "AddHp");
		Assert.True (dialog.noMoneyDialog.activeSelf);
		GameDataManger.CurrentPlayerInfo.jewels = 5;
		Click (home.playerInfo, "AddHp");
		Assert.True (dialog.addheartDialog.activeSelf);
		GameDataManger.CurrentPlayerInfo.Power = GameConfig.MaxPower;
		Click (home.playerInfo, "AddHp");
		Assert.Equal ("DialogHeartFull", dialog.failedDialog.transform.FindChild ("Label").GetComponent<UILabel> ().text);
	}

	[Fact]
	public void J4_TheTutorialIsPlayedThroughByClicksFromANewSaveAndSavedWhenDone ()
	{
		Assert.NotNull (Server);
		// Register sets up a fresh save without touching NewbieStatus, so the tutorial runs.
		Register ();
		RacePrefabs (1, new LevelConfig { ConditionIndex = 5, TypicalTime = 60 });
		LoadHomePage ();
		PromoListFetched ();
		// The home buttons wait for the tutorial.
		UICamera.Click (home.store);
		Engine.Run (2.5f);
		Assert.False (home.storePlane.activeSelf);
		Assert.Equal ("NewbieStep1", newbie.npcDesc.GetComponent<UILabel> ().text);
		// npcNext closes the talk bubble, and step 0's button then opens the map, where the
		// player's name reads "Player".
		Click (newbie.npc, "npcNext");
		Assert.False (newbie.talk.activeSelf);
		Click (newbie.step [0], "Button");
		Engine.Run (1.5f);
		Assert.True (map.gameObject.activeSelf);
		Assert.Equal ("Player", newbie.playerName.GetComponent<UILabel> ().text);
		// The dialogue alternates between player and NPC four times, with each click 0.3 s after
		// the last.
		foreach (GameObject next in new[] { newbie.playerNext, newbie.npcNext, newbie.playerNext, newbie.npcNext }) {
			Engine.Run (0.3f);
			UICamera.Click (next);
		}
		Click (newbie.step [1], "Button");
		Engine.Run (0.6f);
		Click (newbie.npc, "npcNext");
		Engine.Run (0.3f);
		// The first level's dialog, which only Go leaves while the tutorial lasts.
		Click (map.detail, "Back");
		Click (map.detail, "Go");
		Frames (3);
		// The suggestion panel's start begins the race. The 4.6 s run passes the pre-race wait
		// before the line is crossed.
		Click (suggest, "btnStart");
		Engine.Run (4.6f);
		CrossFinishLine ();
		Engine.Run (3.6f);
		// btnLevel returns to HomePage after three frames.
		Click (finished, "btnLevel");
		Frames (3);
		Assert.Equal ("HomePage", Application.loadedLevelName);
		Engine.Run (1.5f);
		// The tutorial flag is still true back at home and is saved as false only by the last
		// npcNext.
		Assert.True (GameData.GetBool (GameKey.NewbieStatus.ToString (), true));
		Click (newbie.npc, "npcNext");
		Assert.False (GameData.GetBool (GameKey.NewbieStatus.ToString (), true));

		// On a new load the talk bubble stays hidden and the store opens at once.
		LoadHomePage ();
		Engine.Run (3);
		Assert.False (newbie.talk.activeSelf);
		UICamera.Click (home.store);
		Frames ();
		Assert.True (home.storePlane.activeSelf);
		// Three loads of the home page; after the tutorial, the first checks for an update.
		PromoListFetched (3, 1);
		AssertNoErrors ();
	}

	[Fact]
	public void J5_SettingsAreToggledSavedAndApplied ()
	{
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		Home ();
		UICamera.Click (home.setting);
		Frames ();
		// Music starts "on". The loop flips each of the four toggles once.
		Assert.Equal ("on", setting.musicBtn.normalSprite);
		foreach (string toggle in new[] { "MusicOn", "SoundOn", "VibrateOn", "LeftAndRight" }) Click (setting, toggle);
		Frames ();
		Assert.Equal ("off", setting.musicBtn.normalSprite);
		// Each toggle is checked twice: in its effect (both music sources muted, NGUI sound volume
		// 0) and in its saved key set to false.
		Assert.True (sounds.asHome.mute && sounds.asMap.mute);
		Assert.Equal (0, NGUITools.soundVolume);
		Assert.False (GameData.GetBool (GameKey.GameMusic.ToString (), true));
		Assert.False (GameData.GetBool (GameKey.GameSound.ToString (), true));
		Assert.False (GameData.GetBool (GameKey.GameVibrate.ToString (), true));
		Assert.False (GameData.GetBool (GameKey.GameControl.ToString (), true));
		Click (setting, "ContactUs");
		// ContactUs makes exactly one SendEmail call.
		Assert.Single (AndroidJavaObject.CallsOf ("SendEmail"));
		Click (setting, "Back");
		Engine.Run (0.3f);
		Assert.False (setting.gameObject.activeSelf);

		// The same settings carry into a race: the finish sound does not play and the left button
		// is hidden.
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
		// Game 7 is registered as created by this player with status CREATER_CREATED and made
		// current, so the CreatGame run has a game to use.
		MultiPlayersGame.MultiPlayerModels ["7"] = new MultiPlayerModel { game_id = 7, isCreater = true, creater_file = "c7", status = MultiGameStatus.CREATER_CREATED };
		GameConfig.currMultiGameId = 7;
		// Pause buttons by mode: HighScoreSingle enables both, CreatGame only replay (shown with
		// the result_video sprite), CommonSingle neither.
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
		// The profile counters are seeded before the load: 321 gold, one death, 3725 s of play,
		// one save and 40 currency.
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
		// 3725 s is 1 h, 2 min and 5 s, shown as "01:02:05".
		Assert.Equal ("01:02:05", labels.FindChild ("GamePlayTime").GetComponent<UILabel> ().text);
		Assert.Equal ("1", labels.FindChild ("GameSaveTimes").GetComponent<UILabel> ().text);
		Assert.Equal ("40", labels.FindChild ("Currency").GetComponent<UILabel> ().text);

		Click (home.playerInfo, "Name");
		var rename = dialog.updateNameDialog.GetComponent<UpdateNameDialog> ();
		Assert.Equal ("Player", rename.nameInput.value);
		// An empty name disables the update button, and a non-empty one enables it again.
		rename.nameInput.value = "";
		Assert.False (rename.updateName.isEnabled);
		rename.nameInput.value = "Zed";
		Assert.True (rename.updateName.isEnabled);
		UICamera.Click (rename.updateName.gameObject);
		Assert.Equal ("Zed", header.name.text);
		// The new name must appear in the decrypted text of the saved GameData.txt.
		Assert.Contains ("Zed", StringEncryption.Decrypt (System.IO.File.ReadAllText (Application.persistentDataPath + "/GameData.txt")));
		Engine.Run (0.3f);
		Assert.False (dialog.updateNameDialog.activeSelf);

		// Two rewards give two tips, in order: the coin icon, then the heart icon with "x2" for
		// its amount of 2.
		TipsUI.Instance.ShowTips (new RewardModel (RewardType.Coins, 5), new RewardModel (RewardType.Heart, 2));
		Transform[] shown = TipsUI.Instance.transform.Cast<Transform> ().Where (t => t.name == "tips(Clone)").ToArray ();
		Assert.Equal (new[] { "coin", "menu__up_life" }, shown.Select (t => t.FindChild ("Icon").GetComponent<UISprite> ().spriteName));
		Assert.Equal ("x2", shown [1].FindChild ("Value").GetComponent<UILabel> ().text);
		AssertNoErrors ();
	}

	[Fact]
	public void J38_TheHeadersRankFallsAfterALongAbsenceAndRisesForStars ()
	{
		Home ();
		int first = GameDataManger.GetPlayRanking ();
		// The first load gives a rank from 1 to 25000, shows it on the label, and reports no rank
		// change.
		Assert.InRange (first, 1, 25000);
		Assert.Equal (first.ToString (), rank.RankingLabel.text);
		Assert.Equal (RankingType.Null, GameConfig.currentRankingType);

		// Three stars mark the change as Up, lower the rank number by the returned amount, and
		// bring the score to 300.
		int up = home.GetComponent<Ranking> ().CheckUpRankingForStar (3);
		Assert.Equal (RankingType.Up, GameConfig.currentRankingType);
		Assert.Equal (first - up, GameDataManger.GetPlayRanking ());
		Assert.Equal (300, GameDataManger.GetPlayerScore ());
		Assert.Equal ((first - up).ToString (), rank.RankingLabel.text);

		// A rank within 1000-2499 rises by 50 to 74 places; the label, hidden and shown again, follows.
		GameDataManger.SetPlayRanking (2000);
		rank.gameObject.SetActive (false);
		rank.gameObject.SetActive (true);
		up = home.GetComponent<Ranking> ().CheckUpRankingForStar (3);
		Assert.InRange (up, 50, 74);
		Assert.Equal ((2000 - up).ToString (), rank.RankingLabel.text);

		// The next start comes 13 hours after the last.
		GameDataManger.SetNetWorkDateTime (DateTime.Now.AddHours (-13).ToString ());
		int before = GameDataManger.GetPlayRanking ();
		// After the 13-hour gap, the load marks the change as Down and the rank number grows. A
		// second load reports Null.
		LoadHomePage ();
		Assert.Equal (RankingType.Down, GameConfig.currentRankingType);
		Assert.True (GameDataManger.GetPlayRanking () > before);
		Assert.Equal (GameDataManger.GetPlayRanking ().ToString (), rank.RankingLabel.text);
		LoadHomePage ();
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
		// The rate panel starts at zero scale and reaches full scale 0.4 s after the button is
		// clicked.
		Assert.Equal (Vector3.zero, rate.transform.localScale);
		UICamera.Click (btn.gameObject);
		Engine.Run (0.4f);
		Assert.Equal (Vector3.one, rate.transform.localScale);
		// Two Rate clicks open the rate URL twice but pay only once: currency ends at 600 and the
		// counter at 13.
		UICamera.Click (rate.transform.FindChild ("Rate").gameObject);
		UICamera.Click (rate.transform.FindChild ("Rate").gameObject);
		Assert.Equal (new[] { GameConfig.rateURL, GameConfig.rateURL }, Application.OpenedUrls);
		Assert.Equal (600, GameDataManger.GetCurrencyAmount ());
		Assert.Equal (13, GameDataManger.GetRateUICounter ());

		// A player back from level 5 or more is asked at three starts in ten.
		GameConfig.currentLevel = 5;
		// Up to 30 loads are tried until the rate-us dialog appears. Its RateUs pays 200 jewels,
		// clears RateUsStatus and opens a third URL.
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
