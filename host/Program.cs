// The start: does what Unity does at launch and no more. It sets the settings, starts the server
// stand-in, registers the HomePage scene's builder (in code, only the objects that TitleUI is
// wired to), loads HomePage, runs frames, presses Start and prints what the game did.
// Settings: UNITY_PERSISTENT_DATA_PATH (the save folder; a new temp folder when unset),
// STANDIN_SERVER (an already running server stand-in; one is started here when unset).
using System;
using System.IO;
using System.Linq;
using ServerStandIn;
using UnityEngine;

public static class Program
{
	static TitleUI title;
	static GameObject startButton;

	public static void Main ()
	{
		GameServer server = null;
		if (string.IsNullOrEmpty (Environment.GetEnvironmentVariable ("STANDIN_SERVER"))) {
			server = GameServer.Start ();
			Environment.SetEnvironmentVariable ("STANDIN_SERVER", server.Url);
		}
		Engine.Reset ();
		Engine.Echo = true;
		string saveFile = Path.Combine (Application.persistentDataPath, "GameData.txt");
		Console.WriteLine ("Save folder: " + Application.persistentDataPath);
		Console.WriteLine ("Server stand-in: " + Environment.GetEnvironmentVariable ("STANDIN_SERVER"));
		byte[] before = File.Exists (saveFile) ? File.ReadAllBytes (saveFile) : null;
		Console.WriteLine (before == null ? "No save file: this is a first run." : "Save file found.");

		Engine.RegisterScene ("HomePage", BuildHomePage);
		Application.LoadLevel ("HomePage");
		Engine.Step ();
		byte[] after = File.Exists (saveFile) ? File.ReadAllBytes (saveFile) : null;
		bool seeded = after != null && (before == null || !before.SequenceEqual (after));
		Console.WriteLine (seeded
			? "First run seeded: rider 1 and moto 1 owned, GameInit saved."
			: "Saved data found: nothing seeded.");
		Console.WriteLine ("Owned: rider 1 = " + GameData.HasKey (GameKey.RiderStatus.ToString () + 1)
			+ ", moto 1 = " + GameData.HasKey (GameKey.MotorStatus.ToString () + 1)
			+ ", GameInit = " + GameData.GetBool (GameKey.GameInit.ToString (), false));

		Engine.Run (4f);
		Console.WriteLine ("Intro shown: " + (title.logo.activeSelf && title.pet4.activeSelf) + ". Pressing Start.");
		UICamera.Click (startButton);
		Engine.Step ();
		Console.WriteLine ("Home page shown: " + title.homepage.activeSelf + ", 3D model shown: " + title.model3d.activeSelf
			+ ", title hidden: " + !title.gameObject.activeSelf);
		Console.WriteLine ("Server time: " + (MultiPlayersGame.TimeNow == DateTime.MinValue ? "unknown (offline)" : MultiPlayersGame.TimeNow.ToString ("u")));
		if (server != null) server.Dispose ();
	}

	/// <summary>The HomePage scene as far as TitleUI is wired: its intro pieces, the home page, the
	/// 3D model and the Start button.</summary>
	static void BuildHomePage ()
	{
		var root = new GameObject ("TitleUI");
		root.SetActive (false);
		title = root.AddComponent<TitleUI> ();
		title.player1 = Blank ("player1", root);
		title.player2 = Blank ("player2", root);
		title.player3 = Blank ("player3", root);
		title.player4 = Blank ("player4", root);
		title.pet1 = Blank ("pet1", root);
		title.pet2 = Blank ("pet2", root);
		title.pet3 = Blank ("pet3", root);
		title.pet4 = Blank ("pet4", root);
		title.logo = Blank ("logo", root);
		title.homepage = Blank ("HomePage", null);
		title.model3d = Blank ("Model3D", null);
		startButton = new GameObject ("Start");
		startButton.transform.parent = root.transform;
		EventDelegate.Set (startButton.AddComponent<UIButton> ().onClick, title.StartGame);
		root.SetActive (true);
	}

	static GameObject Blank (string name, GameObject parent)
	{
		var go = new GameObject (name);
		go.SetActive (false);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}
}
