// The start: does what Unity does at launch and no more. It sets the settings, starts the server
// stand-in, registers every scene (host/Scenes.cs), loads HomePage, runs the intro, presses Start,
// lets the home page run and prints what it did.
// Settings: UNITY_PERSISTENT_DATA_PATH (the save folder; a new temp folder when unset),
// STANDIN_SERVER (an already running server stand-in; one is started here when unset).
using System;
using System.Linq;
using ServerStandIn;
using UnityEngine;

public static class Program
{
	public static void Main ()
	{
		GameServer server = null;
		if (string.IsNullOrEmpty (Environment.GetEnvironmentVariable ("STANDIN_SERVER"))) {
			server = GameServer.Start ();
			Environment.SetEnvironmentVariable ("STANDIN_SERVER", server.Url);
		}
		Engine.Reset ();
		Engine.Echo = true;
		Console.WriteLine ("Save folder: " + Application.persistentDataPath);
		Console.WriteLine ("Server stand-in: " + Environment.GetEnvironmentVariable ("STANDIN_SERVER"));
		GameData.Load ();
		bool initialised = GameData.GetBool (GameKey.GameInit.ToString (), false);
		Console.WriteLine (initialised ? "Saved game found." : "No saved game: this is a first run.");

		Scenes.Register ();
		Application.LoadLevel ("HomePage");
		Engine.Step ();
		Console.WriteLine (!initialised && GameData.GetBool (GameKey.GameInit.ToString (), false)
			? "First run seeded: rider 1 and moto 1 owned, GameInit saved."
			: "Nothing seeded.");
		Console.WriteLine ("Owned: rider 1 = " + GameData.HasKey (GameKey.RiderStatus.ToString () + 1)
			+ ", moto 1 = " + GameData.HasKey (GameKey.MotorStatus.ToString () + 1));

		Engine.Run (4f);
		TitleUI title = Scenes.title;
		Console.WriteLine ("Intro shown: " + (title.logo.activeSelf && title.pet4.activeSelf) + ". Pressing Start.");
		UICamera.Click (Scenes.startButton);
		Engine.Run (3f);
		HomePageUI home = Scenes.home;
		Console.WriteLine ("Home page shown: " + home.gameObject.activeSelf + ", 3D model shown: " + title.model3d.activeSelf
			+ ", title hidden: " + !title.gameObject.activeSelf);
		PlayerInfoUI header = home.playerInfo.GetComponent<PlayerInfoUI> ();
		Console.WriteLine ("Header: gold " + header.coins.text + ", jewels " + header.jewel.text + ", hearts " + header.heart.text);
		GameObject[] panels = { home.bounsPlane, home.dailyRewardPlane, home.missionPlane, home.challengePlane, home.storePlane,
			home.settingPlane, home.selectPlane, home.singlePlayerPlane, home.multiPlayerPlane, Scenes.newbie.talk };
		string opened = string.Join (", ", panels.Where (p => p.activeInHierarchy).Select (p => p.name));
		Console.WriteLine ("Opened by itself: " + (opened.Length > 0 ? opened : "nothing"));
		Console.WriteLine ("Rank: " + Scenes.rank.RankingLabel.text);
		Console.WriteLine ("Server time: " + (MultiPlayersGame.TimeNow == DateTime.MinValue ? "unknown (offline)" : MultiPlayersGame.TimeNow.ToString ("u")));
		if (server != null) server.Dispose ();
	}
}
