/*
 * Tests the world picker and level map on the home page, then the level dialog, unlock, skip and
 * suggestion panels. They check saved progress, spent currency and which scene loads. Map provides
 * four level prefabs and saves results for levels 1 to 3 and 11. It then marks the tutorial done,
 * registers both scenes and loads home. Level and Star look up a level's button and star sprite on
 * the map. Several tests then open a level's panel and click its buttons.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : World
{
	void Map ()
	{
		Assert.NotNull (Server);
		RacePrefabs (4);
		// LevelModel takes stars and then a time. Level 3's 62345 is shown as "01:02:345" in J8:
		// 62 s is 1 min 2 s, followed by 345.
		GameDataManger.SaveLevel (1, new LevelModel (3, 30000));
		GameDataManger.SaveLevel (2, new LevelModel (2, 40000));
		GameDataManger.SaveLevel (3, new LevelModel (1, 62345));
		GameDataManger.SaveLevel (11, new LevelModel (0, 0));
		GameData.SetBool (GameKey.NewbieStatus.ToString (), false);
		RegisterHomePage (services: false);
		RegisterGamePlay ();
		LoadHomePage ();
	}

	/// <summary>
	/// Levels up to 40 sit under mapBtn1 and later ones under mapBtn2, so Level (41) searches
	/// mapBtn2.
	/// </summary>
	LevelUI Level (int n) { return (n <= 40 ? map.mapBtn1 : map.mapBtn2).transform.FindChild ("Level" + n).GetComponent<LevelUI> (); }
	UISprite Star (int level, int s) { return Level (level).transform.FindChild ("Button/Star/Star" + s).GetComponent<UISprite> (); }

	void OpenMap ()
	{
		UICamera.Click (home.singlePlayer);
		Engine.Run (1.1f);
	}

	[Fact]
	public void J7_TheWorldsOpenAtTheLastLevelAndTheMapDrawsEachLevelAndMovesTheBike ()
	{
		Map ();
		// The worlds panel is switched on directly. World 2 is locked, and World1 opens level
		// group 0 with only the right arrow; two Rights reach the last group, where the right
		// arrow hides.
		worlds.gameObject.SetActive (true);
		Assert.True (worlds.scene2.transform.FindChild ("Lock").gameObject.activeSelf);
		Click (worlds, "World1");
		Engine.Run (0.3f);
		Assert.True (worlds.levelPlane.activeSelf);
		Assert.True (worlds.lvGroup [0].activeSelf && !worlds.left.activeSelf && worlds.right.activeSelf);
		Click (worlds, "Right");
		Assert.True (worlds.lvGroup [1].activeSelf && worlds.left.activeSelf);
		Click (worlds, "Right");
		Assert.False (worlds.right.activeSelf);

		OpenMap ();
		Assert.True (map.gameObject.activeSelf);
		// Level 1 (3 stars) shows three level_star_2 sprites. Level 3 (1 star) lights only the
		// first.
		Assert.True (new[] { 1, 2, 3 }.All (s => Star (1, s).spriteName == "level_star_2"));
		Assert.Equal (new[] { "level_star_2", "level_star_1", "level_star_1" }, new[] { 1, 2, 3 }.Select (s => Star (3, s).spriteName));
		// The label is zero-padded to two digits.
		Assert.Equal ("04", Level (4).transform.FindChild ("Button/LvNum").GetComponent<UILabel> ().text);
		// Level 5, which has no result, gets level_an_3 with its stars off, and level 41 gets
		// level_an_4. Clicking level 5 opens no dialog.
		Assert.Equal ("level_an_3", Level (5).transform.FindChild ("Button").GetComponent<UIButton> ().normalSprite);
		Assert.False (Star (5, 1).enabled);
		Assert.Equal ("level_an_4", Level (41).transform.FindChild ("Button").GetComponent<UIButton> ().normalSprite);

		UICamera.Click (Level (5).transform.FindChild ("Button").gameObject);
		Engine.Run (1);
		Assert.False (map.detail.activeSelf);
		UICamera.Click (Level (4).transform.FindChild ("Button").gameObject);
		Engine.Run (2.5f);
		Assert.Equal (4, GameConfig.currentLevel);
		Assert.True (map.detail.activeSelf);
		Assert.Equal (4, map.detail.GetComponent<LevelDetailUI> ().levelValue);
		GameObject bike = map.transform.FindChild ("Map").GetChild (1).gameObject;
		// The bike sits at map1Vector [3] for level 4; the array is zero-based, one entry per
		// level.
		Assert.Equal (map.map1Vector [3], bike.transform.localPosition);

		map.detail.SetActive (false);
		// Reaching level 12 takes the UFO. After 5 s the bike is at map1Vector [11] with scale
		// (2.5, 2, 2.5), and the UFO hangs at y 40 above that point.
		UICamera.Click (Level (12).transform.FindChild ("Button").gameObject);
		Engine.Run (5);
		Assert.Equal (12, GameConfig.currentLevel);
		Assert.Equal (map.map1Vector [11], bike.transform.localPosition);
		Assert.Equal (new Vector3 (2.5f, 2, 2.5f), bike.transform.localScale);
		Assert.Equal (new Vector3 (map.map1Vector [11].x, 40, map.map1Vector [11].z), map.ufo.transform.position);
		Assert.True (map.detail.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void J7_ABeatenBossIsShownLitAndDances ()
	{
		// Boss 1 is saved as beaten before the load, so bossRac [1] is lit (0.58 grey) and bossRac
		// [0] stays dark (0.2).
		GameData.SetBool (GameKey.BossStatus.ToString () + 1, true);
		Map ();
		OpenMap ();
		Assert.Equal (new Color (0.58f, 0.58f, 0.58f), map.bossRac [1].bossMaterial.color);
		Assert.Equal (new Color (0.2f, 0.2f, 0.2f), map.bossRac [0].bossMaterial.color);
		// Smoke saves boss 0 as beaten and starts its dance, which has ended after 5.1 s.
		map.bossRac [0].Smoke ();
		Assert.True (GameData.GetBool (GameKey.BossStatus.ToString () + 0));
		Assert.True (map.bossRac [0].GetComponent<Animator> ().GetBool ("IsDance"));
		Engine.Run (5.1f);
		Assert.False (map.bossRac [0].GetComponent<Animator> ().GetBool ("IsDance"));
	}

	[Fact]
	public void J8_TheLevelDialogShowsTheResultAndGoSpendsHeartsAndLoadsTheRace ()
	{
		Map ();
		RacePrefabs (3);
		OpenMap ();
		UICamera.Click (Level (3).transform.FindChild ("Button").gameObject);
		Engine.Run (2);
		LevelDetailUI detail = map.detail.GetComponent<LevelDetailUI> ();
		Assert.Equal ("01:02:345", detail.time.text);
		// Level 3's single star lights star1 white and leaves the other two gray.
		Assert.Equal (new[] { Color.white, Color.gray, Color.gray }, new[] { detail.star1.color, detail.star2.color, detail.star3.color });

		// At 1 Power, Go refuses to start. The dialog asks 29 jewels, the price it shows for
		// refilling from 1 to 30.
		GameDataManger.CurrentPlayerInfo.Power = 1;
		Click (detail, "Go");
		Assert.True (dialog.noHeartDialog.activeSelf);
		Assert.Equal (1, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal ("29", dialog.noHeartDialog.GetComponent<HeartEmpty> ().jewelValue.text);
		// Without hearts, the empty-heart dialog buys them with jewels; without jewels it opens the store.
		Click (dialog.noHeartDialog, "AddHeartOK");
		Frames ();
		Assert.True (store.gameObject.activeSelf);
		// With 30 jewels, paying 29 leaves 1 and refills Power to 30.
		GameDataManger.CurrentPlayerInfo.jewels = 30;
		Engine.Run (0.3f);
		Click (detail, "Go");
		Click (dialog.noHeartDialog, "AddHeartOK");
		Assert.Equal (30, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal (1, GameDataManger.CurrentPlayerInfo.jewels);
		Engine.Run (0.3f);
		Assert.False (dialog.noHeartDialog.activeSelf);
		// Go costs two hearts, 7 to 5, and saves level 3 as LevelIndex. The Loading scene then
		// GamePlay follow, one frame apart.
		GameDataManger.CurrentPlayerInfo.Power = 7;
		Click (detail, "Go");
		Assert.Equal (5, GameDataManger.CurrentPlayerInfo.Power);
		Assert.Equal (3, GameData.Get<int> (GameKey.LevelIndex.ToString ()));
		Frames ();
		Assert.Equal ("Loading", Application.loadedLevelName);
		Frames ();
		Assert.Equal ("GamePlay", Application.loadedLevelName);
		Assert.Equal (SceneMode.HighScoreSingle, SceneManager.gameMode);

		Go ();
		Input.PressKey (KeyCode.Escape);
		Frames ();
		// The pause menu's btnLevel returns to HomePage with the map open and no main camera.
		Click (GUIController.Instance.GetComponent<PlayTime> ().pauseInterface, "btnLevel");
		Frames (3);
		Assert.Equal ("HomePage", Application.loadedLevelName);
		Engine.Run (0.5f);
		Assert.True (map.gameObject.activeSelf);
		Assert.Null (Camera.main);
		AssertNoErrors ();
	}

	[Fact]
	public void J9_AJewelLevelIsUnlockedFor200Jewels ()
	{
		Map ();
		OpenMap ();
		// The UFO carries the bike to the jewel level, whose unlock dialog opens.
		UICamera.Click (Level (41).transform.FindChild ("Button").gameObject);
		Engine.Run (5);
		LevelUnlockUI unlock = map.unlock.GetComponent<LevelUnlockUI> ();
		Assert.True (unlock.gameObject.activeSelf);
		Assert.Equal (41, unlock.levelValue);
		GameDataManger.CurrentPlayerInfo.jewels = 150;
		// 150 jewels fall short: the no-money dialog opens and lvStar stays at -2.
		Click (unlock, "Unlock");
		Assert.True (dialog.noMoneyDialog.activeSelf);
		Assert.Equal (-2, GameDataManger.GetCurrentLevel (41).lvStar);
		GameDataManger.CurrentPlayerInfo.jewels = 250;
		// 250 - 200 leaves 50. lvStar becomes 0, the button turns level_an_1, and the level dialog
		// opens for 41.
		Click (unlock, "Unlock");
		Assert.Equal (50, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal (0, GameDataManger.GetCurrentLevel (41).lvStar);
		Assert.Equal ("level_an_1", Level (41).transform.FindChild ("Button").GetComponent<UIButton> ().normalSprite);
		Engine.Run (0.3f);
		Assert.False (unlock.gameObject.activeSelf);
		Assert.True (map.detail.activeSelf);
		Assert.Equal (41, map.detail.GetComponent<LevelDetailUI> ().levelValue);
	}

	[Fact]
	public void J9_ALevelIsSkippedForJewelsOrTheStoreOpens ()
	{
		Configs ();
		RacePrefabs (3, new LevelConfig { ConditionIndex = 0, TypicalTime = 60 });
		RacePrefabs (4);
		StartRace (3);
		Go ();
		// The level's task (three stars) is not met, so the finish fails the level.
		CrossFinishLine ();
		Frames ();
		Assert.True (failed.gameObject.activeSelf);
		SkipLevelBtn skip = failed.btnSkip.GetComponent<SkipLevelBtn> ();
		// Skipping is priced at 100 jewels. Without them the click opens the store.
		Assert.Equal ("x100", skip.priceLabel.text);
		UICamera.Click (skip.gameObject);
		Assert.True (gui.storeUI.activeSelf);
		GameDataManger.CurrentPlayerInfo.jewels = 100;
		// Exactly 100 jewels pay the skip: level 4 is opened (lvStar 0), made current and saved as
		// LevelIndex, and the Loading scene follows.
		UICamera.Click (skip.gameObject);
		Assert.Equal (0, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal (0, GameDataManger.GetCurrentLevel (4).lvStar);
		Assert.Equal (4, GameConfig.currentLevel);
		Assert.Equal (4, GameData.Get<int> (GameKey.LevelIndex.ToString ()));
		Frames ();
		Assert.Equal ("Loading", Application.loadedLevelName);
	}

	[Fact]
	public void J10_TheSuggestionEquipsOwnedItemsBuysMissingOnesAndStarts ()
	{
		Configs ();
		GameDataManger.SetPetStatus (3, new PetModel (1, 1));
		// Pet 3 is owned. The config suggests rider 2, bike 1 and pet 3.
		RacePrefabs (3, new LevelConfig { ConditionIndex = 0, Conditions = new[] { 3, 5, 2, 2, 0, 2, 90 }, TypicalTime = 60, SuggestRider = 2, SuggestMoto = 1, SuggestPet = 3 });
		// The same suggestions are also set on the Level3 resource's LevelConfig.
		Resources.Load<GameObject> ("Levels/Level3").GetComponent<LevelConfig> ().SuggestRider = 2;
		Resources.Load<GameObject> ("Levels/Level3").GetComponent<LevelConfig> ().SuggestPet = 3;
		StartRace (3);
		Assert.True (suggest.gameObject.activeSelf);
		// The suggestion panel holds the race at time scale 0 until btnStart.
		Assert.Equal (0, Time.timeScale);
		Assert.Equal ("Collect 3 stars", suggest.conditionLabel.text);
		Assert.Equal ("100", suggest.riderPrice.text);
		Assert.Equal ("suggest_th", suggest.riderStatusImg.spriteName);
		Assert.Equal ("suggest_dh", suggest.motoStatusImg.spriteName);
		Assert.Equal ("suggest_xz", suggest.petStatusImg.spriteName);

		// Without jewels, btnRider opens the store and leaves rider 1 in use.
		Click (suggest, "btnRider");
		Assert.True (gui.storeUI.activeSelf);
		Assert.Equal (1, GameConfig.playerIndex);
		// The race waits at time scale 0, and the store's arrow still scrolls a page.
		StoreUI raceStore = gui.storeUI.GetComponent<StoreUI> ();
		Engine.Run (0.3f);
		Click (raceStore, "CoinsDown");
		Engine.Run (0.5f);
		Assert.True (raceStore.coinsUp.activeSelf && !raceStore.coinsDown.activeSelf);
		// 120 - 100 leaves 20. Rider 2 is bought and selected, and btnPet then picks the owned pet
		// 3 without cost.
		GameDataManger.CurrentPlayerInfo.jewels = 120;
		Click (suggest, "btnRider");
		Assert.Equal (20, GameDataManger.CurrentPlayerInfo.jewels);
		Assert.Equal (1, GameDataManger.GetRiderStatus (2).status);
		Assert.Equal (2, GameDataManger.GetRiderIndex ());
		Click (suggest, "btnPet");
		Assert.Equal (3, GameDataManger.GetPetIndex ());
		// Start clears SuggestUI.isFirst, puts the rider 2 model on the race bike, closes the
		// panel and restores time scale 1.
		Click (suggest, "btnStart");
		Assert.False (SuggestUI.isFirst);
		Frames ();
		Assert.NotNull (SceneManager.moto.transform.FindChild ("MotoBody/Player2(Clone)"));
		Assert.False (suggest.gameObject.activeSelf);
		Assert.Equal (1, Time.timeScale);
		AssertNoErrors ();
	}
}
