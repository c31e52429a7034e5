using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : World
{
	Motorcycle_Controller Bike { get { return SceneManager.moto.GetComponent<Motorcycle_Controller> (); } }

	[Fact]
	public void J11_SetupBuildsTheRaceAndHandsControlAfterTheCountdown ()
	{
		Configs ();
		GameDataManger.SetPetStatus (2, new PetModel (1, 3));
		GameConfig.petIndex = 2;
		RacePrefabs (3);
		StartRace (3);

		Assert.Equal ("GamePlay", Application.loadedLevelName);
		Assert.Equal ("Scene1(Clone)", sceneManager.scene.transform.parent.name);
		Assert.NotNull (sceneManager.scene.GetComponent<LevelConfig> ());
		Assert.Equal ("Player1(Clone)", SceneManager.moto.transform.FindChild ("MotoBody").GetChild (1).name);
		PetController pet = Object.FindObjectOfType<PetController> ();
		Assert.Equal ("pet2_3(Clone)", pet.petAnimator.transform.GetChild (0).name);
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

	void Race ()
	{
		Configs ();
		RacePrefabs (3);
		StartRace (3);
		Go ();
	}

	[Fact]
	public void J12_ButtonsDriveTheBikeNitroIsSpentFlipsAreCountedAndACrashFailsTheRace ()
	{
		Race ();
		Transform rear = Bike.rearWheel;
		gui.AccBtnOnPress ();
		Frames (5);
		Assert.True (rear.rigidbody.angularVelocity.x > 0);
		gui.AccBtnOnRelease ();
		gui.BreakBtnOnPress ();
		Vector3 spin = rear.rigidbody.angularVelocity;
		Frames (5);
		Assert.True (rear.rigidbody.angularVelocity.x < spin.x);
		gui.BreakBtnOnRelease ();

		gui.LeftBtnOnPress ();
		Frames ();
		Assert.True (Bike.body.angularVelocity.x < 0);
		Assert.Contains ("BackLeap", Bike.Rider.GetComponent<Animator> ().Triggers);
		gui.LeftBtnOnRelease ();

		int gas = GameDataManger.CurrentPlayerInfo.gas;
		float speed = Bike.GetSpeed ();
		gui.UseGas ();
		Assert.Equal (gas - 1, GameDataManger.CurrentPlayerInfo.gas);
		Assert.Equal (speed + GameConfig.gasIncreaseSpeed, Bike.GetSpeed ());
		Assert.False (gui.useGasBtn.isEnabled);
		Engine.Run (GameConfig.gasLiftTime + 0.1f);
		Assert.Equal (speed, Bike.GetSpeed ());

		// A back flip in the air: the wheels leave the ground and the body turns over backwards.
		Bike.frontFork.GetComponent<WheelCollider> ().isGrounded = false;
		Bike.rearFork.GetComponent<WheelCollider> ().isGrounded = false;
		Bike.body.angularVelocity = new Vector3 (-3, 0, 0);
		Bike.body.transform.rotation = Quaternion.Euler (180, 0, 0);
		Frames ();
		Assert.Equal (1, Motorcycle_Controller.backflipCount);
		Frames ();
		Assert.Equal (1, Motorcycle_Controller.backflipCount);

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
		AssertNoErrors ();
	}

	[Fact]
	public void J17_ASlowRunGetsFewerStarsAndKeepsTheBestTime ()
	{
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
	public void J17_AnUnmetTaskTurnsTheFinishIntoAFailure ()
	{
		Race (3, 0);
		CrossFinishLine ();
		Assert.True (failed.gameObject.activeSelf);
		Assert.False (finished.gameObject.activeSelf);
		Assert.Equal (-1, GameDataManger.GetCurrentLevel (4).lvStar);
	}
}
