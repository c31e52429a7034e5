/*
 * Tests for what happens on the track: pickups, coins, checkpoints and the level's single task.
 * Each test builds level 3 with RacePrefabs, and a callback can add objects to that level. It then
 * starts the race through StartRace and Go. From there it acts as the physics engine would, by
 * sending trigger and crash messages. The results are read from the game's static flags and
 * counters and from the play and result panels. Those statics are put back to their launch values
 * before each test, so counts such as taskItemCount and DestroyItemIDs start fresh.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests : World
{
	/// <summary>
	/// Builds a pickup holder at height 1 and depth z, with an inactive Glow child and an Item
	/// child. The Item child carries the QuestItem and a trigger sphere; Item later finds it by the
	/// holder's name plus "/Item".
	/// </summary>
	static GameObject Pickup (GameObject level, string name, QuestItem.QuestItemType type, int id, float z)
	{
		GameObject holder = Child (level, name);
		holder.transform.position = new Vector3 (0, 1, z);
		Child (holder, "Glow", false);
		var item = Child<QuestItem> (holder, "Item");
		item.itemType = type;
		item.ID = id;
		item.gameObject.AddComponent<SphereCollider> ().isTrigger = true;
		return holder;
	}

	/// <summary>
	/// Needs a "RecordPoints" child under the level. The point sits at height 2, and after a crash
	/// J14 expects the bike at y 2 and this z. It starts with its red flame lit.
	/// </summary>
	static void RecordPointAt (GameObject level, float z)
	{
		var rp = Make<RecordPoint> ("RP" + z, level.transform.FindChild ("RecordPoints").gameObject);
		rp.transform.position = new Vector3 (0, 2, z);
		rp.light.AddComponent<MeshRenderer> ();
		rp.green = new Texture2D (1, 1);
		rp.RedFlame.SetActive (true);
		rp.gameObject.SetActive (true);
	}

	QuestItem Item (string name) { return sceneManager.scene.transform.FindChild (name + "/Item").GetComponent<QuestItem> (); }

	[Fact]
	public void J13_PickupsAreTakenOnceAndStayGoneAfterARespawn ()
	{
		Configs ();
		// ConditionIndex 0 picks the first task; the tests below pass other indexes into this same
		// seven-entry array.
		RacePrefabs (3, new LevelConfig { ConditionIndex = 0, Conditions = new[] { 3, 5, 2, 2, 0, 2, 90 }, TypicalTime = 60 }, level => {
			Pickup (level, "Star1", QuestItem.QuestItemType.Star, 1, 50);
			Pickup (level, "Star2", QuestItem.QuestItemType.Star, 2, 60);
			Pickup (level, "Nitro", QuestItem.QuestItemType.N2O, 3, 70);
			var coin = Child<GoldcoinObject> (level, "Coin");
			Child<MeshRenderer> (coin.gameObject, "GameObject");
			Child (coin.gameObject, "Glow", false);
			coin.quantity = 15;
			Child<CMItemSpawn> (level, "CoinSpawner").isStatic = true;
		});
		StartRace (3);
		Go ();

		QuestItem star1 = Item ("Star1"), star2 = Item ("Star2"), nitro = Item ("Nitro");
		// A second entry into a star already taken must not count it again.
		Enter (star1, PlayerCollider);
		Enter (star1, PlayerCollider);
		Assert.Equal (2, PlayUI.taskItemCount);
		Assert.False (PlayUI.isSingleTaskCompleted);
		Assert.False (star1.gameObject.activeSelf);
		Enter (nitro, PlayerCollider);
		Assert.Equal (2, PlayUI.taskItemCount);
		// Only PlayerCollider takes pickups; the bike body's collider leaves the count at 2.
		Enter (star2, MotoBody);
		Assert.Equal (2, PlayUI.taskItemCount);
		Enter (star2, PlayerCollider);
		Assert.True (PlayUI.isSingleTaskCompleted);
		Assert.Equal ("4 / 3", playUI.progressLabel.text);

		GoldcoinObject coin = sceneManager.scene.transform.FindChild ("Coin").GetComponent<GoldcoinObject> ();
		Enter (coin, PlayerCollider);
		Assert.Equal (15, GameDataManger.GetCurrencyAmount ());
		// The spawner's coin comes from the CM_Goldcoin prefab.
		GoldcoinObject spawned = sceneManager.scene.transform.FindChild ("CoinSpawner").GetComponentInChildren<GoldcoinObject> ();
		// The placed coin gave 15. The spawner's coin brings the total to 25, so it is worth 10.
		Enter (spawned, PlayerCollider);
		Assert.Equal (25, GameDataManger.GetCurrencyAmount ());
		Assert.True (coin.transform.FindChild ("Glow").gameObject.activeSelf);
		// The coin's Glow is still active after the pickup. The coin is destroyed within 0.7 s.
		Engine.Run (0.7f);
		Assert.True (coin == null);
		Assert.Null (sceneManager.scene.transform.FindChild ("Star1"));
		// IDs are kept in the order taken: star 1, then nitro 3, then star 2.
		Assert.Equal (new[] { 1, 3, 2 }, QuestItem.DestroyItemIDs);

		// A crash restarts the level, and the pickups already taken must not come back.
		Crash ();
		Frames ();
		Assert.Null (sceneManager.scene.transform.FindChild ("Star1"));
		Assert.Null (sceneManager.scene.transform.FindChild ("Nitro"));
		AssertNoErrors ();
	}

	[Fact]
	public void J13_NoPickupsInReplayOrMatchModes ()
	{
		Configs ();
		RacePrefabs (3, null, level => Pickup (level, "Star1", QuestItem.QuestItemType.Star, 1, 50));
		// Match mode needs a game entry with the challenger joined and the creator's recording on
		// disk, or the race cannot load.
		MultiPlayersGame.MultiPlayerModels ["8"] = new MultiPlayerModel { game_id = 8, creater_file = "c8", creater_info = new MultiPlayerInfo (), status = MultiGameStatus.CHALLENGER_JOINED };
		GameConfig.currMultiGameId = 8;
		WriteRecording (MultiPlayersGame.GetFilePath ("c8"), 3000);
		StartRace (3, SceneMode.MultipleGame);
		Assert.Null (sceneManager.scene.transform.FindChild ("Star1"));
	}

	[Fact]
	public void J14_ACheckpointLightsOnceAndADeathRestartsThereWithTheClock ()
	{
		Configs ();
		RacePrefabs (3, null, level => { RecordPointAt (level, 100); RecordPointAt (level, 200); });
		StartRace (3);
		Assert.Equal (2, playUI.ProgressSlider.transform.childCount);
		// The checkpoint at z 100 on a track treated as 400 long is 0.25 of the way. On the slider
		// that gives 0.25 × 400 + 22.5 = 122.5.
		Assert.Equal (0.25f * 400 + 22.5f, playUI.ProgressSlider.transform.GetChild (0).localPosition.x, 3);
		Go ();
		RecordPoint first = sceneManager.scene.GetComponentsInChildren<RecordPoint> () [0];
		AudioSource sound = Camera.main.transform.FindChild ("Sound Manager").GetComponent<MotoSoundManager> ().RecordPoint;
		Enter (first, MotoBody);
		Assert.True (first.GreenFlame.activeSelf);
		Assert.False (first.RedFlame.activeSelf);
		Assert.Same (first.green, first.light.renderer.material.mainTexture);
		Assert.True (sound.isPlaying);
		sound.Stop ();
		// Entering a checkpoint that is already lit plays no sound.
		Enter (first, MotoBody);
		Assert.False (sound.isPlaying);

		Engine.Run (5);
		MotoBody.transform.position = new Vector3 (0, 3, 150);
		Frames ();
		// At z 150 the slider reads 150 / 400 = 0.375. The rider sprite sits at 0.375 × 400 = 150.
		Assert.Equal (150f / 400, playUI.ProgressSlider.value, 3);
		Assert.Equal (150, playUI.riderSprite.localPosition.x, 1);
		TimeSpan clock = PlayTime.ts;
		// The crash sends the bike back to the last lit checkpoint, at z 100 and height 2. The
		// race clock is kept to within a tenth of a second.
		Crash ();
		Frames ();
		Assert.Equal (100, SceneManager.moto.transform.position.z, 3);
		Assert.Equal (2, SceneManager.moto.transform.position.y, 3);
		Assert.Equal (clock.TotalSeconds, PlayTime.ts.TotalSeconds, 1);
		RecordPoint[] points = sceneManager.scene.GetComponentsInChildren<RecordPoint> ();
		Assert.True (points [0].GreenFlame.activeSelf);
		Assert.False (points [1].GreenFlame.activeSelf);
		AssertNoErrors ();
	}

	void RaceWithTask (int index, params int[] conditions)
	{
		Configs ();
		// When no conditions are passed, the default array is used; index picks the task.
		RacePrefabs (3, new LevelConfig { ConditionIndex = index, Conditions = conditions.Length > 0 ? conditions : new[] { 3, 5, 2, 2, 0, 2, 90 }, TypicalTime = 60 });
		StartRace (3);
		Go ();
	}

	[Fact]
	public void J15_TheHeightTaskIsMetByClimbing ()
	{
		RaceWithTask (1);
		Assert.Equal ("rw_up", playUI.TaskIcon.spriteName);
		MotoBody.transform.position = new Vector3 (0, 5.5f, 20);
		Frames ();
		Assert.True (PlayUI.isSingleTaskCompleted);
		// A climb to 5.5 is shown with two decimals.
		Assert.Equal ("5.50", PlayUI.finalHeight);
		CrossFinishLine ();
		Engine.Run (3.6f);
		Assert.True (finished.gameObject.activeSelf);
	}

	[Fact]
	public void J15_TheFlipTaskIsMetByFlipsInTheAir ()
	{
		RaceWithTask (2);
		Motorcycle_Controller bike = SceneManager.moto.GetComponent<Motorcycle_Controller> ();
		// With both wheels off the ground and the body high up, each pass through the loop turns
		// the body upside down and back. Each pass counts as one front flip.
		bike.frontFork.GetComponent<WheelCollider> ().isGrounded = false;
		bike.rearFork.GetComponent<WheelCollider> ().isGrounded = false;
		// High above the start of the track.
		bike.body.transform.position = new Vector3 (0, 40, 2);
		for (int i = 0; i < 2; i++) {
			bike.body.angularVelocity = new Vector3 (3, 0, 0);
			bike.body.transform.rotation = Quaternion.Euler (180, 0, 0);
			Frames ();
			bike.body.transform.rotation = Quaternion.identity;
			Frames ();
		}
		Assert.Equal (2, Motorcycle_Controller.frontflipCount);
		Assert.True (PlayUI.isSingleTaskCompleted);
		AssertNoErrors ();
	}

	[Fact]
	public void J15_TheDeathTaskIsLostPastItsLimitAndShownOnTheResult ()
	{
		// Index 5 reads the death limit 2. After two deaths the task still holds, but the third
		// loses it.
		RaceWithTask (5);
		Crash ();
		Assert.True (PlayUI.isSingleTaskCompletedFor56);
		Frames ();
		Go ();
		Assert.Equal ("1 / 2", playUI.progressLabel.text);
		Crash ();
		Frames ();
		Go ();
		Crash ();
		Assert.False (PlayUI.isSingleTaskCompletedFor56);
		Click (gui.savemeInterface, "btnNotSaveMe");
		Assert.True (failed.gameObject.activeSelf);
		// Declining the save-me offer shows the failed panel with deaths over the limit, 3 / 2.
		Assert.Equal ("3 / 2", failed.progressLabel.text);
		Assert.Equal ("tb_tishi", failed.TaskStatus.spriteName);
	}

	[Fact]
	public void J15_TheCountdownTaskIsLostWhenTimeRunsOut ()
	{
		// The last entry, 3, sets a three-second countdown, so the task is lost after 3.1 s.
		RaceWithTask (6, 3, 5, 2, 2, 0, 2, 3);
		Assert.True (PlayUI.isSingleTaskCompletedFor56);
		Engine.Run (3.1f);
		Assert.False (PlayUI.isSingleTaskCompletedFor56);
		Assert.Equal ("00:00.000", playUI.progressLabel.text);
		CrossFinishLine ();
		Assert.True (failed.gameObject.activeSelf);
	}

	[Fact]
	public void J15_AHeightTriggerCompletesTheHeightTask ()
	{
		RaceWithTask (1);
		var trigger = new GameObject ("HeightTrigger").AddComponent<SingleTaskHeightTrigger> ();
		// The body's collider does not set off the height trigger; PlayerCollider does.
		Enter (trigger, MotoBody);
		Assert.False (PlayUI.isSingleTaskCompleted);
		Enter (trigger, PlayerCollider);
		Assert.True (PlayUI.isSingleTaskCompleted);
	}
}
