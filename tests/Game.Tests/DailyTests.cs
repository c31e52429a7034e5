/*
 * Plays the game's daily features through their screens: the login bonus, the sign-in calendar,
 * the daily missions and the daily challenges. Each test builds the home scene with Home, clicks
 * buttons, and advances time with Engine.Run or Frames. It then checks gold, jewels, saved
 * GameData keys and which panels are shown. Most tests end by asserting that nothing was logged as
 * an error.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class DailyTests : World
{
	/// <summary>
	/// Whole days added to the real UTC time by the clock that Home installs; xUnit makes a new
	/// instance for each test, so every test starts at 0.
	/// </summary>
	int days;

	void Home ()
	{
		// The lambda reads days on every call, so raising days later moves the server clock
		// without installing a new lambda.
		Server.Clock = () => DateTime.Now.ToUniversalTime ().AddDays (days);
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		RegisterHomePage (services: false);
		RegisterGamePlay ();
		RacePrefabs (3, new LevelConfig { ConditionIndex = 5, TypicalTime = 60 });
		LoadHomePage ();
	}

	/// <summary>The server's clock moves a day on, and the game is started again: the title asks
	/// the server its time.</summary>
	void NextDay ()
	{
		days++;
		UseDevice ("A");
	}

	[Fact]
	public void J34_TheLoginBonusIsPaidOnceADayAndDays3And7UnlockThePetAndTheBike ()
	{
		Home ();
		Engine.Run (0.3f);
		Assert.True (bonus.gameObject.activeSelf);
		Assert.Equal ("x 100", bonus.rewardNum.text);
		Assert.Equal ("Day [FF0000]1[-] login reward", bonus.loginDay.text);
		Assert.Equal ("Log in on day [FF00FF]3[-] to get", bonus.futureLoginDay.text);
		// The test expects the claim to pay 100 gold, raise the saved day counter to 2 and disable
		// the button, and the panel to have closed after two more seconds.
		Click (bonus, "getBtn");
		Assert.Equal (100, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (2, GameData.GetInt (GameKey.BounsTimes.ToString ()));
		Assert.False (bonus.getBtn.isEnabled);
		Engine.Run (2);
		Assert.False (bonus.gameObject.activeSelf);

		// Loading the home page again on the same day must not show the bonus a second time.
		LoadHomePage ();
		Engine.Run (0.3f);
		Assert.False (bonus.gameObject.activeSelf);

		NextDay ();
		// With the counter set to 3, this claim is the day-3 one: pet 7 is expected unlocked and
		// selected, gold at 400 and the unlock page shown.
		GameData.SetInt (GameKey.BounsTimes.ToString (), 3);
		Home ();
		Engine.Run (0.3f);
		Click (bonus, "getBtn");
		Assert.Equal (1, GameDataManger.GetPetStatus (7).status);
		Assert.Equal (7, GameDataManger.GetPetIndex ());
		Assert.Equal (400, GameDataManger.CurrentPlayerInfo.gold);
		Assert.True (bonus.unlockPage.activeSelf);

		NextDay ();
		// With the counter at 7, the claim unlocks bike 2 and gold stays at 400. The counter is
		// parked at 99, and on the following day no bonus panel appears.
		GameData.SetInt (GameKey.BounsTimes.ToString (), 7);
		Home ();
		Engine.Run (0.3f);
		Click (bonus, "getBtn");
		Assert.Equal (1, GameDataManger.GetMotoStatus (2).motoStatus);
		Assert.Equal (400, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (99, GameData.GetInt (GameKey.BounsTimes.ToString ()));
		NextDay ();
		Home ();
		Engine.Run (0.3f);
		Assert.False (bonus.gameObject.activeSelf);
		AssertNoErrors ();
	}

	/// <summary>Closes the calendar with Back and opens it again from the home page.</summary>
	void ReopenCalendar ()
	{
		Click (calendar, "Back");
		Engine.Run (0.3f);
		UICamera.Click (home.dailyReward);
		Frames ();
	}

	[Fact]
	public void J35_TheCalendarSignsInOnceADayAndPaysTheDay ()
	{
		Home ();
		// The first sign-in of the day is expected to pay 550 gold, count one day and one
		// DailySign mission, and disable the sign button.
		UICamera.Click (home.dailyReward);
		Frames ();
		Assert.True (calendar.gameObject.activeSelf);
		Assert.True (calendar.sign.GetComponent<UIButton> ().isEnabled);
		Click (calendar, "sign");
		Assert.Equal (550, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal ("Signed in [FF0000]1[-] days", calendar.desc.text);
		Assert.False (calendar.sign.GetComponent<UIButton> ().isEnabled);
		Assert.Equal (1, MissionController.MissionFinishTimes [(int)DailyMissionID.DailySign]);
		// A second sign on the same day changes nothing: gold stays at 550 and the home button's
		// Tips badge is off.
		Click (calendar, "sign");
		Assert.Equal (550, GameDataManger.CurrentPlayerInfo.gold);
		Assert.False (home.dailyReward.transform.FindChild ("Tips").gameObject.activeSelf);

		// Yesterday is saved as the last sign date, with 4 days signed, so the next sign-in
		// follows four signed days. The test expects 750 more gold (550 + 750 = 1300) and 50
		// jewels.
		GameData.SetInt (GameKey.DailySignDate.ToString (), DateTime.Now.DayOfYear - 1);
		GameData.SetInt (GameKey.DailySignDays.ToString (), 4);
		ReopenCalendar ();
		Click (calendar, "sign");
		Assert.Equal (550 + 750, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (50, GameDataManger.CurrentPlayerInfo.jewels);

		GameData.SetInt (GameKey.DailySignDate.ToString (), DateTime.Now.DayOfYear - 1);
		// With 15 days already counted, reopening the calendar is expected to reset the count to 0
		// before any sign and show the DailySignNo text.
		GameData.SetInt (GameKey.DailySignDays.ToString (), 15);
		ReopenCalendar ();
		Assert.Equal (0, GameData.GetInt (GameKey.DailySignDays.ToString ()));
		Assert.Equal ("DailySignNo", calendar.desc.text);
		AssertNoErrors ();
	}

	[Fact]
	public void J36_MissionsCountTheDaysEventsAndTheChestsPayOnce ()
	{
		Home ();
		// One DailySign, two UpgrageMoto and two JoinBossBattle calls give counts 1, 2 and 2 at
		// positions 0, 2 and 4 of MissionFinishTimes; positions 1 and 3 stay 0.
		MissionController.DailySign ();
		MissionController.UpgrageMoto ();
		MissionController.UpgrageMoto ();
		MissionController.JoinBossBattle ();
		MissionController.JoinBossBattle ();
		Assert.Equal (new[] { 1, 0, 2, 0, 2 }, MissionController.MissionFinishTimes.Take (5));
		UICamera.Click (home.mission);
		Engine.Run (0.3f);
		// The test expects these events to add up to 30 activity, enough to enable the first chest
		// but not the second.
		Assert.Equal ("30", missions.currentAct.text);
		Assert.True (missions.reward1.isEnabled);
		Assert.False (missions.reward2.isEnabled);
		int gold = GameDataManger.CurrentPlayerInfo.gold;
		Click (missions, "GetBtn1");
		// Clicking the first chest twice pays 100 gold only once, and the first field of the saved
		// '#'-separated reward string changes from 0 to 2.
		Click (missions, "GetBtn1");
		Assert.Equal (gold + 100, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal ("2#0#0#0", GameData.GetString (GameKey.DailyMissionReward.ToString ()));

		Click (missions.list, "Grid/JoinMultiGame/Play");
		Engine.Run (0.6f);
		Assert.True (home.multiPlayerPlane.activeSelf);
		Assert.False (missions.gameObject.activeSelf);

		// With yesterday saved as the mission day, the next read of MissionFinishTimes is expected
		// to give twelve zero counts, and all four chest fields go back to 0.
		GameData.SetInt (GameKey.DailyMissionDay.ToString (), DateTime.Now.DayOfYear - 1);
		Assert.Equal (new int[12], MissionController.MissionFinishTimes);
		Assert.Equal ("0#0#0#0", GameData.GetString (GameKey.DailyMissionReward.ToString ()));
	}

	[Fact]
	public void J37_ChallengesAreAcceptedWonByARaceAndTheirPointsPaid ()
	{
		GameDataManger.SaveLevel (2, new LevelModel (1, 0));
		Home ();
		UICamera.Click (home.challenge);
		Frames ();
		// The first visit is expected to offer three accepted challenges of three different types
		// and to save a challenge count of 5, which drops to 4 once a reward is collected.
		Assert.Equal (3, ChallengeModel.TodayChallenge.Count (c => c != null && c.Status == ChallengeStatus.Accept));
		Assert.Equal (3, ChallengeModel.TodayChallenge.Select (c => c.ChallengeType).Distinct ().Count ());
		Assert.Equal (5, GameData.GetInt (GameKey.TodayChallengeTimes.ToString ()));

		// The first refresh is free and clears the ChallengeFree flag, and the second opens the
		// no-money dialog. With 25 jewels the third costs 20, leaving 5.
		Click (challenges, "Refresh");
		Assert.False (GameData.GetBool (GameKey.ChallengeFree.ToString (), true));
		Assert.True (challenges.otherRefresh.activeSelf);
		Click (challenges, "Refresh");
		Assert.True (dialog.noMoneyDialog.activeSelf);
		GameDataManger.CurrentPlayerInfo.jewels = 25;
		Click (challenges, "Refresh");
		Assert.Equal (5, GameDataManger.CurrentPlayerInfo.jewels);

		// Slot 0 is replaced by a WildRider challenge so its description is known. Accept moves it
		// to Challenge and shows GiveUp; GiveUp returns it to Accept, and it is accepted again
		// before the race.
		ChallengeModel.TodayChallenge [0] = new ChallengeItemData (ChallengeType.WildRider);
		Click (challenges.missionObject [0], "Accept");
		Assert.Equal (ChallengeStatus.Challenge, ChallengeModel.TodayChallenge [0].Status);
		Assert.Equal ("Get 3 stars in level (1-3)", challenges.missionObject [0].transform.FindChild ("Desc").GetComponent<UILabel> ().text);
		Assert.True (challenges.transform.FindChild ("GiveUp").gameObject.activeSelf);
		Click (challenges, "GiveUp");
		Assert.Equal (ChallengeStatus.Accept, ChallengeModel.TodayChallenge [0].Status);
		Click (challenges.missionObject [0], "Accept");

		// Starting the challenge counts one JoinChallengeGame mission and loads the GamePlay scene
		// within two frames.
		GameDataManger.CurrentPlayerInfo.Power = 10;
		Click (challenges.missionObject [0], "Challenge");
		Assert.Equal (1, MissionController.MissionFinishTimes [(int)DailyMissionID.JoinChallengeGame]);
		Frames (2);
		Assert.Equal ("GamePlay", Application.loadedLevelName);
		// The race runs ten seconds, crosses the finish and waits for the results, after which the
		// challenge should be ready to collect.
		Go ();
		Engine.Run (10);
		CrossFinishLine ();
		Engine.Run (3.6f);
		Assert.Equal (ChallengeStatus.Get, ChallengeModel.TodayChallenge [0].Status);

		Click (finished, "btnMenu");
		Frames (2);
		Assert.True (home.challenge.transform.FindChild ("Tips").gameObject.activeSelf);
		UICamera.Click (home.challenge);
		Frames ();
		// Collecting moves the challenge to Completed, adds 5 points and lowers the day's count
		// from 5 to 4. The first points chest then pays 150 gold and shows as completed.
		Click (challenges.missionObject [0], "Get");
		Assert.Equal (ChallengeStatus.Completed, ChallengeModel.TodayChallenge [0].Status);
		Assert.Equal (5, GameData.GetInt (GameKey.TodayChallengePoints.ToString ()));
		Assert.Equal (4, GameData.GetInt (GameKey.TodayChallengeTimes.ToString ()));
		Assert.True (challenges.pointsObject [0].transform.FindChild ("GetReward").gameObject.activeSelf);
		int gold = GameDataManger.CurrentPlayerInfo.gold;
		Click (challenges.pointsObject [0], "GetReward");
		Assert.Equal (gold + 150, GameDataManger.CurrentPlayerInfo.gold);
		Assert.True (challenges.pointsObject [0].transform.FindChild ("Completed").gameObject.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J37_TheMatchShopAndPetChallengesOfferBothTasksAndTheSecondIsWonToo ()
	{
		GameDataManger.CurrentPlayerInfo.jewels = 100;
		Home ();
		UICamera.Click (home.challenge);
		Frames ();
		foreach (ChallengeType type in new[] { ChallengeType.Challenger, ChallengeType.PetOwner })
			Assert.Contains (Enumerable.Range (0, 20).Select (i => new ChallengeItemData (type)), c => c.SubType == 1);
		ChallengeModel.TodayChallenge [0] = Enumerable.Range (0, 20).Select (i => new ChallengeItemData (ChallengeType.RichBoy)).First (c => c.SubType == 1);
		Click (challenges.missionObject [0], "Accept");
		Assert.Equal ("Exchange jewels for coins in the store", challenges.missionObject [0].transform.FindChild ("Desc").GetComponent<UILabel> ().text);
		// Starting this challenge leads to the store rather than a race, and buying the first coin
		// pack marks it ready to collect.
		Click (challenges.missionObject [0], "Challenge");
		Engine.Run (0.3f);
		Click (store.coinsList, "CoinsGet1");
		Assert.Equal (ChallengeStatus.Get, ChallengeModel.TodayChallenge [0].Status);
		AssertNoErrors ();
	}
}
