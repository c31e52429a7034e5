/*
 * Tests single-player races from setup to their end. Each test first puts the player data in a
 * known state (gold, jewels, power, saved levels, pets), calls Configs and RacePrefabs, and starts
 * the race through StartRace and Go. It then drives the race with HUD presses, Engine.Run,
 * CrossFinishLine or Crash. The checks cover the scene built, control, nitro and flips, stars, pay
 * and level unlocks, retries and paid revivals, the pause clock, in-race purchases, and boss
 * levels raced against a sample run. Many expected numbers come straight from the values set at
 * the start of each test.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RaceTests : World
{
	/// <summary>
	/// The bike is looked up again on each read, so after a reload it returns the new bike.
	/// </summary>
	Motorcycle_Controller Bike { get { return SceneManager.moto.GetComponent<Motorcycle_Controller> (); } }

	[Fact]
	public void J11_SetupBuildsTheRaceAndHandsControlAfterTheCountdown ()
	{
		Configs ();
		// Pet 2 with model values (1, 3) is expected to appear as the prefab instance
		// pet2_3(Clone) under the pet's animator.
		GameDataManger.SetPetStatus (2, new PetModel (1, 3));
		GameConfig.petIndex = 2;
		RacePrefabs (3);
		StartRace (3);

		Assert.Equal ("GamePlay", Application.loadedLevelName);
		Assert.Equal ("Scene1(Clone)", sceneManager.scene.transform.parent.name);
		Assert.NotNull (sceneManager.scene.GetComponent<LevelConfig> ());
		Assert.NotNull (SceneManager.moto.transform.FindChild ("MotoBody/Player1(Clone)"));
		PetController pet = Object.FindObjectOfType<PetController> ();
		Assert.Equal ("pet2_3(Clone)", pet.petAnimator.transform.GetChild (0).name);
		// Before Go, the status is −1 and the bike is not controllable. Go brings NOT_FINISH,
		// control, the started flag and a DisplayBanner call on the Android bridge.
		Assert.Equal (-1, GUIController.GameStatus);
		Assert.False (Bike.isControllable);

		Go ();
		Assert.Equal (GuiStatus.NOT_FINISH, GUIController.GameStatus);
		Assert.True (Bike.isControllable);
		Assert.True (SceneManager.isGameStarted);
		Assert.Contains (AndroidJavaObject.Calls, c => (string)c [0] == "DisplayBanner");
		AssertNoErrors ();
	}

	[Fact]
	public void J11_ABackdropFallsBackToTheHighestLowerScene ()
	{
		// Level 7 has only Scene5 registered as a backdrop, so the race must use Scene5 and still
		// show the bike.
		Configs ();
		RacePrefabs (7);
		Resources.Register ("Scenes/Scene5", new GameObject ("Scene5"));
		StartRace (7, SceneMode.CommonSingle);
		Assert.Equal ("Scene5(Clone)", sceneManager.scene.transform.parent.name);
		Assert.True (SceneManager.moto.activeSelf);
		AssertNoErrors ();
	}
}

public class RideTests : World
{
	Motorcycle_Controller Bike { get { return SceneManager.moto.GetComponent<Motorcycle_Controller> (); } }

	[Fact]
	public void J12_ButtonsDriveTheBikeNitroIsSpentFlipsAreCountedAndACrashFailsTheRace ()
	{
		Race ();
		Transform rear = Bike.rearWheel;
		GameObject hud = gui.playInterface;
		// Holding Acc spins the rear wheel forward. Releasing it must not spin it up further, and
		// Brake must slow it.
		Press (hud, "Acc");
		Frames (5);
		Assert.True (rear.rigidbody.angularVelocity.x > 0);
		// Let go, the throttle stops driving the wheel.
		Press (hud, "Acc", false);
		Frames ();
		Vector3 spin = rear.rigidbody.angularVelocity;
		Frames (5);
		Assert.True (rear.rigidbody.angularVelocity.x <= spin.x);
		Press (hud, "Brake");
		spin = rear.rigidbody.angularVelocity;
		Frames (5);
		Assert.True (rear.rigidbody.angularVelocity.x < spin.x);
		Press (hud, "Brake", false);

		Press (hud, "Left");
		Frames ();
		// Left tilts the body backwards (negative x spin) and fires the rider's BackLeap trigger.
		Assert.True (Bike.body.angularVelocity.x < 0);
		Assert.Contains ("BackLeap", Bike.Rider.GetComponent<Animator> ().Triggers);
		Press (hud, "Left", false);

		// One nitro costs one unit of gas and adds gasIncreaseSpeed. The button stays disabled
		// until gasLiftTime has passed, then the speed returns to the value before.
		int gas = GameDataManger.CurrentPlayerInfo.gas;
		float speed = Bike.GetSpeed ();
		Click (hud, "Gas Button");
		Assert.Equal (gas - 1, GameDataManger.CurrentPlayerInfo.gas);
		Assert.Equal (speed + GameConfig.gasIncreaseSpeed, Bike.GetSpeed ());
		Assert.False (gui.useGasBtn.isEnabled);
		Engine.Run (GameConfig.gasLiftTime + 0.1f);
		Assert.Equal (speed, Bike.GetSpeed ());
		Assert.True (gui.useGasBtn.isEnabled);

		// A back flip in the air: the wheels leave the ground and the body turns over backwards.
		Bike.frontFork.GetComponent<WheelCollider> ().isGrounded = false;
		Bike.rearFork.GetComponent<WheelCollider> ().isGrounded = false;
		Bike.body.angularVelocity = new Vector3 (-3, 0, 0);
		Bike.body.transform.rotation = Quaternion.Euler (180, 0, 0);
		Frames ();
		// The count stays at 1 a frame later, so a single flip is counted once.
		Assert.Equal (1, Motorcycle_Controller.backflipCount);
		Frames ();
		Assert.Equal (1, Motorcycle_Controller.backflipCount);

		// With no retries left, the hit with a relative velocity of (0, −8, 0) kills the rider at
		// once: status DIED, one death recorded, a death effect added, and the save-me panel 1.6 s
		// later.
		GUIController.retryCount = 0;
		Bike.body.gameObject.SendMessage ("OnCollisionEnter", new Collision (new GameObject ("Rock").AddComponent<BoxCollider> (), new Vector3 (0, -8, 0)));
		Assert.Equal (GuiStatus.DIED, GUIController.GameStatus);
		Assert.Equal (1, GameDataManger.GetDeadTimes ());
		Assert.NotNull (Bike.GetComponentInChildren<DeadEffect> ());
		Engine.Run (1.6f);
		Assert.True (gui.savemeInterface.activeSelf);
		AssertNoErrors ();
	}
}

public class FinishTests : World
{
	/// <summary>
	/// Every race here uses a TypicalTime of 60, and conditionIndex picks the level's task (5 by
	/// default).
	/// </summary>
	void Race (int level, int conditionIndex = 5)
	{
		Configs ();
		RacePrefabs (level, new LevelConfig { ConditionIndex = conditionIndex, TypicalTime = 60 });
		StartRace (level);
		Go ();
	}

	[Fact]
	public void J17_TheFinishLineRatesTheRunPaysAndUnlocksTheNextLevel ()
	{
		// Level 2 is saved as done so level 3 can be raced. With 300 exp, the run earns 50 and
		// passes a threshold of 310, leaving 40 at player level 2.
		GameDataManger.SaveLevel (2, new LevelModel (1, 0));
		GameDataManger.CurrentPlayerInfo.exp = 300;
		int gold = GameDataManger.CurrentPlayerInfo.gold;
		Race (3);
		Engine.Run (30);
		CrossFinishLine ();
		Assert.Equal (GuiStatus.FINISHED, GUIController.GameStatus);
		Assert.False (SceneManager.moto.GetComponent<Motorcycle_Controller> ().enableControl);
		Engine.Run (3.6f);

		Assert.True (finished.gameObject.activeSelf);
		Assert.Equal (3, GameDataManger.GetCurrentLevel (3).lvStar);
		// A 30 s run stores a time of 29000 to 31000, and gives 3 stars and 100 gold. Level 4
		// moves to 0 stars, which J17's failure test shows as −1 when it stays locked.
		Assert.InRange (GameDataManger.GetCurrentLevel (3).lvTime, 29000, 31000);
		Assert.Equal (0, GameDataManger.GetCurrentLevel (4).lvStar);
		Assert.Equal (gold + 100, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (2, GameDataManger.CurrentPlayerInfo.level);
		Assert.Equal (300 + 50 - 310, GameDataManger.CurrentPlayerInfo.exp);
		Assert.Equal (GameConfig.MaxPower, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal (1, MissionController.MissionFinishTimes [(int)DailyMissionID.FinishAnyLevel]);
		Assert.Equal (1, MissionController.MissionFinishTimes [(int)DailyMissionID.FinishLevelWithoutCrash]);
		Engine.Run (4);
		Assert.True (finished.stars.All (s => s.gameObject.activeSelf));

		// Next: the map drives the bike on to the unlocked level and opens its dialog.
		Assert.NotNull (Server);
		// The next button needs the home page registered and the newbie flag cleared. It saves
		// level index 4, which the map then uses to open level 4's details.
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		RegisterHomePage (services: false);
		Click (finished, "btnNext");
		Frames (3);
		Assert.Equal ("HomePage", Application.loadedLevelName);
		Assert.Equal (4, GameData.Get<int> (GameKey.LevelIndex.ToString ()));
		// This test began at the race, so the home page's first load shows the title.
		UICamera.Click (startButton);
		Engine.Run (4);
		Assert.True (map.gameObject.activeSelf);
		Assert.True (map.detail.activeSelf);
		Assert.Equal (4, map.detail.GetComponent<LevelDetailUI> ().levelValue);
		AssertNoErrors ();
	}

	[Fact]
	public void J17_ASlowRunGetsFewerStarsAndKeepsTheBestTime ()
	{
		// A saved 3-star best of 20000 ms is kept after a 70 s run that shows only one star.
		GameDataManger.SaveLevel (3, new LevelModel (3, 20000));
		Race (3);
		GUIController.retryCount = 0;
		Engine.Run (70);
		CrossFinishLine ();
		Engine.Run (3.6f);
		Assert.Equal (3, GameDataManger.GetCurrentLevel (3).lvStar);
		Assert.Equal (20000, GameDataManger.GetCurrentLevel (3).lvTime);
		Engine.Run (2);
		Assert.Equal (1, finished.stars.Count (s => s.gameObject.activeSelf));
	}

	[Fact]
	public void J17_AFasterRunIsShownAsTheNewBestTime ()
	{
		// A 10 s run beats the saved 90000 ms, so the time and best-time labels must match.
		GameDataManger.SaveLevel (3, new LevelModel (3, 90000));
		Race (3);
		Engine.Run (10);
		CrossFinishLine ();
		Engine.Run (3.6f);
		Assert.True (GameDataManger.GetCurrentLevel (3).lvTime < 90000);
		Assert.Equal (finished.timeLabel.text, finished.bestTimeLabel.text);
	}

	[Fact]
	public void J17_AnUnmetTaskTurnsTheFinishIntoAFailure ()
	{
		// A conditionIndex of 0 makes the finish line show the failed panel, and level 4 stays
		// locked at −1.
		Race (3, 0);
		CrossFinishLine ();
		Assert.True (failed.gameObject.activeSelf);
		Assert.False (finished.gameObject.activeSelf);
		Assert.Equal (-1, GameDataManger.GetCurrentLevel (4).lvStar);
	}
}

public class FailTests : World
{
	[Fact]
	public void J18_ADeathSpendsARetryThenRevivesForGoldThenJewelsAndTheFailedPanelEndsIt ()
	{
		// With 250 gold and 10 jewels, the first crash uses a retry and reloads the race at a
		// saved death position.
		GameDataManger.CurrentPlayerInfo.gold = 250;
		GameDataManger.CurrentPlayerInfo.jewels = 10;
		Race ();
		int retries = GUIController.retryCount;
		Assert.True (retries > 0);
		Engine.Run (5);
		Crash ();
		Assert.Equal (retries - 1, GUIController.retryCount);
		Frames ();
		Assert.Equal ("GamePlay", Application.loadedLevelName);
		Assert.True (SceneManager.LastDeadPostionZ > 0);

		// With no retries left, the first revival costs 200 gold, leaving 50. The next is priced
		// 50, and 10 jewels are not enough, so the store opens and no jewels are spent.
		GUIController.retryCount = 0;
		Go ();
		Crash ();
		Assert.True (gui.savemeInterface.activeSelf);
		Assert.Equal ("200", gui.savemeInterface.transform.FindChild ("price").GetComponent<UILabel> ().text);
		Assert.Equal ("coin", gui.savemeInterface.transform.FindChild ("Jewel").GetComponent<UISprite> ().spriteName);
		Click (gui.savemeInterface, "btnSaveMe");
		Assert.Equal (50, GameDataManger.CurrentPlayerInfo.gold);
		Frames ();

		Go ();
		Crash ();
		Assert.Equal ("50", gui.savemeInterface.transform.FindChild ("price").GetComponent<UILabel> ().text);
		Click (gui.savemeInterface, "btnSaveMe");
		Assert.True (gui.storeUI.activeSelf);
		Assert.Equal (10, GameDataManger.CurrentPlayerInfo.jewels);

		Click (gui.savemeInterface, "btnNotSaveMe");
		Assert.True (failed.gameObject.activeSelf);
		Assert.True (Failed.failedFlag);
		Assert.Contains (AndroidJavaObject.CallsOf ("TrackEvent"), c => (string)c [1] == "game_failed");
		// With no lives left, a restart costs power.
		GameDataManger.CurrentPlayerInfo.Power = 5;
		Click (failed, "btnReplay");
		Assert.Equal (3, GameDataManger.CurrentPlayerInfo.Power);
		AssertNoErrors ();
	}

	[Fact]
	public void J18_AReplayAfterAFinishCostsPower ()
	{
		Race ();
		CrossFinishLine ();
		Engine.Run (3.6f);
		// With 1 heart, replaying opens the buy-power dialog and takes nothing. With 5 it takes 2
		// and reloads the race with the finish flag cleared.
		GameDataManger.CurrentPlayerInfo.Power = 1;
		Click (finished, "btnReplay");
		Assert.True (gui.buyPowerInterface.activeSelf);
		Assert.Equal (1, GameDataManger.CurrentPlayerInfo.Power);
		GameDataManger.CurrentPlayerInfo.Power = 5;
		Click (finished, "btnReplay");
		Assert.Equal (3, GameDataManger.CurrentPlayerInfo.Power);
		Frames ();
		Assert.False (Finished.finishFlag);
		Assert.Equal ("GamePlay", Application.loadedLevelName);
	}

	[Fact]
	public void J20_ARestartedRaceLeavesNoPurchaseOrVideoHandlerOnTheOldScene ()
	{
		GameDataManger.CurrentPlayerInfo.Power = 10;
		Race ();
		Engine.Run (5);
		GUIController.retryCount = 0;
		Crash ();
		Frames ();
		Click (gui.savemeInterface, "btnNotSaveMe");
		Click (failed, "SelRider");
		Frames ();
		Click (failed, "btnReplay");
		Frames ();
		Assert.Equal ("GamePlay", Application.loadedLevelName);
		// After the restart, every handler left in these two static events must still have a live
		// target. The cast to UnityEngine.Object makes a destroyed scene object compare equal to
		// null.
		var buy = (System.Delegate)typeof(BuyEventOccur).GetField ("BuyInPlayGameSceneEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue (null);
		var video = (System.Delegate)typeof(AdColony.Ads).GetField ("OnAdAvailabilityChange", BindingFlags.NonPublic | BindingFlags.Static).GetValue (null);
		Assert.All (buy.GetInvocationList ().Concat (video.GetInvocationList ()), h => Assert.True ((Object)h.Target != null, h.Method.DeclaringType + " is gone"));
	}

	[Fact]
	public void J19_ThePauseButtonStopsTheClockAndResumeStartsIt ()
	{
		// The first race, with the newbie flag still set, has no pause button. The race is started
		// again after the flag is cleared.
		Race ();
		// The pause button waits for the end of the tutorial.
		Assert.False (playUI.btnPause.activeSelf);
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		Race ();
		double start = PlayTime.ts.TotalSeconds;
		Engine.Run (2);
		// PlayTime advances 2 s within 0.1 s, stays fixed over 3 s while paused, and advances
		// about 1 s after resuming.
		Assert.InRange (PlayTime.ts.TotalSeconds - start, 1.9, 2.1);
		Click (gui.playInterface, "Pause Button");
		Frames ();
		Assert.Equal (0, Time.timeScale);
		Assert.True (AudioListener.pause);
		Assert.True (GUIController.Instance.GetComponent<PlayTime> ().pauseInterface.activeSelf);
		double paused = PlayTime.ts.TotalSeconds;
		Engine.Run (3);
		Assert.Equal (paused, PlayTime.ts.TotalSeconds);
		Click (GUIController.Instance.GetComponent<PlayTime> ().pauseInterface, "btnResume");
		Assert.Equal (1, Time.timeScale);
		Assert.False (AudioListener.pause);
		Engine.Run (1);
		Assert.InRange (PlayTime.ts.TotalSeconds, paused + 0.9, paused + 1.1);
	}

	[Fact]
	public void J20_NitroAndHeartsAreBoughtWithJewelsOrTheStoreOpens ()
	{
		// With no gas, the nitro button pauses the race in the buy dialog. Buying takes 100 of the
		// 150 jewels and gives 10 gas.
		GameDataManger.CurrentPlayerInfo.gas = 0;
		GameDataManger.CurrentPlayerInfo.jewels = 150;
		GameDataManger.CurrentPlayerInfo.Power = 10;
		Race ();
		Click (gui.playInterface, "Gas Button");
		Frames ();
		Assert.True (gui.buyGasInterface.activeSelf);
		Assert.Equal (0, Time.timeScale);
		Click (gui.buyGasInterface, "btnBuy");
		Assert.Equal (50, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal (10, GameDataManger.CurrentPlayerInfo.gas);
		Assert.Equal ("x10", gui.GasCount.text);
		Assert.Equal (1, Time.timeScale);

		// Replaying the finished level wants two hearts: the buy-power dialog sells the missing ones.
		CrossFinishLine ();
		Engine.Run (3.6f);
		// With 1 heart and 30 jewels, buying opens the store. With 58 jewels, the buy spends them
		// all and leaves Power at 30.
		GameDataManger.CurrentPlayerInfo.Power = 1;
		GameDataManger.CurrentPlayerInfo.jewels = 30;
		Click (finished, "btnReplay");
		Frames ();
		Assert.True (gui.buyPowerInterface.activeSelf);
		Click (gui.buyPowerInterface, "btnBuy");
		Assert.True (gui.storeUI.activeSelf);
		Assert.Equal (1, GameDataManger.CurrentPlayerInfo.Power);
		GameDataManger.CurrentPlayerInfo.jewels = 58;
		Click (gui.buyPowerInterface, "btnBuy");
		Assert.Equal (30, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.jewels);
		AssertNoErrors ();
	}
}

public class BossTests : World
{
	[Fact]
	public void J21_EveryTenthLevelRacesTheSampleRunWithTheBossDialogBeforeAndAfter ()
	{
		// Level 10 gets a sample run scoring 30000. Starting the race opens the boss dialog,
		// counts the boss mission, and loads the sample run as a Moto2 ghost.
		Configs ();
		RacePrefabs (10, new LevelConfig { ConditionIndex = 5, TypicalTime = 60 });
		SampleRun (10, 30000);
		StartRace (10);
		BossDialogUI boss = gui.bossDialogInterface.GetComponent<BossDialogUI> ();
		Assert.True (boss.gameObject.activeSelf);
		Assert.Equal ("BossStart", boss.dialog.text);
		Assert.Equal (1, MissionController.MissionFinishTimes [(int)DailyMissionID.JoinBossBattle]);
		Assert.Equal (30000, GUIController.recDataScore);
		TransformPlay ghost = Object.FindObjectOfType<TransformPlay> ();
		Assert.Equal ("Moto2(Clone)", ghost.name);

		// The start button alone must not start the race. Only the boss dialog's next button and a
		// 4.6 s countdown do, and the ghost then moves forward.
		Click (suggest, "btnStart");
		Engine.Run (1);
		Assert.False (SceneManager.isGameStarted);
		Click (boss, "btnNext");
		Engine.Run (4.6f);
		Assert.True (SceneManager.isGameStarted);
		Engine.Run (1);
		Assert.True (ghost.transform.FindChild ("MotoBody").localPosition.z > 0);

		CrossFinishLine ();
		Engine.Run (3.6f);
		// After the finish, the boss dialog comes back with status 1 and the finishing text.
		Assert.True (boss.gameObject.activeSelf);
		Assert.Equal (1, boss.status);
		Assert.Equal ("BossFinish", boss.dialog.text);
		AssertNoErrors ();
	}

	[Fact]
	public void J21_ABossLevelWithoutItsSampleRunIsRacedAlone ()
	{
		// Level 20 without a sample run has no ghost and no L20 file.
		Configs ();
		RacePrefabs (20, new LevelConfig { ConditionIndex = 5, TypicalTime = 60 });
		StartRace (20);
		Assert.Null (Object.FindObjectOfType<TransformPlay> ());
		Assert.False (File.Exists (MultiPlayersGame.GetFilePath ("L20")));
		AssertNoErrors ();
	}

	[Fact]
	public void J21_ABossRaceLostToTheSampleRunShowsTheFailedPanel ()
	{
		// The sample run scores only 3000, so a finish after about 9.6 s loses to it. The failed
		// panel appears with its task icon hidden.
		Configs ();
		RacePrefabs (10, new LevelConfig { ConditionIndex = 4, TypicalTime = 60 });
		SampleRun (10, 3000);
		StartRace (10);
		Assert.True (playUI.gameObject.activeSelf);
		Click (suggest, "btnStart");
		Click (gui.bossDialogInterface, "btnNext");
		Engine.Run (4.6f + 5);
		CrossFinishLine ();
		Assert.True (failed.gameObject.activeSelf);
		Assert.False (failed.TaskIcon.transform.parent.gameObject.activeSelf);
		Assert.False (finished.gameObject.activeSelf);
	}
}
