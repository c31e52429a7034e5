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
