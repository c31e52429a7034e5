using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// What the player and the physics engine do in the host's scenes: load the home page, answer a
/// dialog, start, ride, crash and finish a race, and the recordings that a race reads.
/// </summary>
public class World : GameTest
{
	/// <summary>A touch on the panel's button at the path below it, where the panel shows it.</summary>
	protected static void Click (GameObject panel, string path)
	{
		Transform button = panel.transform.FindChild (path);
		Assert.True (button != null && button.gameObject.activeInHierarchy, path + " is not shown in " + panel.name);
		UICamera.Click (button.gameObject);
	}
	protected static void Click (Component panel, string path) { Click (panel.gameObject, path); }

	/// <summary>A touch held down on the panel's button, or let go.</summary>
	protected static void Press (GameObject panel, string path, bool pressed = true)
	{
		Transform button = panel.transform.FindChild (path);
		Assert.True (button != null && button.gameObject.activeInHierarchy, path + " is not shown in " + panel.name);
		button.SendMessage ("OnPress", pressed);
	}

	/// <summary>The Yes button of an open home-page dialog.</summary>
	protected void Yes (GameObject openDialog)
	{
		Click (openDialog, "Yes");
		Engine.Run (0.3f);
	}

	/// <summary>Starts the game at the home page: what the test has set is the save file that the
	/// title loads; a first start shows the intro, and Start is pressed unless the test stays there.</summary>
	protected void LoadHomePage (bool start = true)
	{
		GameData.Save ();
		Application.LoadLevel ("HomePage");
		Frames ();
		if (!start) return;
		if (title.gameObject.activeSelf) UICamera.Click (startButton);
		Frames (2);
	}

	/// <summary>Runs frames until the condition holds, for work that another thread does; false
	/// after five seconds.</summary>
	protected static bool Wait (Func<bool> condition)
	{
		for (int i = 0; i < 500 && !condition (); i++) {
			Thread.Sleep (10);
			Engine.Step ();
		}
		return condition ();
	}

	/// <summary>Waits until the promo threads (RecommendModel) of the home pages loaded so far have
	/// fetched the promo list from the server stand-in, with nothing to download their last step, and
	/// the update check (UpdateUI) has fetched the update file the given number of times.</summary>
	protected void PromoListFetched (int loads = 1, int updateChecks = 0)
	{
		Assert.True (Wait (() => Server.Requests.ToArray ().Count (r => r == "www.publisher.example/recommend/more_android.json") >= loads
			&& Server.Requests.ToArray ().Count (r => r.StartsWith ("updates.example")) >= updateChecks));
		Thread.Sleep (50);
	}

	/// <summary>Closes the pre-race suggestion with Start, as the player does, and runs the countdown.</summary>
	protected void Go ()
	{
		if (suggest.gameObject.activeSelf) Click (suggest, "btnStart");
		Engine.Run (4.6f);
	}

	/// <summary>A recording as TransformRec writes it: the body moves 5 units a second along z from
	/// z = 10, the wheels with it, and the rider jumps at one second.</summary>
	protected static void WriteRecording (string path, int score, int moto = 2, int rider = 3, float seconds = 4)
	{
		var rec = new PlayRecDataModel.PlayRecData ();
		rec.HeadInfo.version = 2;
		rec.HeadInfo.moto_id = (short)moto;
		rec.HeadInfo.rider_id = (short)rider;
		rec.HeadInfo.score = score;
		for (float t = 0; t <= seconds + 1e-3f; t += 0.5f) {
			var pose = new PlayRecDataModel.Vector3S (new Vector3 (0, 0, 5 * t));
			var turn = new PlayRecDataModel.QuaternionS (Quaternion.Euler (-10 * t, 0, 0));
			rec.MotoBody.Add (new PlayRecDataModel.TransformInfo (t, pose, turn));
			rec.FrontWheel.Add (new PlayRecDataModel.TransformInfo (t, new PlayRecDataModel.Vector3S (new Vector3 (0, 0, 5 * t + 1)), turn));
			rec.RearWheel.Add (new PlayRecDataModel.TransformInfo (t, new PlayRecDataModel.Vector3S (new Vector3 (0, 0, 5 * t - 1)), turn));
		}
		rec.RecordAction (1, RiderActionType.Jump);
		System.IO.Directory.CreateDirectory (System.IO.Path.GetDirectoryName (path));
		System.IO.File.WriteAllBytes (path, HybridCompress.Compress (rec.ToArray ()));
	}

	/// <summary>The level's sample run, as the game ships it in streaming assets.</summary>
	protected static void SampleRun (int level, int score)
	{
		WriteRecording (Application.streamingAssetsPath + "/SampleRecord/L" + level, score);
	}

	/// <summary>The bike's body hits a rock hard; the crash plays for 1.5 s, then the race fails.</summary>
	protected void Crash ()
	{
		var rock = new GameObject ("Rock").AddComponent<BoxCollider> ();
		SceneManager.moto.transform.FindChild ("MotoBody").SendMessage ("OnCollisionEnter", new Collision (rock, new Vector3 (0, -8, 0)));
		Engine.Run (1.6f);
	}

	protected Collider MotoBody { get { return SceneManager.moto.transform.FindChild ("MotoBody").collider; } }
	protected Collider PlayerCollider { get { return SceneManager.moto.transform.FindChild ("MotoBody/PlayerCollider").collider; } }

	/// <summary>What the physics engine reports when the collider enters the trigger.</summary>
	protected static void Enter (Component trigger, Collider col)
	{
		Collider own = trigger.GetComponent<Collider> ();
		if (own == null || own.enabled) trigger.SendMessage ("OnTriggerEnter", col);
	}
	protected static void Stay (Component trigger, Collider col) { trigger.SendMessage ("OnTriggerStay", col); }
	protected static void Exit (Component trigger, Collider col) { trigger.SendMessage ("OnTriggerExit", col); }

	/// <summary>The bike's body crosses the level's finish line.</summary>
	protected void CrossFinishLine ()
	{
		Destination line = sceneManager.scene.GetComponentInChildren<Destination> ();
		line.SendMessage ("OnTriggerEnter", SceneManager.moto.transform.FindChild ("MotoBody").collider);
	}

	/// <summary>A race on level 3 past its countdown.</summary>
	protected void Race ()
	{
		Configs ();
		RacePrefabs (3);
		StartRace (3);
		Go ();
	}

	/// <summary>Starts a race the way the level dialog does: mode, level, Loading, then GamePlay.</summary>
	protected void StartRace (int level, int mode = 0)
	{
		RegisterGamePlay ();
		GameConfig.currentLevel = level;
		SceneManager.gameMode = mode;
		LoadingSceneManager.LoadGamePlay (0);
		Frames (3);
	}
}
