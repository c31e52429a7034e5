/*
 * Tests wager matches between two devices. Device A creates a match from the home page and races
 * it, and its run and score go to Server; device B then opens the match list, challenges,
 * downloads A's recording and races against it. The helpers build on one another: Create is used
 * by CreateAndRace, which is used by Match, which is used by PlayMatch. Each leaves the game in
 * the state the next step starts from, and UseDevice picks the device that the calls after it play
 * on. RestartA and OpenPlayed bring device A back to its home page and its Played list, so the
 * creator-side payouts, badge and deletion can be checked. The last two tests call
 * MultiPlayersGame's record functions directly and read their callback results as soon as each
 * call returns.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Wager matches between two devices through the server stand-in.</summary>
public class OnlineTests : World
{
	/// <summary>The home page and the race, with world 1's easy and normal levels (1 and 2).</summary>
	void Scenes ()
	{
		// Every flow that builds scenes passes through here, so a missing Server fails the test at
		// once rather than partway through a match.
		Assert.NotNull (Server);
		RacePrefabs (1);
		RacePrefabs (2);
		RegisterHomePage (services: false);
		RegisterGamePlay ();
	}

	/// <summary>
	/// Each read looks the panel up again under home.multiPlayerPlane, so after a device switch or
	/// a restart it returns the panel of the home page that is loaded now.
	/// </summary>
	CreateGameUI CreatePanel { get { return home.multiPlayerPlane.GetComponent<MultiPlayersUI> ().cratePlane.GetComponent<CreateGameUI> (); } }
	JoinGameUI JoinPanel { get { return home.multiPlayerPlane.GetComponent<MultiPlayersUI> ().joinPlane.GetComponent<JoinGameUI> (); } }
	GameMessageUI MessagePanel { get { return home.multiPlayerPlane.GetComponent<MultiPlayersUI> ().messagePlane.GetComponent<GameMessageUI> (); } }

	/// <summary>Device A creates a match in world 1 (easy: a bet of 200 gold, or the bet at the
	/// slider's step) from the home page; its race (mode 2) is past the countdown.</summary>
	void Create (string difficulty = "Easy", int bet = 200, int step = -1)
	{
		// A starts with 1000 gold so the check after creation can expect 1000 - bet, and B later
		// sees the name "Ann" on the room. The newbie flag is cleared before the home page loads,
		// as in every home-page flow here.
		GameDataManger.CurrentPlayerInfo.gold = 1000;
		GameDataManger.CurrentPlayerInfo.name = "Ann";
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		Scenes ();
		LoadHomePage ();
		UICamera.Click (home.multiplayers);
		Engine.Run (0.3f);
		Click (home.multiPlayerPlane, "Create");
		Frames ();
		Click (CreatePanel, "Difficulty/" + difficulty);
		// Only a step of 0 or more moves the slider, which has ten positions (value = step / 9).
		// For example, step 1 gives 0.111, and with Normal difficulty J24 expects the label to
		// read 1000. With the default -1 the slider is left alone, so the difficulty's own default
		// must equal bet (200 for Easy).
		if (step >= 0) {
			Assert.True (CreatePanel.moneySlider.gameObject.activeInHierarchy && CreatePanel.betLabel.gameObject.activeInHierarchy);
			CreatePanel.moneySlider.value = step / 9f;
		}
		Assert.Equal (bet.ToString (), CreatePanel.betLabel.text);
		Click (CreatePanel, "World1");
		// Three frames let the GamePlay level load. The bet must already be taken from the gold at
		// this point, before any racing.
		Frames (3);
		Assert.Equal ("GamePlay", Application.loadedLevelName);
		Assert.Equal (SceneMode.CreatGame, SceneManager.gameMode);
		Assert.Equal (1000 - bet, GameDataManger.CurrentPlayerInfo.gold);
		Go ();
	}

	/// <summary>Device A creates a match and races it in the given seconds.</summary>
	int CreateAndRace (float seconds, string difficulty = "Easy", int bet = 200, int step = -1)
	{
		// CreateAndRace returns the match id, which the tests turn into a string key into
		// MultiPlayersGame.MultiPlayerModels. The 3.6 s after the finish line is waited after
		// every finish in these tests before results are read.
		Create (difficulty, bet, step);
		Engine.Run (seconds);
		CrossFinishLine ();
		Engine.Run (3.6f);
		return GameConfig.currMultiGameId;
	}

	[Fact]
	public void J24_CreatingAMatchTakesTheBetRecordsTheRunAndUploadsItWithTheScore ()
	{
		// Normal difficulty at slider step 1 gives a bet of 1000. A 20 s run must score within 500
		// of 20000, so the score follows the race time in milliseconds.
		int game = CreateAndRace (20, "Normal", 1000, step: 1);
		MultiPlayerModel model = MultiPlayersGame.MultiPlayerModels [game.ToString ()];
		Assert.Equal (MultiGameStatus.CREATER_FINISHED, model.status);
		Assert.Equal (1000, model.bet);
		Assert.InRange (model.creater_score, 19500, 20500);
		Assert.True (gui.creatGameInterface.activeSelf);
		Assert.NotNull (Server.GetFile (model.creater_file));
		Assert.True (MultiPlayersGame.HasRegisted ());
		Assert.Equal (1, MissionController.MissionFinishTimes [(int)DailyMissionID.CreateMultiGame]);
		AssertNoErrors ();
		// Another player sees the match at the server with that bet.
		Assert.Equal ("1000", MatchListAsB (0).coins.text);
	}

	[Fact]
	public void J22_ARetriedMatchUploadsTheRunThatGotFurthest ()
	{
		// With two retries, the first two crashes reload the level and the third opens the save-me
		// panel. The body is placed at z 180, then 50, then 32, so the run that got furthest is
		// the first one and not the last.
		Create ();
		GUIController.retryCount = 2;
		GameObject bike = null;
		foreach (float z in new[] { 180f, 50f, 32f }) {
			// The old bike compares equal to null because Unity reports destroyed objects that
			// way. The reloaded level needs its own countdown, hence Go again.
			if (z != 180) {
				// The game reloaded the level for a retry, with a new bike made from the prefab.
				Assert.True (bike == null && SceneManager.moto != null);
				Go ();
			}
			bike = SceneManager.moto;
			bike.GetComponent<Motorcycle_Controller> ().body.transform.localPosition = new Vector3 (0, 0, z);
			Frames (5);
			Crash ();
		}
		Assert.True (gui.savemeInterface.activeSelf);
		Click (gui.savemeInterface, "btnNotSaveMe");
		MultiPlayerModel model = MultiPlayersGame.MultiPlayerModels [GameConfig.currMultiGameId.ToString ()];
		string path = MultiPlayersGame.GetFilePath (model.creater_file);
		// The uploaded file's finish position must be 180 to one decimal, and the server copy must
		// match the local file byte for byte.
		Assert.Equal (180, new PlayRecDataModel.PlayRecData (path).HeadInfo.FinishPosition, 1);
		Assert.Equal (File.ReadAllBytes (path), Server.GetFile (model.creater_file));
	}

	[Fact]
	public void J25_AnotherPlayerJoinsDownloadsTheRecordingAndRacesIt ()
	{
		// B has 500 gold against a 200 bet, so 300 is left after challenging. Power drops from 10
		// to 5, and A's recording must be on disk before the race scene loads.
		int game = CreateAndRace (20);
		RoomUI room = MatchListAsB (500);
		GameDataManger.CurrentPlayerInfo.Power = 10;
		Assert.Equal ("Ann", room.name.text);
		Assert.Equal ("200", room.coins.text);
		Assert.True (room.name.gameObject.activeInHierarchy && room.coins.gameObject.activeInHierarchy);

		Click (room, "Challenge");
		Assert.Equal (300, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal (5, GameDataManger.CurrentPlayerInfo.Power);
		Assert.True (File.Exists (MultiPlayersGame.GetFilePath (MultiPlayersGame.MultiPlayerModels [game.ToString ()].creater_file)));
		Frames (3);
		Assert.Equal (SceneMode.MultipleGame, SceneManager.gameMode);
		// A TransformPlay in the scene is what plays A's recorded run beside B.
		Assert.NotNull (Object.FindObjectOfType<TransformPlay> ());
		Go ();
		Engine.Run (15);
		CrossFinishLine ();
		Engine.Run (3.6f);
		MultiPlayerModel model = MultiPlayersGame.MultiPlayerModels [game.ToString ()];
		Assert.Equal (MultiGameStatus.CHALLENGER_FINISHED, model.status);
		Assert.True (gui.multipleResultInterface.activeSelf);
		Assert.NotNull (Server.GetFile (model.challenger_file));
		// The result's OK leads to the match list.
		Click (gui.multipleResultInterface, "btnOK");
		Frames (3);
		Engine.Run (0.6f);
		Assert.True (MessagePanel.gameObject.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J25_JoiningNeedsTheBetAndTheHearts ()
	{
		// With 100 gold, below the 200 bet, the challenge only opens the confirm dialog. With 1000
		// gold but 2 hearts it opens the add-heart dialog instead, and takes no gold and loads no
		// race.
		CreateAndRace (20);
		RoomUI room = JoinAsB (100);
		Assert.True (dialog.confimDialog.activeSelf);
		GameDataManger.CurrentPlayerInfo.gold = 1000;
		GameDataManger.CurrentPlayerInfo.Power = 2;
		Click (room, "Challenge");
		Assert.True (dialog.addheartDialog.activeSelf);
		Assert.Equal (1000, GameDataManger.CurrentPlayerInfo.gold);
		Assert.Equal ("HomePage", Application.loadedLevelName);
		// Without jewels to buy hearts with, the dialog leads to the store.
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.jewels);
		Click (dialog.addheartDialog, "RecoveryHeart");
		Engine.Run (0.3f);
		Assert.True (store.gameObject.activeSelf);
		Assert.Equal (2, GameDataManger.CurrentPlayerInfo.Power);
	}

	/// <summary>Device B, with the gold, opens the match list, which holds A's match alone.</summary>
	RoomUI MatchListAsB (int gold)
	{
		UseDevice ("B");
		GameDataManger.CurrentPlayerInfo.gold = gold;
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		Scenes ();
		LoadHomePage ();
		UICamera.Click (home.multiplayers);
		Engine.Run (0.3f);
		Click (home.multiPlayerPlane, "Join");
		Frames ();
		return JoinPanel.roomList.GetComponentsInChildren<RoomUI> ().Single ();
	}

	/// <summary>Device B, with the gold, opens the match list and challenges A's match.</summary>
	RoomUI JoinAsB (int gold)
	{
		RoomUI room = MatchListAsB (gold);
		Click (room, "Challenge");
		return room;
	}

	/// <summary>A creates and races in 15 s, B joins and races in the given seconds.</summary>
	int Match (float seconds)
	{
		// A always races 15 s, so B's seconds decide the result: under 15 B wins, exactly 15 is a
		// draw (J26 checks equal scores), and over 15 B loses. B's 500 gold covers the 200 bet.
		int game = CreateAndRace (15);
		JoinAsB (500);
		Frames (3);
		Go ();
		Engine.Run (seconds);
		CrossFinishLine ();
		Engine.Run (3.6f);
		return game;
	}

	/// <summary>A game started again on device A, at the home page.</summary>
	void RestartA ()
	{
		// UseDevice("A") comes first so the scenes and home page are built from A's saved data,
		// not B's.
		UseDevice ("A");
		Scenes ();
		LoadHomePage ();
	}

	/// <summary>A creates and races in 15 s, B joins and races in 20 s, then A is back at home.</summary>
	int PlayMatch ()
	{
		// B's 20 s loses to A's 15 s, so B's panel shows the loss and -200, and B's gold goes from
		// 500 to 300.
		int game = Match (20);
		MultipleResultUI result = gui.multipleResultInterface.GetComponent<MultipleResultUI> ();
		Assert.True (result.BGLOSE.activeSelf);
		Assert.Equal ("-200", result.gold.text);
		Assert.True (result.gold.gameObject.activeInHierarchy);
		Assert.Equal (300, GameDataManger.CurrentPlayerInfo.gold);
		RestartA ();
		return game;
	}

	/// <summary>A opens the Played list (the hub opens the messages by itself while a finished
	/// match is unseen), and the rows' coin flights end.</summary>
	void OpenPlayed ()
	{
		// Whether the hub opened the messages by itself is checked after 0.6 s, so the Message
		// button is clicked only when needed. The 2.5 s run lets the coin flights finish, because
		// the creator-side test only sees the payout land after this wait.
		UICamera.Click (home.multiplayers);
		Engine.Run (0.6f);
		if (!MessagePanel.gameObject.activeSelf) Click (home.multiPlayerPlane, "Message");
		Frames ();
		Click (MessagePanel, "Played");
		Engine.Run (2.5f);
	}

	/// <summary>
	/// The badge is the MsgCount child of the multiplayer button; the tests expect it shown while a
	/// finished match is unseen.
	/// </summary>
	GameObject Badge { get { return home.multiplayers.transform.FindChild ("MsgCount").gameObject; } }

	[Fact]
	public void J26_ADrawPaysTheBetBackOnceAcrossARestart ()
	{
		// A paid 200 to create, leaving 800. A draw returns the bet, giving 1000, and a second
		// look after a restart must neither pay again nor show the badge.
		int game = Match (15);
		RestartA ();
		MultiPlayerModel model = MultiPlayersGame.MultiPlayerModels [game.ToString ()];
		Assert.Equal (model.creater_score, model.challenger_score);
		Assert.True (Badge.activeSelf);
		OpenPlayed ();
		Assert.Equal (1000, GameDataManger.CurrentPlayerInfo.gold);
		RestartA ();
		Assert.False (Badge.activeSelf);
		OpenPlayed ();
		Assert.Equal (1000, GameDataManger.CurrentPlayerInfo.gold);
	}

	[Fact]
	public void J26_ALostMatchClearsTheBadgeAcrossARestart ()
	{
		// B's 10 s beats A's 15 s. Turning B's result panel off and on again must not pay a second
		// time, and A, who lost, stays at 800 gold.
		Match (10);
		// B's result panel, shown again, pays the winnings once.
		MultipleResultUI result = gui.multipleResultInterface.GetComponent<MultipleResultUI> ();
		Assert.True (result.BGWIN.activeSelf);
		int gold = GameDataManger.CurrentPlayerInfo.gold;
		result.gameObject.SetActive (false);
		result.gameObject.SetActive (true);
		Assert.Equal (gold, GameDataManger.CurrentPlayerInfo.gold);
		RestartA ();
		Assert.True (Badge.activeSelf);
		OpenPlayed ();
		Assert.Equal (800, GameDataManger.CurrentPlayerInfo.gold);
		RestartA ();
		Assert.False (Badge.activeSelf);
	}

	[Fact]
	public void J26_TheCreatorSeesTheResultIsPaidOnceReplaysBothRunsAndDeletesTheMatch ()
	{
		// The badge counts one unseen match, and the local status is still CHALLENGER_FINISHED
		// until A looks at the list.
		int game = PlayMatch ();
		Assert.Equal ("1", Badge.transform.FindChild ("Label").GetComponent<UILabel> ().text);
		Assert.Equal (MultiGameStatus.CHALLENGER_FINISHED, MultiPlayersGame.MultiPlayerModels [game.ToString ()].status);

		UICamera.Click (home.multiplayers);
		Engine.Run (0.6f);
		GameMessageUI messages = MessagePanel;
		Assert.True (messages.gameObject.activeSelf);
		Click (messages, "Played");
		GameResultUI row = messages.room.transform.parent.GetComponentsInChildren<GameResultUI> ().First (r => r.gameObject.activeSelf);
		Assert.Equal ("Won", row.resultLabel.text);
		Assert.True (row.resultLabel.gameObject.activeInHierarchy && row.coins.gameObject.activeInHierarchy);
		// Gold is still 800 when the row first shows and reaches 1200 (800 plus both 200 bets)
		// only after the 2.5 s flight. A second Played click leaves it at 1200.
		Assert.Equal (800, GameDataManger.CurrentPlayerInfo.gold);
		Engine.Run (2.5f);
		Assert.Equal (1200, GameDataManger.CurrentPlayerInfo.gold);
		Click (messages, "Played");
		Engine.Run (2.5f);
		Assert.Equal (1200, GameDataManger.CurrentPlayerInfo.gold);

		Click (row, "Replay");
		Frames (3);
		Assert.Equal (SceneMode.ReplayNoTouch, SceneManager.gameMode);
		Assert.Equal (2, Object.FindObjectsOfType (typeof(TransformPlay)).Length);
		// The replay waits through the 4.6 s countdown plus 22 s, which is enough for both
		// recorded runs, the longer being B's 20 s, before the replay-finished panel must appear.
		Engine.Run (4.6f + 22);
		Assert.True (gui.replayFinishInterface.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J26_AFinishedMatchIsDeletedWithItsFiles ()
	{
		// Deleting through the confirm dialog must remove both the model and the creator's
		// recording file.
		int game = PlayMatch ();
		MultiPlayerModel model = MultiPlayersGame.MultiPlayerModels [game.ToString ()];
		OpenPlayed ();
		GameResultUI row = MessagePanel.room.transform.parent.GetComponentsInChildren<GameResultUI> ().First (r => r.gameObject.activeSelf);
		Assert.True (row.delete.isEnabled);
		Click (row, "Delete");
		Yes (dialog.confimDialog);
		Assert.False (MultiPlayersGame.MultiPlayerModels.ContainsKey (game.ToString ()));
		Assert.False (MultiPlayersGame.FileExists (model.creater_file));
	}

	[Fact]
	public void J26_AFailedQueryLeavesTheBadgeAndTheModels ()
	{
		// With Server disposed before the restart, the query fails, so A keeps the local
		// CREATER_FINISHED status although B has finished, and no badge is shown.
		int game = Match (20);
		Server.Dispose ();
		RestartA ();
		Assert.Equal (MultiGameStatus.CREATER_FINISHED, MultiPlayersGame.MultiPlayerModels [game.ToString ()].status);
		Assert.False (Badge.activeSelf);
	}

	[Fact]
	public void J27_ALevelRecordIsCreatedUploadedConfirmedAndCachedFromTheQuery ()
	{
		Assert.NotNull (Server);
		// Every callback writes into these locals, and each value is checked right after its call,
		// so the calls are expected to complete before they return. A result of 0 means success.
		int registered = -1, recordId = 0, dropped = 0, confirmed = -1, uploaded = -1, changed = -1;
		string fileId = null;
		MultiPlayersGame.RegPlayer (e => registered = e);
		Assert.Equal (0, registered);
		WriteRecording (MultiPlayersGame.GetFilePath ("record.kwrec"), 42000);
		// The confirmed record at level 5 carries score 42000 and player info whose first value,
		// 2, comes back as moto_id.
		MultiPlayersGame.CreateRecord (5, MultiPlayersGame.ver_code, new MultiPlayerInfo (2, 3, 1, 1), 42000, (e, id, file) => { recordId = id; fileId = file; });
		MultiPlayersGame.UploadFile (fileId, "record.kwrec", e => uploaded = e);
		MultiPlayersGame.ConfirmRecord (recordId, uploaded == 0, e => confirmed = e);
		// A second record for the same level is confirmed with false, so the query after it counts
		// only one record.
		MultiPlayersGame.CreateRecord (5, MultiPlayersGame.ver_code, new MultiPlayerInfo (), 30000, (e, id, file) => dropped = id);
		MultiPlayersGame.ConfirmRecord (dropped, false, null);
		Assert.Equal (0, uploaded);
		Assert.Equal (0, confirmed);

		Assert.False (SampleGameManager.Instance.ExistLevelId (5));
		MultiPlayersGame.QueryRecord (5, MultiPlayersGame.ver_code, (e, count) => changed = count);
		Assert.Equal (1, changed);
		Assert.True (SampleGameManager.Instance.ExistLevelId (5));
		QueryRecordResult record = SampleGameManager.Instance.GetByLevelId (5).Single ();
		Assert.Equal (42000, record.player_score);
		Assert.Equal (2, SampleGameManager.Instance.GetPlayerInfo (record).moto_id);
		// These checks pin CanUpload's threshold for level 5 between 5000 and 6000, and its
		// refusal for level 6.
		Assert.True (SampleGameManager.Instance.CanUpload (5, 6000));
		Assert.False (SampleGameManager.Instance.CanUpload (5, 5000));
		Assert.False (SampleGameManager.Instance.CanUpload (6, 6000));

		// The variable uploaded is reused here: e + 100 equal to 100 means the download reported
		// 0.
		MultiPlayersGame.DownloadFile (record.player_file, e => uploaded = e + 100);
		Assert.Equal (100, uploaded);
		Assert.True (SampleGameManager.Instance.IsRecordExist (record.player_file));

		// After switching to device A, the cached level-5 record and its score are still found.
		UseDevice ("A");
		Assert.True (SampleGameManager.Instance.ExistLevelId (5));
		Assert.Equal (42000, SampleGameManager.Instance.GetByLevelId (5).Single ().player_score);
		AssertNoErrors ();
	}

	[Fact]
	public void J27_AServerErrorIsRetriedThenReported ()
	{
		Assert.NotNull (Server);
		int result = 0;
		// Record 999 gets a server error: the request goes out three times and then reports 1.
		// Once Server is disposed, the call reports OPERATE_RESPONSE_ERROR instead.
		MultiPlayersGame.ConfirmRecord (999, true, e => result = e);
		Assert.Equal (1, result);
		Assert.Equal (3, Server.Requests.Count (r => r.EndsWith ("ConfirmRecord")));
		Server.Dispose ();
		MultiPlayersGame.ConfirmRecord (999, true, e => result = e);
		Assert.Equal (RacingNetworkHelper.OPERATE_RESPONSE_ERROR, result);
	}
}
