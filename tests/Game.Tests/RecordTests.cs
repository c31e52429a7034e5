/*
 * Checks the recording and replay of a race. One test drives a bike forward, stops and saves its
 * recording, then reads the file back through PlayRecData and compares the header, the body
 * samples, the wheel samples and the single jump. Another feeds PlayRecData a plain text file. The
 * last two replay recordings: once as the level's sample run from the HUD, and once as a
 * translucent opponent racing beside the player. The race tests call World's helpers in the order
 * Configs, RacePrefabs, StartRace, Go, and any recording is written before StartRace.
 */
using System.IO;
using System.Linq;
using PlayRecDataModel;
using UnityEngine;
using Xunit;

public class RecordTests : World
{
	/// <summary>
	/// A property getter, so it is read anew on each access and follows whatever bike
	/// SceneManager.moto holds at that moment, such as the replay bike after the video button.
	/// </summary>
	Motorcycle_Controller Bike { get { return SceneManager.moto.GetComponent<Motorcycle_Controller> (); } }

	[Fact]
	public void J22_ARunIsRecordedWithItsActionsAndWrittenCompressed ()
	{
		Configs ();
		RacePrefabs (3);
		// Registered under key "7" with a matching game_id and currMultiGameId; the game_id of 7
		// is expected back in the saved header, and "c7" is the file name that SaveToFile later
		// writes.
		MultiPlayersGame.MultiPlayerModels ["7"] = new MultiPlayerModel { game_id = 7, isCreater = true, creater_file = "c7", status = MultiGameStatus.CREATER_CREATED };
		GameConfig.currMultiGameId = 7;
		StartRace (3, SceneMode.CreatGame);
		Go ();
		Transform body = Bike.body.transform;
		Bike.frontFork.GetComponent<WheelCollider> ().isGrounded = true;
		Bike.rearFork.GetComponent<WheelCollider> ().isGrounded = true;
		// Moves the body 0.1 along z on each of 100 frames, 10 units in all, and presses Jump
		// once, on the 51st frame; the 30 to 45 sample range asserted below is checked against
		// this run.
		for (int i = 0; i < 100; i++) {
			body.localPosition += new Vector3 (0, 0, 0.1f);
			if (i == 50) Press (gui.playInterface, "Jump");
			Frames ();
		}
		// StopRecord takes the score that the header must carry, 12345; SaveToFile returns a byte
		// count that must equal the file's length on disk.
		SceneManager.moto.GetComponent<TransformRec> ().StopRecord (12345);
		int size = SceneManager.moto.GetComponent<TransformRec> ().SaveToFile ("c7");

		string path = Application.persistentDataPath + "/GameRec/c7";
		Assert.Equal (size, new FileInfo (path).Length);
		var run = new PlayRecData (path);
		Assert.Equal (12345, run.HeadInfo.score);
		Assert.Equal (7, run.HeadInfo.game_id);
		Assert.Equal (1, run.HeadInfo.moto_id);
		Assert.InRange (run.MotoBody.Count, 30, 45);
		// Pairs each body sample with the next one, so every step must have a strictly later time
		// and a z that does not fall.
		Assert.True (run.MotoBody.Zip (run.MotoBody.Skip (1), (a, b) => b.localPosition.z >= a.localPosition.z && b.time > a.time).All (x => x));
		Assert.Equal (body.localPosition.z, run.HeadInfo.FinishPosition, 3);
		// The wheels did not move: Compress keeps only their first and last samples.
		Assert.Equal (2, run.RearWheel.Count);
		Assert.Equal (RiderActionType.Jump, run.RiderActions.Single ().action);
		AssertNoErrors ();
	}

	[Fact]
	public void J22_AFileThatIsNotARecordingReadsAsAnEmptyRun ()
	{
		string path = Application.persistentDataPath + "/junk";
		File.WriteAllText (path, "not a recording");
		var run = new PlayRecData (path);
		Assert.Empty (run.MotoBody);
		// The text file yields an empty run and exactly one logged error, and the constructor does
		// not throw.
		Assert.Single (Engine.Errors);
	}

	[Fact]
	public void J23_TheSampleRunReplaysAsTheRunAndEndsWithTheReplayMenu ()
	{
		Configs ();
		RacePrefabs (3);
		SampleRun (3, 3000);
		StartRace (3);
		Go ();
		// The HUD's video button replays the level's sample run.
		Click (gui.playInterface, "Video Button");
		Frames ();
		Assert.Equal (SceneMode.Rollback, SceneManager.gameMode);
		// The +1 means the watch-sample-video mission count must read 1 after this single replay.
		Assert.Equal (2, MissionController.MissionFinishTimes [(int)DailyMissionID.WatchSampleVideo] + 1);
		Assert.Equal ("Moto2(Clone)", SceneManager.moto.name);
		Assert.False (Bike.enabled);
		Go ();
		// Runs on until 1.5 s after the replay began, counting the frame time already spent; the
		// asserts below expect the body at 5 units per second of PlayTime.ts and the front fork 1
		// unit ahead of it, to one decimal place.
		Engine.Run (1.5f - (float)PlayTime.ts.TotalSeconds);
		Assert.Equal (5 * PlayTime.ts.TotalSeconds, Bike.body.transform.localPosition.z, 1);
		Assert.Equal (5 * PlayTime.ts.TotalSeconds + 1, Bike.frontFork.localPosition.z, 1);
		Assert.Contains ("jump", Bike.Rider.GetComponent<Animator> ().Triggers);
		Engine.Run (3);
		Assert.True (gui.replayFinishInterface.activeSelf);
		Click (gui.replayFinishInterface, "btnResume");
		// btnResume leaves replay mode: gameMode compares equal to 0, and after one frame the
		// player's bike is enabled again.
		Assert.Equal (0, SceneManager.gameMode);
		Frames ();
		Assert.True (Bike.enabled);
		AssertNoErrors ();
	}

	[Fact]
	public void J23_AnOpponentRecordingRacesAsAGhostBesideThePlayer ()
	{
		Configs ();
		RacePrefabs (3);
		MultiPlayersGame.MultiPlayerModels ["8"] = new MultiPlayerModel { game_id = 8, creater_file = "c8", challenger_file = "j8", creater_name = "Ann", creater_info = new MultiPlayerInfo (2, 3, 0, 0), status = MultiGameStatus.CHALLENGER_JOINED };
		GameConfig.currMultiGameId = 8;
		WriteRecording (MultiPlayersGame.GetFilePath ("c8"), 3000);
		StartRace (3, SceneMode.MultipleGame);
		TransformPlay ghost = Object.FindObjectOfType<TransformPlay> ();
		Assert.NotSame (SceneManager.moto, ghost.gameObject);
		// The ghost's body material must be a uniform 0.59 grey with 0.59 alpha.
		Assert.Equal (new Color (0.59f, 0.59f, 0.59f, 0.59f), ghost.transform.FindChild ("MotoBody").renderer.material.color);
		Go ();
		Engine.Run (1);
		AssertNoErrors ();
		// After one second the ghost body has moved 5 units per second of PlayTime.ts along z, and
		// the player's bike is still controllable beside it.
		Assert.Equal (5 * PlayTime.ts.TotalSeconds, ghost.transform.FindChild ("MotoBody").localPosition.z, 1);
		Assert.True (Bike.isControllable);
		AssertNoErrors ();
	}
}
