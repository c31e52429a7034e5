/*
 * Drives the game's outside services through the test world. It covers rewarded videos from the
 * home page and from the race's save-me panel, each zone with a daily count that stops paying at
 * 20. It also covers banner and interstitial calls recorded on AndroidJavaObject, analytics events
 * and how their parameters are flattened, and the once-a-day update check against Server. Last is
 * the promo list, which is downloaded, cached on disk and shown on the quit panel. Home and Promo
 * set up the two kinds of home page, and results are read from recorded calls, the server's
 * request log, opened URLs and saved GameData.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Rewarded videos, ads, analytics, the update check and cross-promotion.</summary>
public class ServiceTests : World
{
	/// <summary>The home page after the tutorial; with services, the page that the start loads,
	/// with the update check and the promo.</summary>
	void Home (bool services = false)
	{
		// Fails early if the world has no server, since the page's services talk to it.
		Assert.NotNull (Server);
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		RegisterHomePage (services: services);
		LoadHomePage ();
	}

	[Fact]
	public void J40_AnAvailableVideoIsWatchedAndPaysUpTo20ADay ()
	{
		Home ();
		UIButton bonus = reward.btnBg.transform.parent.GetComponent<UIButton> ();
		// No zone is available yet, so the bonus button is disabled and clicking it opens no
		// dialog.
		Assert.False (bonus.isEnabled);
		UICamera.Click (bonus.gameObject);
		Assert.False (dialog.videoDialog.activeSelf);

		// A video that is gone by the time the dialog's button is pressed is not shown.
		string zone = ADCAdManager.GetZoneIdByKey (ADCAdManager.HomePageAdZone);
		AdColony.Ads.SetAvailable (zone, true);
		Assert.True (bonus.isEnabled);
		Click (reward, "Bonus");
		Assert.True (dialog.videoDialog.activeSelf);
		// Availability is withdrawn between opening the dialog and pressing GetReward, so the
		// check is made at press time: the warning dialog shows and nothing is recorded as shown.
		AdColony.Ads.SetAvailable (zone, false);
		Click (dialog.videoDialog, "GetReward");
		Assert.Equal ("DialogAdWarning", dialog.failedDialog.transform.FindChild ("Label").GetComponent<UILabel> ().text);
		Assert.Empty (AdColony.Ads.Shown);
		Yes (dialog.failedDialog);

		AdColony.Ads.SetAvailable (zone, true);
		Click (reward, "Bonus");
		// Gold and jewels are summed because the test only asserts that the reward raised one of
		// them.
		int wealth = GameDataManger.CurrentPlayerInfo.gold + GameDataManger.CurrentPlayerInfo.jewels;
		Click (dialog.videoDialog, "GetReward");
		Assert.False (dialog.videoDialog.activeSelf);
		// The zone's count is kept in GameData under the zone key itself; the payout is asserted
		// only after 0.6 s have run.
		Assert.Equal (1, GameData.GetInt (ADCAdManager.HomePageAdZone));
		Engine.Run (0.6f);
		Assert.True (GameDataManger.CurrentPlayerInfo.gold + GameDataManger.CurrentPlayerInfo.jewels > wealth);
		Assert.Contains (tipsUI.transform.Cast<Transform> (), t => t.name == "tips(Clone)");

		// Seeding the count at 19 makes the next watch the 20th, after which the count reads 20
		// and the bonus button turns disabled.
		GameData.SetInt (ADCAdManager.HomePageAdZone, 19);
		Click (reward, "Bonus");
		Click (dialog.videoDialog, "GetReward");
		Engine.Run (0.6f);
		Assert.Equal (20, GameData.GetInt (ADCAdManager.HomePageAdZone));
		Assert.False (bonus.isEnabled);
		AssertNoErrors ();
	}

	[Fact]
	public void J40_InARaceTheReviveVideoFollowsThePlaySceneZonePaysAndOffersTheSaveMeAgain ()
	{
		Configs ();
		RacePrefabs (3);
		StartRace (3);
		Go ();
		SaveMeUI saveMe = gui.savemeInterface.GetComponent<SaveMeUI> ();
		GUIController.retryCount = 0;
		Crash ();
		Frames ();
		// Only the play-scene zone enables the revive video; an available home-page zone leaves
		// the button disabled.
		Assert.False (saveMe.btnPlayAds.isEnabled);
		AdColony.Ads.SetAvailable (ADCAdManager.GetZoneIdByKey (ADCAdManager.HomePageAdZone), true);
		Assert.False (saveMe.btnPlayAds.isEnabled);
		AdColony.Ads.SetAvailable (ADCAdManager.GetZoneIdByKey (ADCAdManager.PlaySceneAdZone), true);
		Assert.True (saveMe.btnPlayAds.isEnabled);

		Click (gui.savemeInterface, "btnVideo");
		Engine.Run (0.3f);
		int wealth = GameDataManger.CurrentPlayerInfo.gold + GameDataManger.CurrentPlayerInfo.jewels;
		Click (gui.askPlayAdsInterface, "btnYes");
		// Only the play-scene zone's id was shown, once.
		Assert.Equal (new[] { "vz-playscene" }, AdColony.Ads.Shown);
		Engine.Run (0.6f);
		Assert.Equal (1, GameData.GetInt (ADCAdManager.PlaySceneAdZone));
		Assert.True (GameDataManger.CurrentPlayerInfo.gold + GameDataManger.CurrentPlayerInfo.jewels > wealth);
		Assert.Contains (gui.storeUI.GetComponent<StoreUI> ().tips.transform.Cast<Transform> (), t => t.name == "tips(Clone)");
		Assert.True (gui.savemeInterface.activeSelf);
		Assert.False (gui.askPlayAdsInterface.activeSelf);

		// At a count of 20 the button must turn disabled; the panel is hidden and shown again so
		// that its state is recomputed on showing.
		GameData.SetInt (ADCAdManager.PlaySceneAdZone, 20);
		gui.savemeInterface.SetActive (false);
		gui.savemeInterface.SetActive (true);
		Assert.False (saveMe.btnPlayAds.isEnabled);
		AssertNoErrors ();
	}

	[Fact]
	public void J41_TheRaceAsksForTheBannerAndInterstitials ()
	{
		Configs ();
		// TypicalTime is 60 here, and the interstitial call's second argument is asserted below to
		// be 20.
		RacePrefabs (3, new LevelConfig { ConditionIndex = 5, TypicalTime = 60 });
		StartRace (3);
		// CallsOf returns the recorded calls for one method name, each as an array whose first
		// element is that name, so index 1 holds the first argument.
		Assert.Single (AndroidJavaObject.CallsOf ("RequestInterstital"));
		Go ();
		Assert.Single (AndroidJavaObject.CallsOf ("DisplayBanner"));
		CrossFinishLine ();
		// 3.6 s after crossing the finish, the banner has been removed once and one interstitial
		// has been displayed.
		Engine.Run (3.6f);
		Assert.Single (AndroidJavaObject.CallsOf ("RemoveBanner"));
		Assert.Equal (20f, AndroidJavaObject.CallsOf ("DisplayInterstitial").Single () [1]);
	}

	[Fact]
	public void J42_AnalyticsEventsReachTheAndroidSideWithTheirParameters ()
	{
		UmengInterface.TrackEvent (UmengEvent.mission_page);
		UmengInterface.TrackEvent (UmengEvent.levelup, new System.Collections.Generic.Dictionary<string, string> { { "Level", "2" }, { "Moto", "3" } });
		UmengInterface.TrackEvent (UmengEvent.game_win, new System.Collections.Generic.Dictionary<string, string> { { "Level", "1 - 2" } }, 42000);
		// Parameters travel as one string of key=value pairs joined by newlines, and a numeric
		// value is added as a separate fourth element.
		object[][] calls = AndroidJavaObject.CallsOf ("TrackEvent").ToArray ();
		Assert.Equal (new object[] { "TrackEvent", "mission_page" }, calls [0]);
		Assert.Equal (new object[] { "TrackEvent", "levelup", "Level=2\nMoto=3" }, calls [1]);
		Assert.Equal (new object[] { "TrackEvent", "game_win", "Level=1 - 2", 42000 }, calls [2]);
		// A value that itself holds '=' must log exactly one error.
		UmengInterface.TrackEvent (UmengEvent.levelup, new System.Collections.Generic.Dictionary<string, string> { { "Level", "a=b" } });
		Assert.Single (Engine.Errors);
	}

	[Fact]
	public void J43_TheUpdateFileIsCheckedOnceADayAndANewerVersionOffersTheLink ()
	{
		// A newer version on the server opens the confirm dialog, whose text carries the version
		// twice.
		Server.UpdateVersion = "1.2.0";
		Home (services: true);
		// The check answers asynchronously, so the dialog is awaited rather than asserted at once.
		Assert.True (Wait (() => dialog.confimDialog.activeSelf));
		Assert.Equal ("Version 1.2.0 is out.\nV1.2.0", dialog.confimDialog.transform.FindChild ("Label").GetComponent<UILabel> ().text);
		Yes (dialog.confimDialog);
		Assert.Contains (Server.UpdateLink, Application.OpenedUrls);
		// The check day is saved as the day of the year; a second load on that same day must send
		// no further request to the update host.
		Assert.Equal (DateTime.Now.DayOfYear, GameData.Get<int> (GameKey.LastCheckUpdateDay.ToString ()));

		LoadHomePage ();
		// The sleep and the frame give any background request time to reach the server before the
		// request log is counted.
		Thread.Sleep (200);
		Frames ();
		Assert.Single (Server.Requests.Where (r => r.StartsWith ("updates.example")));
		PromoListFetched (2);
		// GotoMarket opens GameConfig.rateURL.
		UpdateUI.GotoMarket ();
		Assert.Equal (GameConfig.rateURL, Application.OpenedUrls.Last ());
	}

	[Fact]
	public void J43_AnEqualVersionShowsNothing ()
	{
		// The server reports the version the build already holds, so no dialog opens even after
		// the request has been answered and three frames have run.
		Server.UpdateVersion = CurrentBundleVersion.version;
		Home (services: true);
		Assert.True (Wait (() => Server.Requests.Any (r => r.StartsWith ("updates.example"))));
		Thread.Sleep (200);
		Frames (3);
		Assert.False (dialog.confimDialog.activeSelf);
		PromoListFetched ();
	}

	/// <summary>
	/// Builds a 32-byte buffer holding the start of a PNG file, enough for its size to be read.
	/// Width and height are written big-endian into the low two bytes of the header's 4-byte
	/// fields, at offsets 18–19 and 22–23, so sizes up to 65535 fit. For example, 346 gives bytes 1
	/// and 90.
	/// </summary>
	static byte[] Png (int width, int height)
	{
		var png = new byte[32];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo (png, 0);
		png [18] = (byte)(width >> 8); png [19] = (byte)width;
		png [22] = (byte)(height >> 8); png [23] = (byte)height;
		return png;
	}

	/// <summary>
	/// The Recommendation that Promo finds under the title; the later asserts read its icon and its
	/// quit panels.
	/// </summary>
	Recommendation shown;

	/// <summary>The start's home page at the title of a first start, whose promo model starts its
	/// download thread on each load.</summary>
	void Promo ()
	{
		RegisterHomePage ();
		LoadHomePage (start: false);
		shown = title.GetComponentInChildren<Recommendation> ();
	}

	[Fact]
	public void J44_ThePromoListIsDownloadedCachedAndShownWithoutThisGame ()
	{
		Assert.NotNull (Server);
		// This game itself, by the name and the store id that the code holds.
		string selfName = (string)typeof(RecommendModel).GetField ("selfName", BindingFlags.NonPublic | BindingFlags.Static).GetValue (null);
		Server.AddPromo (selfName, GameConfig.rateURL.Substring (GameConfig.rateURL.IndexOf ("id=") + 3), "market://self", Png (1, 1), Png (1, 1));
		// A name with a parent-directory step must not write any file outside the recommend
		// folder, as the check on escape.png confirms.
		Server.AddPromo ("../escape", "com.other.escape", "market://escape", Png (1, 1), Png (1, 1));
		// Only this entry is expected in the cache, as two images named after it plus the config
		// file; the quit icon takes the 346 width of its second image.
		Server.AddPromo ("Racing Car", "com.other.racing", "market://racing", Png (165, 225), Png (346, 200));
		Promo ();
		Assert.True (Wait (() => shown.OnQuitIcon.mainTexture != null));
		Assert.Equal (346, shown.OnQuitIcon.width);
		string folder = Application.persistentDataPath + "/recommend";
		Assert.Equal (new[] { "Racing Car.png", "Racing Car2.png", "RecommendConfig.xml" }, Directory.GetFiles (folder).Select (Path.GetFileName).OrderBy (n => n));
		Assert.False (File.Exists (Application.persistentDataPath + "/escape.png"));

		Input.PressKey (KeyCode.Escape);
		Frames ();
		// Escape slides the quit panel to y 400, and clicking its icon opens this promo's market
		// url.
		Assert.Equal (400, shown.quitUI.transform.localPosition.y);
		UICamera.Click (shown.OnQuitIcon.gameObject);
		Assert.Equal ("market://racing", Application.OpenedUrls.Last ());

		// Started again with no promo on the server, the cached one is shown at once.
		Server.Promos.Clear ();
		Restart ();
		Promo ();
		Assert.Equal (346, shown.OnQuitIcon.width);
		PromoListFetched (2);
	}

	[Fact]
	public void J44_AFailedDownloadShowsTheQuitDialogWithoutPromo ()
	{
		// The server does not serve these image urls, so both downloads fail.
		Server.Promos.Add (new System.Collections.Generic.Dictionary<string, string> {
			{ "name", "Racing Car" }, { "id", "com.other.racing" }, { "url", "market://racing" },
			{ "icon", "http://www.publisher.example/recommend/gone.png" }, { "icon2", "http://www.publisher.example/recommend/gone2.png" }
		});
		Promo ();
		// The thread's last steps are the two failed image downloads.
		Assert.True (Wait (() => Engine.Errors.ToArray ().Count (e => e.StartsWith ("DownloadWebImage")) == 2));
		Input.PressKey (KeyCode.Escape);
		Frames ();
		// With no images, the no-network quit panel slides in instead and the icon stays without a
		// texture.
		Assert.Equal (400, shown.quitUINoNetWork.transform.localPosition.y);
		Assert.Null (shown.OnQuitIcon.mainTexture);
	}
}
