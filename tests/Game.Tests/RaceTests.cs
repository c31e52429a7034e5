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
