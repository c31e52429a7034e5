/*
 * Checks first and later launches and the save layer beneath them. A first launch writes the save
 * file, seeds the starting rider and bike, and takes its time from the server clock; a second
 * launch keeps what the save already holds. Progress set through GameDataManger and GameData must
 * survive Save, Restart and Load, and every read comes after Load. GameData's in-memory masking of
 * ints, its line parsing and StringEncryption's round trip are probed directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	static string SaveFile { get { return Path.Combine (Application.persistentDataPath, "GameData.txt"); } }

	/// <summary>A launch: the scenes are registered and HomePage is loaded.</summary>
	static void Launch ()
	{
		RegisterHomePage (services: false);
		Application.LoadLevel ("HomePage");
		Frames ();
	}

	[Fact]
	public void J1_StartSeedsTheFirstRunAsksTheServerTimeAndShowsTheHomePage ()
	{
		// The server clock is fixed, so the game's time taken after launch must lie within a
		// minute of it.
		Server.Clock = () => new DateTime (2026, 5, 1, 12, 0, 0);
		Launch ();

		Assert.True (File.Exists (SaveFile));
		Assert.True (GameData.GetBool (GameKey.GameInit.ToString ()));
		Assert.Equal (1, GameDataManger.GetRiderStatus (1).status);
		Assert.Equal (1, GameDataManger.GetMotoStatus (1).motoLevel);
		Assert.InRange ((MultiPlayersGame.TimeNow.ToUniversalTime () - new DateTime (2026, 5, 1, 12, 0, 0)).TotalSeconds, 0, 60);

		// Four seconds let the title show its logo; the start button then switches to the home
		// page.
		Engine.Run (4);
		Assert.True (title.logo.activeSelf && title.pet4.activeSelf);
		Assert.False (home.gameObject.activeSelf);
		UICamera.Click (startButton);
		Assert.True (home.gameObject.activeSelf && title.model3d.activeSelf);
		Assert.False (title.gameObject.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J1_ASecondStartFindsTheSaveAndSeedsNothing ()
	{
		Launch ();
		// The key is the RiderStatus name with the rider number appended, here rider 1. The status
		// of 0 saved here is still read after the second launch, which shows that launch seeded
		// nothing over it.
		GameData.Set (GameKey.RiderStatus.ToString () + 1, new RiderModel (0));
		GameData.Save ();
		Restart ();

		Launch ();
		Assert.Equal (0, GameDataManger.GetRiderStatus (1).status);
		Assert.True (title.gameObject.activeSelf);
		Assert.False (home.gameObject.activeSelf);
	}

	[Fact]
	public void J2_ProgressSurvivesSaveAndAFreshLoad ()
	{
		GameDataManger.CurrentPlayerInfo.gold = 1234;
		GameDataManger.CurrentPlayerInfo.jewels = 56;
		GameDataManger.SavePlayerInfo ();
		GameDataManger.UnlockMoto (3, new MotoModel (1, 2, 3), "Jewel");
		Assert.Equal ("unlock_moto", AndroidJavaObject.CallsOf ("TrackEvent").First () [1]);
		GameDataManger.SetPetIndex (2);
		GameDataManger.SaveLevel (1, new LevelModel (3, 4200));
		GameData.SetFloat ("f", 1.5f);
		GameData.Set<long> ("l", 1L << 40);
		GameData.Set<double> ("d", 2.25);
		GameData.SetString ("s", "text");
		GameData.Save ();
		// The saved file must not hold the gold amount as plain text.
		Assert.DoesNotContain ("1234", File.ReadAllText (SaveFile));

		Restart ();
		GameData.Load ();
		Assert.Equal (1234, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (56, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal (3, GameDataManger.GetMotoLv (3));
		Assert.Equal (2, GameDataManger.GetPetIndex ());
		Assert.Equal (3, GameDataManger.GetCurrentLevel (1).lvStar);
		// Level 2 was never saved, so it reads with 0 stars.
		Assert.Equal (0, GameDataManger.GetCurrentLevel (2).lvStar);
		Assert.Equal (1.5f, GameData.GetFloat ("f"));
		Assert.Equal (1L << 40, GameData.Get<long> ("l"));
		Assert.Equal (2.25, GameData.Get<double> ("d"));
		Assert.Equal ("text", GameData.GetString ("s"));

		// A bike's level raised through the facade and a removed key stay so after a fresh load.
		GameDataManger.IncMotoLv (3);
		Restart ();
		GameData.Load ();
		GameData.Remove ("s");
		GameData.Save ();
		Restart ();
		GameData.Load ();
		Assert.Equal (4, GameDataManger.GetMotoLv (3));
		Assert.False (GameData.HasKey ("s"));
	}

	[Fact]
	public void GameData_IntsAreMaskedInMemoryAndOtherTypesReadAsDefault ()
	{
		GameData.SetInt ("n", 7);
		// Reads the private mapGameData table to show the stored value for 7 is not 7 itself,
		// while GetInt still returns 7.
		var map = (System.Collections.Hashtable)typeof(GameData).GetField ("mapGameData", BindingFlags.Static | BindingFlags.NonPublic).GetValue (null);
		Assert.NotEqual (7, map ["n"]);
		Assert.Equal (7, GameData.GetInt ("n"));
		// Reading the int key as a float gives the passed default 9, and a missing key gives its
		// passed default too.
		Assert.Equal (9f, GameData.GetFloat ("n", 9f));
		Assert.Equal ("x", GameData.GetString ("missing", "x"));
	}

	[Fact]
	public void GameData_ALineThatDoesNotSplitInThreeIsSkipped ()
	{
		// Records are type, key and value split by " _|_ ", with a "_|_" line between records. The
		// "bad" line splits in four, so it is dropped with one logged error while "good" still
		// loads as 5.
		File.WriteAllText (SaveFile, StringEncryption.Encrypt ("Int32 _|_ good _|_ 5\n_|_\nString _|_ bad _|_ a _|_ b\n_|_\n"));
		GameData.Load ();
		Assert.Equal (5, GameData.GetInt ("good"));
		Assert.False (GameData.HasKey ("bad"));
		Assert.Single (Engine.Errors);
	}

	[Fact]
	public void StringEncryption_RoundTripsAnyTextAndRefusesForeignText ()
	{
		// Mixes non-ASCII characters, the save separator and a newline with 1000 more characters
		// to cover a long input.
		string text = "Ünïcødé _|_ 日本\n" + new string ('x', 1000);
		Assert.Equal (text, StringEncryption.Decrypt (StringEncryption.Encrypt (text)));
		// Text that did not come from Encrypt decrypts to an empty result instead of throwing.
		Assert.Equal ("", StringEncryption.Decrypt ("not encrypted"));
	}
}
