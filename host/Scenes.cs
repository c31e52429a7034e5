// The engine's part: the game's scenes (HomePage, Loading, GamePlay), its config objects and the
// prefabs that Resources holds, built in code as the editor would have saved them. Only the objects
// that the game's classes look up or are wired to (their inspector fields) are made; Fill gives a
// behaviour's null public GameObject and Component fields blank children, as a scene would: the
// labels, bars and inputs that the code fills in are shown, what the code shows itself is hidden.
// Each button stands under the name its handler's switch expects and is wired as the scene's NGUI
// event would be (Button, Touch). Missing art is a blank placeholder. The start and the tests build
// their scenes here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builders here run when the engine loads their scene, not when they are registered. Each run
/// reassigns the static fields below, so after a reload they point at the newest objects, and
/// references kept from an earlier load refer to the old ones.
/// </summary>
public class Scenes
{
	// The HomePage scene's objects, as last built.
	public static TitleUI title;
	/// <summary>
	/// The title's "Start" child, whose UIButton onClick calls TitleUI.StartGame; clicking this
	/// object is how the intro is left for the home menu.
	/// </summary>
	public static GameObject startButton;
	public static HomePageUI home;
	public static DialogUI dialog;
	public static TipsUI tipsUI;
	public static RankingLabelUI rank;
	public static PlayerInfoUI header;
	public static TimerTask timer;
	public static HeartTimer heartTimer;
	public static SceneSelectUI worlds;
	public static SinglePlayerUI map;
	public static SettingUI setting;
	public static HomepageSoundManager sounds;
	public static NewbieUI newbie;
	public static RewardUI reward;
	public static StoreUI store;
	public static SelectUI select;
	public static BounsUI bonus;
	public static DailyRewardUI calendar;
	public static MissionUI missions;
	public static ChallengeUI challenges;

	// The GamePlay scene's objects, as last built.
	public static GameObject camera;
	/// <summary>
	/// The "Scene Manager" root carries GUIController, SceneManager and PlayTime, and every race
	/// panel sits under it. BuildGamePlay keeps it inactive until its last line, so none of these
	/// behaviours wake half wired.
	/// </summary>
	public static GameObject sceneManagerObject;
	public static SceneManager sceneManager;
	public static GUIController gui;
	public static PlayUI playUI;
	public static SuggestUI suggest;
	public static Finished finished;
	public static Failed failed;
	public static SimpleSelectUIManager picker;

	/// <summary>Registers every scene of the build and the prefabs of all 80 levels.</summary>
	public static void Register ()
	{
		// These two calls only hand builders to the engine; no scene object exists until a scene
		// loads. The level loop and RidePrefabs, by contrast, make and register their prefabs
		// right away.
		RegisterHomePage ();
		RegisterGamePlay ();
		// Each level from 1 to 80 is registered as "Levels/Level" plus its number, with the
		// default task and no track pieces.
		for (int level = 1; level <= 80; level++) Level (level);
		RidePrefabs ();
	}

	/// <summary>Config objects with 10 bikes (from bike 2 on, in turn: gold, jewels or badges, a jewel
	/// trial, jewels only), 9 riders, 7 pets of 5 levels, 80 levels and two jewel packs.</summary>
	public static void Configs ()
	{
		// The root stays inactive while the seven components are added and their lists assigned.
		// They wake only at SetActive(true) at the end, when every list is already filled.
		var root = new GameObject ("Configs");
		root.SetActive (false);
		var moto = root.AddComponent<MotoConfig> ();
		// The values per bike are i times the base prices, CanTryOut = (i + 2) % 4 and
		// upgradeCostType = i % 2. For bike 3 that is 3000 gold, 300 jewels, 30 badges, CanTryOut
		// 1 and upgradeCostType 1. Bikes 1 to 4 get CanTryOut 3, 0, 1 and 2, and then the cycle
		// repeats.
		moto._motoPropertys = Enumerable.Range (1, 10).Select (i => new MotoProperty {
			Name = "Moto" + i, GoldPrice = 1000 * i, JewelsPrice = 100 * i, BadgePrice = 10 * i, CanTryOut = (i + 2) % 4,
			upgradeCostType = i % 2, upgradePriceInc = new[] { 100, 200, 300, 400 }
		}).ToList ();
		var rider = root.AddComponent<RiderConfig> ();
		// Riders alternate currencyType by i % 2, so odd riders get 1 and even riders get 0. Rider
		// 4, for example, costs 2000 gold or 200 jewels.
		rider._riderPropertys = Enumerable.Range (1, 9).Select (i => new RiderProperty {
			Name = "Rider" + i, speed = 1, GoldPrice = 500 * i, JewelsPrice = 50 * i, currencyType = i % 2
		}).ToList ();
		var pet = root.AddComponent<PetConfig> ();
		// Each pet gets three abilities, for l = 1 to 3, with Speed l and AddLife l / 3. By
		// integer division AddLife is 0, 0 and 1, so only the third ability adds a life.
		pet._petPropertys = Enumerable.Range (1, 7).Select (i => new PetProperty {
			Name = "Pet" + i, GoldPrice = 800 * i, JewelsPrice = 80 * i, currencyType = i % 2, upgradeCostType = i % 2,
			upgradePriceInc = new[] { 100, 200 },
			ability = Enumerable.Range (1, 3).Select (l => new PetAbility { Speed = l, AddLife = l / 3 }).ToList ()
		}).ToList ();
		var multi = root.AddComponent<MultiGameConfig> ();
		// There are two sites with one level per difficulty: site 0 uses levels 1, 2 and 3, and
		// site 1 uses 41, 42 and 43. All six are among the 80 levels that Register makes.
		multi.siteLevels = new[] {
			new SiteLevel { easyLevels = new[] { 1 }, normalLevels = new[] { 2 }, hardLevels = new[] { 3 } },
			new SiteLevel { easyLevels = new[] { 41 }, normalLevels = new[] { 42 }, hardLevels = new[] { 43 } }
		};
		var bonus = root.AddComponent<BounsConfig> ();
		// Seven days of bonus: even days get rewardTyep 1 and odd days 0, and rewardNum is 100
		// times the day. Day 7 therefore gives 700 with type 0, and its icon names are "day7" and
		// "future7".
		bonus._bouns = Enumerable.Range (1, 7).Select (d => new BounsModel { rewardTyep = d % 2 == 0 ? 1 : 0, rewardNum = 100 * d, icon = "day" + d, futureIcon = "future" + d }).ToList ();
		var challenges = root.AddComponent<ChallengeModel> ();
		// One challenge item is made per ChallengeType value, read from the enum, so a new enum
		// value gets its own item with Score 5 and an icon named "icon_" plus the value.
		challenges.ChallengeItems = Enum.GetValues (typeof(ChallengeType)).Cast<ChallengeType> ().Select (t => new ChallengeItem { ChallengeType = t, Score = 5, icon = "icon_" + t }).ToList ();
		// All three challenge kinds point at level 3. The skills challenge asks for one Back.
		challenges.levelConfig = new ChallengeConfig {
			wildRider = new[] { 3 }, safeDrive = new[] { 3 },
			talentOfSkills = new[] { new ChallengeLevel { level = 3, subType = ChallengeLevel.SubType.Back, count = 1 } }
		};
		var boss = root.AddComponent<BossDialogConfig> ();
		// Eight boss dialogs are made, for indexes 0 to 7, matching the eight BossRac objects that
		// SinglePlayerPanels puts on the map. Each names boss 0 and has one line for start, finish
		// and failure.
		boss._bossDialogs = Enumerable.Range (0, 8).Select (i => new BossDialog {
			StartBossIndex = new List<int> { 0 }, StartWords = new List<string> { "BossStart" },
			FinishBossIndex = new List<int> { 0 }, FinishWords = new List<string> { "BossFinish" },
			FailedBossIndex = new List<int> { 0 }, FailedWords = new List<string> { "BossFailed" }
		}).ToList ();
		// The root is activated only after all seven config components hold their data.
		root.SetActive (true);
		// This object is active when ProductConfig is added, unlike the Configs root, so the
		// component has already woken when productAttribute is assigned. The names pay1 and pay2
		// match the jewel list's buttons that Store makes.
		var products = new GameObject ("ProductConfig").AddComponent<ProductConfig> ();
		products.productAttribute = new List<ProductAttribute> {
			new ProductAttribute { ProductName = ProductName.pay1, Name = "200 jewels", IABPaycode = "jewel_200", Price = "0.99", PriceCNY = "6", jewelNum = 200 },
			new ProductAttribute { ProductName = ProductName.pay2, Name = "520 jewels", IABPaycode = "jewel_520", Price = "1.99", PriceCNY = "12", jewelNum = 520 }
		};
	}

	/// <summary>The level prefab (start, end, checkpoints, finish line; a 60 s level paying 100 gold
	/// and 50 exp whose task, at most two deaths, a blank track can meet), with the given task and
	/// track pieces.</summary>
	static void Level (int level, LevelConfig config = null, Action<GameObject> track = null)
	{
		// The prefab is kept inactive, so its Destination and any track pieces stay dormant while
		// it is held in Resources.
		var lv = new GameObject ("Level" + level);
		lv.SetActive (false);
		LevelConfig lc = lv.AddComponent<LevelConfig> ();
		lc.TypicalTime = 60;
		lc.Gold = 100;
		lc.Exp = 50;
		// ConditionIndex 5 selects Conditions[5], which is 2 in this default array.
		lc.Conditions = new[] { 3, 5, 2, 2, 0, 2, 90 };
		lc.ConditionIndex = 5;
		// A passed config replaces the task index and TypicalTime, even a TypicalTime of 0. Its
		// Conditions are used only when they are not null. Gold and Exp stay 100 and 50 either
		// way.
		if (config != null) {
			lc.ConditionIndex = config.ConditionIndex;
			lc.Conditions = config.Conditions ?? lc.Conditions;
			lc.TypicalTime = config.TypicalTime;
		}
		// The track runs along z: start at 0, end at 400, and the finish trigger at 390, ten units
		// before the end.
		Child (lv, "scene1-start").transform.position = new Vector3 (0, 0, 0);
		Child (lv, "scene2-end").transform.position = new Vector3 (0, 0, 400);
		Child (lv, "RecordPoints");
		GameObject finish = Child (lv, "Destination");
		// A trigger collider does not block the bike; it only reports overlaps to the Destination
		// added next.
		finish.AddComponent<BoxCollider> ().isTrigger = true;
		finish.AddComponent<Destination> ();
		finish.transform.position = new Vector3 (0, 0, 390);
		// The track callback runs on the still-inactive level before registration, so whatever it
		// adds becomes part of the prefab.
		if (track != null) track (lv);
		Resources.Register ("Levels/Level" + level, lv);
	}

	/// <summary>The level, backdrop, bike, rider and pet prefabs of a race, as Resources holds them.</summary>
	public static void RacePrefabs (int level, LevelConfig config = null, Action<GameObject> track = null)
	{
		// The level is registered under the same "Levels/Level" path as Register's loop, this time
		// with the given task and track, and then the shared ride prefabs are registered again.
		Level (level, config, track);
		RidePrefabs ();
	}

	/// <summary>The backdrop, bike, rider, pet and checkpoint-icon prefabs that every level uses.</summary>
	static void RidePrefabs ()
	{
		// The backdrop is an empty object.
		Resources.Register ("Scenes/Scene1", new GameObject ("Scene1"));
		for (int i = 1; i <= 9; i++) {
			// There are nine riders, each with an Animator and a "Player" child holding a
			// MeshRenderer. Their paths, Charactors/Player1 to Player9, match the nine RiderConfig
			// entries.
			var rider = new GameObject ("Player" + i, typeof(Animator));
			Child<MeshRenderer> (rider, "Player");
			Resources.Register ("Charactors/Player" + i, rider);
		}
		// There are ten bikes, at Moto/Moto1 to Moto/Moto10, one per MotoConfig entry.
		for (int i = 1; i <= 10; i++) Resources.Register ("Moto/Moto" + i, Moto (i));
		// The pet root stays inactive while PetController is wired to its Movable transform, the
		// root's Animator and the Animator on a child of Movable.
		var petRoot = new GameObject ("pet");
		petRoot.SetActive (false);
		PetController pc = petRoot.AddComponent<PetController> ();
		pc.movable = Child (petRoot, "Movable").transform;
		pc.rootAnimator = petRoot.AddComponent<Animator> ();
		pc.petAnimator = Child<Animator> (pc.movable.gameObject, "PetAnimator");
		Resources.Register ("Pets/pet", petRoot);
		// Seven pets at three levels give 21 model prefabs, such as Pets/pet4_2 for pet 4 at level
		// 2.
		for (int i = 1; i <= 7; i++)
			for (int l = 1; l <= 3; l++)
				Resources.Register ("Pets/pet" + i + "_" + l, new GameObject ("pet" + i + "_" + l, typeof(MeshRenderer)));
		// The coin has a trigger sphere, a visible "GameObject" child with a MeshRenderer, and a
		// hidden "Glow" child.
		var coin = new GameObject ("CM_Goldcoin", typeof(GoldcoinObject));
		coin.AddComponent<SphereCollider> ().isTrigger = true;
		Child<MeshRenderer> (coin, "GameObject");
		Child (coin, "Glow", false);
		Resources.Register ("QuestItems/CM_Goldcoin", coin);
		var icon = new GameObject ("RecordPointIcon", typeof(UISprite));
		Resources.Register ("others/RecordPointIcon", icon);
	}

	/// <summary>
	/// Tags are set at three depths. The root is "MotoRoot", the body is "Moto", and the
	/// PlayerCollider under the body is "Player". The controller gets the body's Rigidbody and the
	/// transforms of the wheels, the forks and the player collider.
	/// </summary>
	static GameObject Moto (int index)
	{
		var moto = new GameObject ("Moto" + index);
		// The bike is inactive while Motorcycle_Controller and TransformRec are added and wired,
		// so they wake only once a copy is activated.
		moto.SetActive (false);
		moto.AddComponent<AudioSource> ();
		moto.tag = "MotoRoot";
		GameObject body = Part (moto, "MotoBody", typeof(BoxCollider));
		body.tag = "Moto";
		body.AddComponent<BodyCollision> ();
		Child (body, "MotoFire", false);
		GameObject front = Part (moto, "FrontWheel", typeof(SphereCollider));
		front.AddComponent<WheelCollision> ();
		GameObject rear = Part (moto, "RearWheel", typeof(SphereCollider));
		rear.AddComponent<WheelCollision> ();
		GameObject frontFork = Part (moto, "FrontFork", typeof(WheelCollider));
		GameObject rearFork = Part (moto, "RearFork", typeof(WheelCollider));
		Part (moto, "FrontAbsorber", typeof(BoxCollider));
		Part (moto, "RearAbsorber", typeof(BoxCollider));
		GameObject playerCollider = Child (body, "PlayerCollider");
		playerCollider.tag = "Player";
		playerCollider.AddComponent<CapsuleCollider> ();
		var mc = moto.AddComponent<Motorcycle_Controller> ();
		// The Rigidbody that Part added to MotoBody is the one handed to the controller.
		mc.body = body.rigidbody;
		mc.frontWheel = front.transform;
		mc.rearWheel = rear.transform;
		mc.frontFork = frontFork.transform;
		mc.rearFork = rearFork.transform;
		mc.PlayerCollider = playerCollider.transform;
		moto.AddComponent<TransformRec> ();
		// The bike starts at z = 10, between the level's start at 0 and its finish at 390.
		moto.transform.position = new Vector3 (0, 0.5f, 10);
		return moto;
	}

	/// <summary>
	/// A bike part is a child with a Rigidbody, a collider of the given type and a MeshRenderer.
	/// The collider is passed as a Type so that one helper serves box, sphere and wheel colliders.
	/// </summary>
	static GameObject Part (GameObject moto, string name, Type collider)
	{
		GameObject part = Child (moto, name);
		part.AddComponent<Rigidbody> ();
		part.AddComponent (collider);
		part.AddComponent<MeshRenderer> ();
		return part;
	}

	/// <summary>Registers the GamePlay scene (and Loading): the camera with its sound manager, and
	/// the Scene Manager object with SceneManager, GUIController, PlayTime and their panels.</summary>
	public static void RegisterGamePlay ()
	{
		// The Loading scene has three hidden riders, r0 to r2, with one colour each. BGB was
		// created by Make's Fill, so it already exists when its material is set.
		Engine.RegisterScene ("Loading", () => {
			var loading = Make<LoadingSceneManager> ();
			loading.rider = new[] { Child (loading.gameObject, "r0", false), Child (loading.gameObject, "r1", false), Child (loading.gameObject, "r2", false) };
			loading.shaderColor = new[] { Color.red, Color.green, Color.blue };
			loading.BGB.material = new Material (Shader.Find ("Unlit"));
			loading.gameObject.SetActive (true);
		});
		// The method group is stored, so every load of GamePlay rebuilds the scene from scratch
		// and reassigns the static fields.
		Engine.RegisterScene ("GamePlay", BuildGamePlay);
	}

	static void BuildGamePlay ()
	{
		// The camera stays inactive until near the end of BuildGamePlay and is activated just
		// before the Scene Manager.
		camera = new GameObject ("Main Camera", typeof(Camera), typeof(Skybox)) { tag = "MainCamera" };
		camera.SetActive (false);
		camera.AddComponent<SmoothFollow> ();
		// The sound manager is set active here, but it only runs once its parent camera is
		// activated.
		MotoSoundManager sound = Make<MotoSoundManager> ("Sound Manager", camera);
		sound.gameObject.SetActive (true);

		sceneManagerObject = new GameObject ("Scene Manager");
		sceneManagerObject.SetActive (false);
		var fire = Make<FireWorkManager> ("FireWorks", sceneManagerObject);
		// The five fireworks are held by the FireWorkManager and are also registered in Resources
		// as fireworks/Firework0 to Firework4.
		fire.fireworks = Enumerable.Range (0, 5).Select (i => new GameObject ("Firework" + i)).ToArray ();
		foreach (GameObject firework in fire.fireworks) Resources.Register ("fireworks/" + firework.name, firework);
		fire.gameObject.SetActive (true);
		MultiPlayersName names = Make<MultiPlayersName> ("Names", sceneManagerObject);
		Fill (Child<FollowPlayer> (names.gameObject, "Player1"));
		Fill (Child<FollowPlayer> (names.gameObject, "Player2"));
		names.gameObject.SetActive (true);
		// The three behaviours share one object. soundManager is assigned before Fill, so Fill
		// leaves it and creates only the still-empty fields, such as shadow, which gets its
		// components next.
		gui = sceneManagerObject.AddComponent<GUIController> ();
		sceneManager = sceneManagerObject.AddComponent<SceneManager> ();
		PlayTime time = sceneManagerObject.AddComponent<PlayTime> ();
		sceneManager.soundManager = sound;
		Fill (sceneManager);
		sceneManager.skyboxes = new[] { new Material (Shader.Find ("Skybox")) };
		sceneManager.shadow.AddComponent<ChangeOrthographicSize> ();
		sceneManager.shadow.AddComponent<Projector> ();
		Fill (time);
		// timeInterface is the Scene Manager object itself, not a child.
		gui.timeInterface = sceneManagerObject;
		// HUD must run before Fill(gui). It sets playInterface, leftBtn, rightBtn and useGasBtn,
		// which Fill then skips, so those wired buttons are kept. The child paths added next sit
		// under objects that Fill has just created.
		HUD ();
		Fill (gui);
		// A path with '/' makes each missing step: "Life Bar/LifeCount" creates Life Bar and then
		// LifeCount beneath it.
		Child<UILabel> (gui.playInterface, "Life Bar/LifeCount");
		Child<UISprite> (gui.useGasBtn.gameObject, "BackgroundImg");
		Child<UILabel> (gui.savemeInterface, "price");
		Child<UISprite> (gui.savemeInterface, "Jewel");
		Child<UILabel> (gui.payFailedInterface, "message");
		Child<UILabel> (gui.creatGameInterface, "yourSprite/yourscore");
		Child (gui.creatGameInterface, "yourSprite/yournotfinish");
		// GameDialogs wires buttons under gui's interface objects, so it needs them from
		// Fill(gui).
		GameDialogs ();
		// The boss dialog gets a Next button and a single hidden boss, Boss0.
		BossDialogUI boss = gui.bossDialogInterface.AddComponent<BossDialogUI> ();
		boss.gui = gui;
		Fill (boss);
		Button (boss.gameObject, "btnNext", boss.btnNextClick);
		boss.Bosses = new[] { Child (boss.gameObject, "Boss0", false) };
		// Finished gets eight buttons routed to its BtnClick by name before Fill, so Fill leaves
		// the objects they created alone.
		finished = gui.finishInterface.AddComponent<Finished> ();
		finished.sceneManager = sceneManager;
		foreach (string b in new[] { "SelRider", "SelMoto", "AddCoins", "AddJewel", "btnMenu", "btnLevel", "btnReplay", "btnNext" })
			Button (finished.gameObject, b, finished.BtnClick);
		Fill (finished);
		// Child<T> makes the three stars active, and the next line hides them.
		finished.stars = new[] { Child<UISprite> (gui.finishInterface, "Star1"), Child<UISprite> (gui.finishInterface, "Star2"), Child<UISprite> (gui.finishInterface, "Star3") };
		foreach (UISprite star in finished.stars) star.gameObject.SetActive (false);
		// The Failed panel's task icon is made here, before Fill, so Fill does not replace it.
		failed = gui.failedInterface.AddComponent<Failed> ();
		// Each panel shows its task icon in a row of its own, which the panel hides for a task it
		// does not show.
		failed.TaskIcon = Child<UISprite> (gui.failedInterface, "Task/TaskIcon");
		foreach (string b in new[] { "SelRider", "SelMoto", "AddCoins", "AddJewel", "btnMenu", "btnLevel", "btnReplay" })
			Button (failed.gameObject, b, failed.BtnClick);
		// btnPlayAds and btnNext are assigned before Fill so that Fill keeps these wired buttons
		// instead of making blank ones.
		failed.btnPlayAds = Button (failed.gameObject, "btnPlayAds", failed.BtnClick);
		failed.btnNext = Button (failed.gameObject, "btnNext", failed.BtnClick).transform;
		Fill (failed);
		// This is the same ad zone that AskPlayAdsUI gets below.
		failed.zoneIdKey = ADCAdManager.PlaySceneAdZone;
		// btnSkip was created inactive by Fill; it gets SkipLevelBtn and a Price label and is then
		// shown.
		var skip = failed.btnSkip.gameObject.AddComponent<SkipLevelBtn> ();
		skip.priceLabel = Child<UILabel> (skip.gameObject, "Price");
		skip.gameObject.SetActive (true);
		// The save-me panel: revive, decline, and the video that revives (not the Failed panel's
		// btnPlayAds, which AskIfPlayAds tells apart by its name).
		var saveMe = gui.savemeInterface.AddComponent<SaveMeUI> ();
		// The save-me buttons call GUIController's handlers, not SaveMeUI's.
		Button (saveMe.gameObject, "btnSaveMe", gui.SaveMe);
		Button (saveMe.gameObject, "btnNotSaveMe", gui.NotSaveMe);
		// btnVideo is stored as SaveMeUI.btnPlayAds before Fill, so Fill keeps it.
		saveMe.btnPlayAds = Button (saveMe.gameObject, "btnVideo", gui.AskIfPlayAds);
		Fill (saveMe);
		AskPlayAdsUI ask = gui.askPlayAdsInterface.AddComponent<AskPlayAdsUI> ();
		ask.guiController = gui;
		ask.zoneIdKey = ADCAdManager.PlaySceneAdZone;
		Button (ask.gameObject, "btnYes", ask.BtnClick);
		Button (ask.gameObject, "btnNo", ask.BtnClick);
		// Make fills the race's TipsUI, including its rewardUi. That RewardUI's own fields are
		// then filled in turn.
		TipsUI tips = Make<TipsUI> ("Tips", sceneManagerObject);
		Child<UISprite> (tips.tips, "Icon");
		Child<UILabel> (tips.tips, "Value");
		Fill (tips.rewardUi);
		tips.gameObject.SetActive (true);
		// The race store is wired to GUIController. Fill skips dialog, playerInfo and
		// homepagePlane, which belong to the home page, so in the race those fields stay null.
		StoreUI raceStore = gui.storeUI.AddComponent<StoreUI> ();
		raceStore.guiControllerl = gui;
		raceStore.tips = tips;
		raceStore.GiftBgInPlayGame = gui.GiftDialogMask;
		Store (raceStore);
		Fill (raceStore, "dialog", "playerInfo", "homepagePlane");
		// The store's gift-code and pay notices close with their OK.
		Button (gui.giftCodeInterface, "btnOK", raceStore.BtnClick);
		Button (gui.payInterface, "btnOK", raceStore.BtnClick);
		var buyGas = gui.buyGasInterface.AddComponent<BuyGas> ();
		Fill (buyGas);
		var buyPower = gui.buyPowerInterface.AddComponent<BuyPower> ();
		Fill (buyPower);
		// Both purchase panels get btnBuy and Back, each routed to that panel's own ButtonClick.
		foreach (string b in new[] { "btnBuy", "Back" }) {
			Button (buyGas.gameObject, b, buyGas.ButtonClick);
			Button (buyPower.gameObject, b, buyPower.ButtonClick);
		}
		// The pause panel, with the settings, whose replay and level buttons follow the game mode.
		PauseUI pause = time.pauseInterface.AddComponent<PauseUI> ();
		foreach (string b in new[] { "Back", "btnResume", "btnMenu", "btnLevel", "btnReplay", "btnNext" }) Button (pause.gameObject, b, pause.BtnClick);
		Child<UISprite> (time.pauseInterface, "btnReplay/Background");
		Settings (time.pauseInterface.AddComponent<SettingUI> ());
		// Where the track's skill tips appear (DisplaySkillTipTrigger).
		Child (sceneManagerObject, "Anchor");
		var replayEnd = gui.replayFinishInterface.AddComponent<ReplayFinishUI> ();
		Button (replayEnd.gameObject, "btnMenu", replayEnd.BtnClick);
		Button (replayEnd.gameObject, "btnReplay", replayEnd.BtnClick);
		// btnResume holds a UISprite added to the button's object, not the UIButton.
		replayEnd.btnResume = Button (replayEnd.gameObject, "btnResume", replayEnd.BtnClick).gameObject.AddComponent<UISprite> ();
		Fill (replayEnd);
		Fill (gui.multipleResultInterface.AddComponent<MultipleResultUI> ());
		// These panels are activated now, but they wake only with the Scene Manager on the last
		// line.
		gui.finishInterface.SetActive (true);
		gui.failedInterface.SetActive (true);
		playUI = gui.playInterface.AddComponent<PlayUI> ();
		playUI.sceneManager = sceneManager;
		playUI.TaskIcon = Child<UISprite> (gui.playInterface, "Task/TaskIcon");
		// GUIController.InitUI keeps the "Pause Button" on screen in replays.
		playUI.btnPause = Button (gui.playInterface, "Pause Button", playUI.PausePressed).gameObject;
		// FindChild looks up the "Jump" button that HUD's Touch made. HUD ran before this, so the
		// child exists.
		playUI.btnJump = gui.playInterface.transform.FindChild ("Jump").gameObject;
		Fill (playUI);
		// The progress end marker sits at x = 400.
		playUI.end.localPosition = new Vector3 (400, 0, 0);
		// The tweens are added disabled, so they do not play on wake.
		playUI.TaskStatusEnd.gameObject.AddComponent<TweenAlpha> ().enabled = false;
		playUI.TaskStatusEnd.gameObject.AddComponent<TweenScale> ().enabled = false;
		Child<UISprite> (playUI.btnJump, "jump");
		Child (playUI.btnJump, "BG");
		gui.playInterface.SetActive (true);
		suggest = Make<SuggestUI> ("Suggest", sceneManagerObject);
		suggest.sceneManager = sceneManagerObject;
		foreach (string b in new[] { "btnRider", "btnMoto", "btnPet", "btnStart" }) Button (suggest.gameObject, b, suggest.BtnClick);
		// Each price label is moved under a new "<name>Group" object, for example
		// "riderPriceGroup" for riderPrice. The group's active state then also governs the label.
		foreach (UILabel price in new[] { suggest.riderPrice, suggest.motoPrice, suggest.petPrice })
			price.transform.parent = Child (suggest.gameObject, price.name + "Group").transform;
		suggest.gameObject.SetActive (true);
		// Picker writes finished.selectInterface and failed.selectInterface and copies
		// finished.InitRiderIcon, so it must run after both panels exist.
		Picker ();
		// The camera wakes first, then the Scene Manager with everything under it.
		camera.SetActive (true);
		sceneManagerObject.SetActive (true);
	}

	/// <summary>The HUD's touch buttons, which act while held, and its nitro and video buttons.</summary>
	static void HUD ()
	{
		// The HUD root is made hidden and stored as playInterface. BuildGamePlay shows it after
		// PlayUI is wired.
		GameObject hud = Child (sceneManagerObject, "playInterface", false);
		gui.playInterface = hud;
		// The references to Acc, Brake and Jump are not kept; only Left and Right are stored on
		// the GUIController.
		Touch (hud, "Acc", gui.AccBtnOnPress, gui.AccBtnOnRelease);
		Touch (hud, "Brake", gui.BreakBtnOnPress, gui.BreakBtnOnRelease);
		Touch (hud, "Jump", gui.JumpBtnOnPress, gui.JumpBtnOnRelease);
		gui.leftBtn = Touch (hud, "Left", gui.LeftBtnOnPress, gui.LeftBtnOnRelease);
		gui.rightBtn = Touch (hud, "Right", gui.RightBtnOnPress, gui.RightBtnOnRelease);
		// The nitro button is the HUD's Gas Button, which the bike enables again after a boost.
		gui.useGasBtn = Button (hud, "Gas Button", gui.UseGas);
		Button (hud, "Video Button", gui.PlayRecord);
	}

	/// <summary>A button that calls one handler when pressed and the other when released (the
	/// OnPress that NGUI's camera sends, through UIEventListener.onPress).</summary>
	static GameObject Touch (GameObject parent, string name, Action press, Action release)
	{
		// The button's onPress is assigned with '=', so it replaces any earlier press delegate on
		// that object.
		GameObject button = Child<UIButton> (parent, name).gameObject;
		// A pressed true calls the press handler and a release calls the other one. A single
		// touch, held and let go, therefore calls each handler once.
		UIEventListener.Get (button).onPress = (go, pressed) => { if (pressed) press (); else release (); };
		return button;
	}

	/// <summary>The race's notices: leave or stay, a failed payment, the wait and error notices,
	/// and the match results, each with the button that closes it.</summary>
	static void GameDialogs ()
	{
		// Yes and No both call AskToHome. Each one passes its own button object, which is what the
		// handler can tell them apart by.
		Button (gui.askLevelInterface, "btnYes", gui.AskToHome);
		Button (gui.askLevelInterface, "btnNo", gui.AskToHome);
		Button (gui.payFailedInterface, "btnOK", gui.HidePayFailedUI);
		Button (gui.waitInterface, "btnOK", gui.DialogButtonClick);
		Button (gui.wrongInterface, "btnOK", gui.DialogButtonClick);
		Button (gui.multipleResultInterface, "btnOK", gui.ToReportUI);
		Button (gui.creatGameInterface, "btnOK", gui.ToReportUI);
	}

	/// <summary>The result panels' picker of bikes, riders and pets: one list each, with its own
	/// scroll view, mode button and arrows.</summary>
	static void Picker ()
	{
		// The picker host starts inactive under the Scene Manager and is handed to both result
		// panels as their selectInterface.
		var host = new GameObject ("Select");
		host.SetActive (false);
		host.transform.parent = sceneManagerObject.transform;
		picker = host.AddComponent<SimpleSelectUIManager> ();
		Fill (picker);
		foreach (string b in new[] { "AddCoins", "AddJewel", "btnClose" }) Button (host, b, picker.BtnClick);
		// There are three lists: mode 0 with 10 bikes, mode 1 with 9 riders and mode 2 with 7
		// pets, matching the config counts.
		var motos = Manager<SelectMotoManager> (host, 0, 10, i => {
			var moto = Item<SelectMotoItem> (i);
			// remainTime1 and jewelsTips, created by Item's Fill, are moved under new "Remain" and
			// "Tips" children of the card.
			moto.remainTime1.transform.parent = Child (moto.gameObject, "Remain").transform;
			moto.jewelsTips.transform.parent = Child (moto.gameObject, "Tips").transform;
			return moto.gameObject;
		});
		Manager<SelectRiderManager> (host, 1, 9, i => Item<SelectRiderItem> (i).gameObject);
		Manager<SelectPetManager> (host, 2, 7, i => {
			var pet = Item<SelectPetItem> (i);
			// Each of the pet card's three ability rows gets a Label and a Sprite.
			foreach (GameObject row in new[] { pet.jump, pet.speed, pet.skillful }) { Child<UILabel> (row, "Label"); Child<UISprite> (row, "Sprite"); }
			return pet.gameObject;
		});
		// The bike list starts as the current list.
		picker.curSelectManager = motos;
		picker.InitRiderIcon = finished.InitRiderIcon;
		finished.selectInterface = host;
		failed.selectInterface = host;
	}

	/// <summary>
	/// The list object is named after the manager type, such as "SelectMotoManager". The mode picks
	/// the mode button's name: 0 gives "motoMode", 1 "riderMode" and 2 "petMode". The arrows and
	/// the scroll view start hidden.
	/// </summary>
	static T Manager<T> (GameObject host, int mode, int count, Func<int, GameObject> item) where T : SelectManager
	{
		T manager = host.AddComponent<T> ();
		manager.mode = mode;
		GameObject list = Child (host, typeof(T).Name);
		manager.scrollView = Child (list, "scrollView", false);
		manager.btnNext = Button (list, "btnNext", picker.BtnClick, false).gameObject;
		manager.btnPre = Button (list, "btnPre", picker.BtnClick, false).gameObject;
		manager.modeButton = Button (list, new[] { "motoMode", "riderMode", "petMode" } [mode], picker.BtnClick).gameObject;
		manager.scrollView.AddComponent<UIScrollView> ();
		Child<UICenterOnChild> (manager.scrollView, "UIGrid");
		Child (manager.modeButton, "bg1");
		Child (manager.modeButton, "bg2");
		manager.modeButton.AddComponent<TweenScale> ().enabled = false;
		// Cards are built by the factory for indexes 0 to count - 1, in order. Each then gets a
		// Name label, is moved into the UIGrid and is activated.
		manager.Items = Enumerable.Range (0, count).Select (item).ToArray ();
		foreach (GameObject i in manager.Items) {
			Child<UILabel> (i, "Name");
			// This finds the UIGrid child made a few lines above, under the scroll view.
			i.transform.parent = manager.scrollView.transform.FindChild ("UIGrid");
			i.SetActive (true);
		}
		return manager;
	}

	/// <summary>A card of the picker with its buttons, by the names that its ButtonClick expects.</summary>
	static T Item<T> (int index) where T : MonoBehaviour
	{
		// The card is made without Fill so that its buttons can be wired first. index and manager
		// are set by field name through reflection, so one method serves all three card types.
		T item = Make<T> (typeof(T).Name + index, fill: false);
		typeof(T).GetField ("index").SetValue (item, index);
		typeof(T).GetField ("manager").SetValue (item, picker.gameObject);
		// Each pair maps a field name to a child name. The gold button is "btnGold" on rider cards
		// and "BtnGold" on the others. A field the card type lacks is skipped, so a card gets only
		// the buttons it declares. Each click calls the card's ButtonClick with that button's
		// object.
		foreach (var button in new[] { ("btnSelect", "btnSelect"), ("btnGold", item is SelectRiderItem ? "btnGold" : "BtnGold"), ("btnJewels", "btnJewels"), ("btnBadge", "btnBadge") }) {
			FieldInfo field = typeof(T).GetField (button.Item1);
			if (field == null) continue;
			UIButton b = Child<UIButton> (item.gameObject, button.Item2);
			b.onClick.Add (new EventDelegate (item, "ButtonClick", b.gameObject));
			field.SetValue (item, b);
		}
		// Fill comes after the wiring, so it leaves the assigned buttons in place.
		Fill (item);
		return item;
	}

	/// <summary>Registers the HomePage scene: the title with its intro and Start button, the main
	/// camera, the config objects and the home menu with every panel; a caller may add more objects
	/// to the menu's root before the scene wakes. With services, the page also holds the update check
	/// and the promo (UpdateUI, RecommendModel, Recommendation), which start network work on every
	/// load; the start's HomePage holds them.</summary>
	public static void RegisterHomePage (Action<GameObject> panels = null, bool services = true)
	{
		// The lambda captures panels and services, so each later load of HomePage is rebuilt with
		// the same arguments.
		Engine.RegisterScene ("HomePage", () => BuildHomePage (panels, services));
	}

	static void BuildHomePage (Action<GameObject> panels, bool services)
	{
		// The config objects are made again on every HomePage load, before any panel reads them.
		Configs ();
		var mainCamera = new GameObject ("Main Camera", typeof(Camera)) { tag = "MainCamera" };
		var root = new GameObject ("UI Root");
		// Nothing in this method activates the UI Root. It is handed to the title as its homepage,
		// so the menu's behaviours do not wake while the page is being built.
		root.SetActive (false);
		home = root.AddComponent<HomePageUI> ();
		DialogManger manager = root.AddComponent<DialogManger> ();
		// Fill turns every empty GameObject field of HomePageUI into an inactive child named after
		// the field.
		Fill (home);
		// Four buttons get new names outright. The seven in the next loop only have their first
		// letter capitalised; a field "store", for example, becomes "Store".
		home.singlePlayer.name = "SinglePlayer";
		home.multiplayers.name = "MultiPlayers";
		home.dailyReward.name = "DailyReward";
		home.rateUs.name = "RateUs";
		foreach (GameObject b in new[] { home.store, home.mission, home.challenge, home.setting, home.character, home.pet, home.moto })
			b.name = char.ToUpper (b.name [0]) + b.name.Substring (1);
		// The eleven menu buttons are shown, while the panels that Fill made stay hidden.
		foreach (GameObject b in new[] { home.singlePlayer, home.multiplayers, home.dailyReward, home.rateUs, home.store, home.mission, home.challenge, home.setting, home.character, home.pet, home.moto })
			b.SetActive (true);
		Child<UISprite> (home.multiplayers, "MsgCount");
		Child<UILabel> (home.multiplayers, "MsgCount/Label");
		Child (home.dailyReward, "Tips");
		Child (home.challenge, "Tips");
		// The DialogUI sits under a new "Dialog Panel". Four dialogs get a Label and four get a
		// Yes routed to DialogUI.BtnClick; waitDialog gets only the Label and payDialog only the
		// Yes.
		dialog = Make<DialogUI> ("Dialogs", Child (root, "Dialog Panel"));
		foreach (GameObject d in new[] { dialog.waitDialog, dialog.failedDialog, dialog.confimDialog, dialog.noMoneyDialog })
			Child<UILabel> (d, "Label");
		foreach (GameObject d in new[] { dialog.failedDialog, dialog.confimDialog, dialog.noMoneyDialog, dialog.payDialog })
			Button (d, "Yes", dialog.BtnClick);
		dialog.gameObject.SetActive (true);
		// The DialogManger on the root is given the DialogUI that it shares with the panels built
		// below.
		manager.dialog = dialog;
		// The single-player plane is moved to the end of its siblings.
		home.singlePlayerPlane.transform.SetAsLastSibling ();
		Header (root);
		// The home TipsUI is made without filling rewardUi, which HomePanels later sets to the
		// home RewardUI. Its tips object is registered as the "prefab/tip" prefab.
		TipsUI tips = tipsUI = Make<TipsUI> ("Tips", root, fill: false);
		Fill (tips, "rewardUi");
		Child<UISprite> (tips.tips, "Icon");
		Child<UILabel> (tips.tips, "Value");
		Resources.Register ("prefab/tip", tips.tips);
		tips.gameObject.SetActive (true);

		// The order matters. SinglePlayerPanels makes map and newbie, which HomePanels wires.
		// HomeDialogs needs header, timer and heartTimer from Header, store and reward from
		// HomePanels, and the dialogs from above. map.mainCamera can only be set once map exists.
		MultiPlayerPanels (root);
		SinglePlayerPanels (root);
		map.mainCamera = mainCamera.GetComponent<Camera> ();
		HomePanels (root);
		Garage (root);
		DailyPanels (root);
		HomeDialogs ();
		// The caller's hook runs after every panel exists and while the root is still inactive, so
		// anything it adds wakes along with the menu.
		if (panels != null) panels (root);

		// homepage and model3d are assigned before Fill, so Fill does not replace them.
		// EventDelegate.Set makes StartGame the Start button's only click handler.
		title = Make<TitleUI> (fill: false);
		title.homepage = root;
		title.model3d = home.Model3D;
		Fill (title);
		startButton = Child (title.gameObject, "Start");
		EventDelegate.Set (startButton.AddComponent<UIButton> ().onClick, title.StartGame);
		// The services are built under the still-inactive title, which is activated last.
		if (services) Services (root);
		title.gameObject.SetActive (true);
	}

	/// <summary>The header: the player's profile, the counters of play, the rank, the heart refill
	/// timer (playerTimer) and the free-heart clock (rewardTime).</summary>
	static void Header (GameObject root)
	{
		// The header's PlayerInfoUI is filled, and its player icon is then shown.
		header = home.playerInfo.AddComponent<PlayerInfoUI> ();
		Fill (header);
		header.playerIcon.gameObject.SetActive (true);
		DialogManger manager = root.GetComponent<DialogManger> ();
		// Name, AddHp and Addbadge are routed to the DialogManger on the UI Root.
		foreach (string b in new[] { "Name", "AddHp", "Addbadge" }) Button (home.playerInfo, b, manager.BtnClick);
		Child<UILabel> (home.playerInfo, "DeadTimes").gameObject.AddComponent<DeadTimes> ();
		Child<UILabel> (home.playerInfo, "GamePlayTime").gameObject.AddComponent<GamePlayTime> ();
		Child<UILabel> (home.playerInfo, "GameSaveTimes").gameObject.AddComponent<GameSaveTimes> ();
		// Both calls resolve to the same "Currency" object, so the CurrencyLabelUI and its UILabel
		// sit on one child.
		Child<CurrencyLabelUI> (home.playerInfo, "Currency").currencyLabel = Child<UILabel> (home.playerInfo, "Currency");
		// The ranking label sits under the header, while the Ranking behaviour sits on the UI
		// Root.
		rank = Make<RankingLabelUI> ("Ranking", home.playerInfo);
		rank.gameObject.SetActive (true);
		root.AddComponent<Ranking> ();
		// The heart refill timer is on playerTimer and reports to the header. HeartTimer sits on
		// rewardTime.
		timer = home.playerTimer.AddComponent<TimerTask> ();
		timer.infoUI = header;
		Fill (timer);
		heartTimer = home.rewardTime.AddComponent<HeartTimer> ();
		Fill (heartTimer);
	}

	/// <summary>The classes of the dialogs that DialogUI opens, with their own buttons.</summary>
	static void HomeDialogs ()
	{
		// AddHeart and the two dialogs after it all share the same header and timer objects from
		// Header.
		var add = dialog.addheartDialog.AddComponent<AddHeart> ();
		add.playerInfo = header;
		add.tt = timer;
		Fill (add);
		Button (add.gameObject, "RecoveryHeart", add.RecoveryHeart);

		var empty = dialog.noHeartDialog.AddComponent<HeartEmpty> ();
		empty.playerInfo = header;
		empty.tt = timer;
		Fill (empty);
		foreach (string b in new[] { "Resume", "MultiPlayers", "AddHeartOK" }) Button (empty.gameObject, b, empty.BtnClick);

		var free = dialog.rewardHeartDialog.AddComponent<RewardHeart> ();
		free.player = header;
		free.tips = tipsUI;
		free.tt = timer;
		free.time = heartTimer;
		// The free-heart dialog keeps its GetReward button and gets the heart timer as well as the
		// tips.
		free.getReward = Button (free.gameObject, "GetReward", free.GetReward);

		var rename = dialog.updateNameDialog.AddComponent<UpdateNameDialog> ();
		rename.info = header;
		rename.nameInput = Child<UIInput> (rename.gameObject, "nameInput");
		EventDelegate.Set (rename.nameInput.onChange, rename.OnChange);
		// The one button saves the name and, as the dialog's Yes, closes it.
		rename.updateName = Button (rename.gameObject, "Yes", dialog.BtnClick);
		rename.updateName.onClick.Insert (0, new EventDelegate (rename.UpdateName));

		var gift = dialog.giftCodeDialog.AddComponent<GiftCodeUI> ();
		gift.storeUI = store;
		Fill (gift);
		// The gift code input gets a BoxCollider, and both of its buttons are shown.
		gift.uiInput.gameObject.AddComponent<BoxCollider> ();
		gift.btOK.gameObject.SetActive (true);
		gift.btClose.gameObject.SetActive (true);
		// The close button calls DialogUI's Close with the gift dialog's object as its argument.
		gift.btClose.onClick.Add (new EventDelegate (dialog, "Close", gift.gameObject));

		var rate = dialog.rateUsDialog.AddComponent<RateUS> ();
		rate.tips = tipsUI;
		rate.player = header;
		Button (rate.gameObject, "RateUs", rate.RateUs);

		// The video dialog's GetReward calls the home RewardUI that HomePanels made.
		Button (dialog.videoDialog, "GetReward", reward.GetReward);
	}

	/// <summary>The update check on the home menu; the promo model on its own object, awake from the
	/// page's load; the promo's banner and its two quit panels on the title, where no other back
	/// handler runs.</summary>
	static void Services (GameObject root)
	{
		// UpdateUI sits on the still-inactive UI Root and wakes with it. RecommendModel gets a new
		// active object of its own. Recommendation sits under the title.
		root.AddComponent<UpdateUI> ().dialog = dialog;
		new GameObject ("RecommendModel").AddComponent<RecommendModel> ();
		var promo = Make<Recommendation> ("Recommendation", title.gameObject, fill: false);
		promo.buttonObj = Child (promo.gameObject, "Banner");
		promo.button = promo.buttonObj.AddComponent<UITexture> ();
		promo.quitUI = QuitPanel (promo.gameObject, "QuitUI");
		promo.OnQuitIcon = Child<UITexture> (promo.quitUI, "Icon");
		// Tapping the quit panel's icon sends "OpenRecommendation" to the Recommendation object.
		UIEventListener.Get (promo.OnQuitIcon.gameObject).onClick = icon => promo.SendMessage ("OpenRecommendation");
		promo.quitUINoNetWork = QuitPanel (promo.gameObject, "QuitUINoNetWork");
		promo.gameObject.SetActive (true);
	}

	/// <summary>A quit panel (GameQuit with its two buttons), waiting below the screen.</summary>
	static GameObject QuitPanel (GameObject parent, string name)
	{
		GameObject panel = Child (parent, name);
		Child<UIButton> (panel, "ButtonYes");
		Child<UIButton> (panel, "ButtonNo");
		panel.AddComponent<GameQuit> ();
		// The panel starts 800 units below the centre.
		panel.transform.localPosition = new Vector3 (0, -800, 0);
		return panel;
	}

	/// <summary>The multiplayer hub with its create, join and message panels.</summary>
	static void MultiPlayerPanels (GameObject root)
	{
		GameObject multi = home.multiPlayerPlane;
		var hub = multi.AddComponent<MultiPlayersUI> ();
		hub.homepagePlane = root;
		// Each hub button's TweenPosition is stored on MultiPlayersUI in place of the button
		// itself.
		hub.back = Button (multi, "Back", hub.ButtonClick).gameObject.AddComponent<TweenPosition> ();
		hub.create = Button (multi, "Create", hub.ButtonClick).gameObject.AddComponent<TweenPosition> ();
		hub.join = Button (multi, "Join", hub.ButtonClick).gameObject.AddComponent<TweenPosition> ();
		hub.message = Button (multi, "Message", hub.ButtonClick).gameObject.AddComponent<TweenPosition> ();
		Fill (hub);
		var create = hub.cratePlane.AddComponent<CreateGameUI> ();
		create.dialog = dialog;
		Fill (create);
		foreach (string b in new[] { "Back", "World1", "World2", "Join" }) Button (create.gameObject, b, create.BtnClick);
		// There are three difficulties, each with nine steps: Easy from 100 to 1000 starting at
		// step 1, Normal from 500 to 5000 and Hard from 1000 to 10000, both starting at step 0.
		create.difficultyConfig = new[] {
			new CreateGameUI.DifficultyConfig { difficulty = CreateGameUI.Difficulty.Easy, minValue = 100, maxValue = 1000, stepNumber = 9, initStep = 1 },
			new CreateGameUI.DifficultyConfig { difficulty = CreateGameUI.Difficulty.Normal, minValue = 500, maxValue = 5000, stepNumber = 9, initStep = 0 },
			new CreateGameUI.DifficultyConfig { difficulty = CreateGameUI.Difficulty.Hard, minValue = 1000, maxValue = 10000, stepNumber = 9, initStep = 0 }
		};
		// The three difficulty toggles share group 1, so turning one on turns the others off.
		foreach (string d in new[] { "Easy", "Normal", "Hard" }) Child<UIToggle> (create.gameObject, "Difficulty/" + d).group = 1;
		var join = hub.joinPlane.AddComponent<JoinGameUI> ();
		join.dialog = dialog;
		join.site = Child<UIPopupList> (join.gameObject, "SitePop");
		join.difficulty = Child<UIPopupList> (join.gameObject, "DifficultyPop");
		foreach (UIPopupList pop in new[] { join.site, join.difficulty }) {
			// A change on either popup calls OnPopChange with that popup's object. Each popup also
			// gets an "Open" button.
			pop.onChange.Add (new EventDelegate (join, "OnPopChange", pop.gameObject));
			Button (pop.gameObject, "Open", join.BtnClick);
		}
		foreach (string b in new[] { "Back", "Refresh", "Create" }) Button (join.gameObject, b, join.BtnClick);
		Fill (join);
		// The items are blank strings, and only their counts matter here: three sites and four
		// difficulties.
		join.site.items.AddRange (new[] { "", "", "" });
		join.difficulty.items.AddRange (new[] { "", "", "", "" });
		// roomList is moved under Scroll/Panel, gets a UIGrid and is shown.
		join.roomList.transform.parent = Child (join.gameObject, "Scroll/Panel").transform;
		join.roomList.AddComponent<UIGrid> ();
		join.roomList.SetActive (true);
		// The room row is registered as the "prefab/room" prefab and also set as the join panel's
		// room.
		RoomUI room = Make<RoomUI> ("Room");
		Button (room.gameObject, "Challenge", room.BtnClick);
		room.gameObject.SetActive (true);
		Resources.Register ("prefab/room", room.gameObject);
		join.room = room.gameObject;
		var message = hub.messagePlane.AddComponent<GameMessageUI> ();
		message.dialog = dialog;
		GameObject lists = Child (message.gameObject, "Lists");
		Child (lists, "Coins");
		Child (message.gameObject, "Coins/CoinIcon");
		// Each list is built at Panel1/List1 or Panel2/List2 under Lists, with one row named Row
		// or Row2.
		message.room = ResultRow (Child (lists, "Panel1/List1"), "Row");
		message.room2 = ResultRow (Child (lists, "Panel2/List2"), "Row2");
		message.played = Child<UIToggle> (message.gameObject, "Played");
		message.notPlayed = Child<UIToggle> (message.gameObject, "NotPlayed");
		foreach (string b in new[] { "Back", "Refresh", "Create", "Played", "NotPlayed" }) Button (message.gameObject, b, message.BtnClick);
		// Played and NotPlayed share group 1, so only one can be on at a time.
		message.played.group = message.notPlayed.group = 1;
		Fill (message);
	}

	/// <summary>
	/// The row's Replay and Delete buttons are set before Fill, so Fill keeps them. The coins label
	/// that Fill makes is then moved under a CoinGroup widget, and the replay tween starts
	/// disabled.
	/// </summary>
	static GameObject ResultRow (GameObject list, string name)
	{
		list.AddComponent<UIGrid> ();
		var row = Make<GameResultUI> (name, list, fill: false);
		row.replay = Button (row.gameObject, "Replay", row.BtnClick);
		row.delete = Button (row.gameObject, "Delete", row.BtnClick);
		Fill (row);
		row.coins.transform.parent = Child<UIWidget> (row.gameObject, "CoinGroup").transform;
		row.replay.gameObject.AddComponent<TweenColor> ().enabled = false;
		row.gameObject.SetActive (true);
		return row.gameObject;
	}

	/// <summary>The home music, the world picker and the single-player map: 80 level buttons on a
	/// line, the bike marker, the UFO, the bosses, the level dialog and the jewel-unlock dialog.</summary>
	static void SinglePlayerPanels (GameObject root)
	{
		// The music manager gets an AudioSource on its asHome object.
		sounds = Make<HomepageSoundManager> ("Music", root);
		sounds.asHome.gameObject.AddComponent<AudioSource> ();
		sounds.gameObject.SetActive (true);
		// The world picker is made unfilled so that its arrows and world buttons are set first.
		// The three level groups are hidden, and only World2 gets a Lock.
		worlds = Make<SceneSelectUI> ("Worlds", root, fill: false);
		worlds.homepagePlane = root;
		worlds.left = Button (worlds.gameObject, "Left", worlds.ButtonClick).gameObject;
		worlds.right = Button (worlds.gameObject, "Right", worlds.ButtonClick).gameObject;
		worlds.back = Button (worlds.gameObject, "Back", worlds.ButtonClick).gameObject.AddComponent<TweenPosition> ();
		worlds.scene1 = Button (worlds.gameObject, "World1", worlds.ButtonClick).gameObject.AddComponent<TweenPosition> ();
		worlds.scene2 = Button (worlds.gameObject, "World2", worlds.ButtonClick).gameObject.AddComponent<TweenPosition> ();
		worlds.scene3 = Button (worlds.gameObject, "World3", worlds.ButtonClick).gameObject.AddComponent<TweenPosition> ();
		Fill (worlds);
		worlds.lvGroup = new[] { Child (worlds.gameObject, "Group1", false), Child (worlds.gameObject, "Group2", false), Child (worlds.gameObject, "Group3", false) };
		worlds.title.gameObject.AddComponent<UISprite> ();
		Child (worlds.scene2.gameObject, "Lock");
		map = home.singlePlayerPlane.AddComponent<SinglePlayerUI> ();
		map.homepagePlane = root;
		// NewbieUI is made unfilled here; HomePanels wires the rest of it once map exists.
		newbie = Make<NewbieUI> ("Newbie", root, fill: false);
		map.newbie = newbie;
		map.back = Button (map.gameObject, "Back", map.ButtonClick).gameObject.AddComponent<TweenPosition> ();
		Fill (map);
		map.ufo.SetActive (true);
		// The map camera sits 30 up and 10 back.
		map.mapCamera.transform.position = new Vector3 (0, 30, -10);
		map.mapCamera.gameObject.SetActive (true);
		// The 80 map points lie 4 units apart along x: level n sits at x = 4(n - 1), so level 80
		// is at 316. The reverse path reuses these very arrays.
		map.map1Vector = Enumerable.Range (0, 80).Select (i => new Vector3 (4 * i, 0, 0)).ToArray ();
		map.map1Rote = new Vector3[80];
		map.map1ReverseVector = map.map1Vector;
		map.map1ReverseRote = map.map1Rote;
		// There are eight bosses, indexes 0 to 7, each with an Animator and its own material.
		map.bossRac = Enumerable.Range (0, 8).Select (i => {
			var boss = Make<BossRac> ("Boss" + i, map.gameObject);
			boss.gameObject.AddComponent<Animator> ();
			boss.bossIndex = i;
			boss.bossMaterial = new Material (Shader.Find ("Diffuse"));
			boss.gameObject.SetActive (true);
			return boss;
		}).ToArray ();
		// The CG plane gets CGUI and a BlackBg child, is moved to the UI Root and is shared with
		// HomePageUI.
		Child (map.cgPlane.AddComponent<CGUI> ().gameObject, "BlackBg");
		map.cgPlane.transform.parent = root.transform;
		home.cgPlane = map.cgPlane;
		map.cgPlane.SetActive (true);
		// The UFO's move is a one-second clip.
		map.ufoMove = new AnimationClip { length = 1 };
		Child (map.gameObject, "Map");
		// Both button sets are moved under Map/Scroll/Panel and shown.
		foreach (GameObject buttons in new[] { map.mapBtn1, map.mapBtn2 }) {
			buttons.transform.parent = Child (map.gameObject, "Map/Scroll/Panel").transform;
			buttons.SetActive (true);
		}
		// Levels 1 to 40 sit under mapBtn1 and 41 to 80 under mapBtn2. Each level object is made
		// hidden, gets its button, number, background and three stars, gets LevelUI, and is then
		// shown.
		for (int i = 1; i <= 80; i++) {
			GameObject level = Child (i <= 40 ? map.mapBtn1 : map.mapBtn2, "Level" + i, false);
			Child<UIButton> (level, "Button");
			Child<UILabel> (level, "Button/LvNum");
			Child<UISprite> (level, "Button/Background");
			for (int s = 1; s <= 3; s++) Child<UISprite> (level, "Button/Star/Star" + s);
			level.AddComponent<LevelUI> ();
			level.SetActive (true);
		}
		// LevelDetailUI is filled and given Back and Go buttons.
		var detail = map.detail.AddComponent<LevelDetailUI> ();
		Fill (detail);
		Button (detail.gameObject, "Back", detail.BtnClick);
		Button (detail.gameObject, "Go", detail.BtnClick);
		// LevelUnlockUI's Fill skips levelUi. Its playerInfo, which that Fill created, is then
		// filled in turn.
		var unlock = map.unlock.AddComponent<LevelUnlockUI> ();
		unlock.levelDetail = map.detail;
		unlock.dialog = dialog;
		Button (unlock.gameObject, "Unlock", unlock.UnlockLevel);
		unlock.next = Button (unlock.gameObject, "Next", unlock.NextLevel);
		Button (unlock.gameObject, "Close", unlock.Close);
		Fill (unlock, "levelUi");
		Fill (unlock.playerInfo);
	}

	/// <summary>Settings, the store, the video reward button and the first-run tutorial.</summary>
	static void HomePanels (GameObject root)
	{
		// The home settings panel returns to the UI Root, and its Back goes to its own
		// ButtonClick.
		setting = home.settingPlane.AddComponent<SettingUI> ();
		setting.homepagePlane = root;
		Settings (setting);
		Button (setting.gameObject, "Back", setting.ButtonClick);
		var rating = Make<RateGame> ("RateGame", root);
		// RateGame starts at zero scale, so it is active but not visible.
		rating.transform.localScale = Vector3.zero;
		Button (rating.gameObject, "Rate", rating.OpenRateURL);
		rating.gameObject.SetActive (true);
		Child<RateGameBtn> (setting.gameObject, "RateGame").rateGameUI = rating.gameObject;

		// Fill skips guiControllerl, which only the race store sets, so here it stays null.
		store = home.storePlane.AddComponent<StoreUI> ();
		store.homepagePlane = root;
		store.dialog = dialog;
		store.playerInfo = home.playerInfo.GetComponent<PlayerInfoUI> ();
		store.tips = tipsUI;
		Store (store);
		Fill (store, "guiControllerl");

		reward = Make<RewardUI> ("Reward", root, fill: false);
		reward.dialog = dialog;
		Fill (reward);
		// The reward's btnBg, made by Fill, is moved under the "Bonus" button.
		reward.btnBg.transform.parent = Button (reward.gameObject, "Bonus", reward.BtnClick).transform;
		reward.gameObject.SetActive (true);
		// The home TipsUI gets its rewardUi here, since it was made without filling that field.
		tipsUI.rewardUi = reward;

		newbie.homePage = home;
		newbie.singlePlayer = map;
		newbie.reward = reward;
		// The talk box holds the player's and the NPC's lines, each with its next button.
		newbie.talk = Child (newbie.gameObject, "talk", false);
		// The player and NPC lines are hidden children of the hidden talk box; both next buttons
		// call NewbieUI.NextDialog.
		newbie.player = Child (newbie.talk, "player", false);
		newbie.playerNext = Button (newbie.player, "playerNext", newbie.NextDialog).gameObject;
		newbie.npc = Child (newbie.talk, "npc", false);
		newbie.npcNext = Button (newbie.npc, "npcNext", newbie.NextDialog).gameObject;
		newbie.playerArrow = Child (newbie.player, "playerArrow");
		newbie.playerDesc = Child (newbie.player, "playerDesc");
		newbie.playerName = Child (newbie.player, "playerName");
		newbie.npcArrow = Child (newbie.npc, "npcArrow");
		newbie.npcDesc = Child (newbie.npc, "npcDesc");
		// Each step points at what to press next: Single Player on the home page, then the map.
		newbie.step = new[] { Child (newbie.gameObject, "Step1", false), Child (newbie.gameObject, "Step2", false) };
		// CloseObj is inserted ahead of the step's own handler, so pressing the button closes the
		// step first and then calls NewbieSinglePlayer or NewbieGoOn.
		Button (newbie.step [0], "Button", home.NewbieSinglePlayer).onClick.Insert (0, new EventDelegate (newbie, "CloseObj", newbie.step [0]));
		Button (newbie.step [1], "Button", newbie.NewbieGoOn).onClick.Insert (0, new EventDelegate (newbie, "CloseObj", newbie.step [1]));
		// Both description objects get a UILabel and a TypewriterEffect.
		newbie.playerDesc.AddComponent<UILabel> ().gameObject.AddComponent<TypewriterEffect> ();
		newbie.npcDesc.AddComponent<UILabel> ().gameObject.AddComponent<TypewriterEffect> ();
		newbie.playerName.AddComponent<UILabel> ();
		newbie.gameObject.SetActive (true);
	}

	/// <summary>The settings' toggles and buttons (home page and pause panel).</summary>
	static void Settings (SettingUI panel)
	{
		// The three toggle buttons are stored on the panel; the other three buttons are only
		// wired. Fill skips homepagePlane, which the home page sets itself.
		panel.musicBtn = Button (panel.gameObject, "MusicOn", panel.ButtonClick);
		panel.soundBtn = Button (panel.gameObject, "SoundOn", panel.ButtonClick);
		panel.vibrateBtn = Button (panel.gameObject, "VibrateOn", panel.ButtonClick);
		foreach (string b in new[] { "LeftAndRight", "Touch", "ContactUs" }) Button (panel.gameObject, b, panel.ButtonClick);
		Fill (panel, "homepagePlane");
	}

	/// <summary>The store's buttons and its coin and jewel lists (home page and race).</summary>
	static void Store (StoreUI panel)
	{
		// The lists start at their top: they scroll down, and up once scrolled.
		panel.coinsUp = Button (panel.gameObject, "CoinsUp", panel.BtnClick, false).gameObject;
		// Each list has six buy buttons, CoinsGet1 to CoinsGet6 and JewelGet1 to JewelGet6, routed
		// to Buy. The pay1 and pay2 buttons, named after the ProductConfig entries, go to
		// BtnClick. Both lists end hidden.
		panel.coinsDown = Button (panel.gameObject, "CoinsDown", panel.BtnClick).gameObject;
		panel.jewelUp = Button (panel.gameObject, "JewelUp", panel.BtnClick, false).gameObject;
		panel.jewelDown = Button (panel.gameObject, "JewelDown", panel.BtnClick).gameObject;
		foreach (string b in new[] { "Back", "GiftCode" }) Button (panel.gameObject, b, panel.BtnClick);
		panel.coinsList = Child<UIScrollView> (panel.gameObject, "coinsList");
		panel.jewelList = Child<UIScrollView> (panel.gameObject, "jewelList");
		for (int i = 1; i <= 6; i++) {
			Button (panel.coinsList.gameObject, "CoinsGet" + i, panel.Buy);
			Button (panel.jewelList.gameObject, "JewelGet" + i, panel.Buy);
		}
		foreach (string pay in new[] { "pay1", "pay2" }) Button (panel.jewelList.gameObject, pay, panel.BtnClick);
		panel.coinsList.gameObject.SetActive (false);
		panel.jewelList.gameObject.SetActive (false);
	}

	/// <summary>
	/// Each garage card is made unfilled, given its index by reflection and given buttons routed to
	/// SelectUI.BtnClick, then filled. A field the card type lacks is skipped.
	/// </summary>
	static GameObject[] Items3D<T> (GameObject parent, int count) where T : Component
	{
		return Enumerable.Range (0, count).Select (i => {
			T item = Make<T> (typeof(T).Name + i, parent, fill: false);
			typeof(T).GetField ("index").SetValue (item, i);
			// The card's buttons, by the names that SelectUI.BtnClick expects.
			foreach (var button in new[] { ("selectBtn", "Select"), ("coinsUnlockBtn", "CoinslUnLock"), ("jewelUnlockBtn", "JewelUnLock"),
				("upGradeBtn", item is PetItemUI ? "UpCradePet" : "UpCradeMoto") }) {
				FieldInfo field = typeof(T).GetField (button.Item1);
				if (field != null) field.SetValue (item, Button (item.gameObject, button.Item2, select.BtnClick).gameObject);
			}
			Fill (item);
			// Every GameObject field, including the button fields set above, gets UnlcokValue,
			// Value, Icon and Lv1 to Lv3 children.
			foreach (var f in typeof(T).GetFields ().Where (f => f.FieldType == typeof(GameObject))) {
				var go = (GameObject)f.GetValue (item);
				Child<UILabel> (go, "UnlcokValue");
				Child<UILabel> (go, "Value");
				Child<UISprite> (go, "Icon");
				for (int l = 1; l <= 3; l++) Child<UISprite> (go, "Lv" + l);
			}
			var petLevel = typeof(T).GetField ("petLevel");
			// Only a type that has petLevel gets five hidden children, Level1 to Level5.
			if (petLevel != null) petLevel.SetValue (item, Enumerable.Range (1, 5).Select (l => Child (item.gameObject, "Level" + l, false)).ToArray ());
			item.gameObject.AddComponent<Animator> ();
			item.gameObject.AddComponent<MoveRotate> ();
			return item.gameObject;
		}).ToArray ();
	}

	static Material[] Materials (int count)
	{
		// Each call gives new, unshared materials, one per item.
		return Enumerable.Range (0, count).Select (i => new Material (Shader.Find ("Diffuse"))).ToArray ();
	}

	/// <summary>The garage: the 3D bikes, riders and pets with their upgrade panels.</summary>
	static void Garage (GameObject root)
	{
		select = home.selectPlane.AddComponent<SelectUI> ();
		select.homepagePlane = root;
		select.dialog = dialog;
		select.leftBtn = Button (select.gameObject, "Left", select.BtnClick).gameObject;
		select.rightBtn = Button (select.gameObject, "Right", select.BtnClick).gameObject;
		select.selectMotoBtn = Button (select.gameObject, "SelectMoto", select.BtnClick).gameObject;
		select.selectPlayerBtn = Button (select.gameObject, "SelectPlayer", select.BtnClick).gameObject;
		select.selectPetBtn = Button (select.gameObject, "SelectPet", select.BtnClick).gameObject;
		select.backBtn = Button (select.gameObject, "Back", select.BtnClick).gameObject;
		Fill (select);
		Button (select.unlockPage, "OK", select.BtnClick);
		// The garage's own header shows the money that its purchases spend.
		Fill (select.playerInfoUi);
		select.playerInfoUi.gameObject.SetActive (true);
		foreach (GameObject b in new[] { select.selectMotoBtn, select.selectPlayerBtn, select.selectPetBtn }) Child (b, "Block");
		Child (select.unlockPage, "Item");
		Child<UISprite> (select.unlockPage, "Title");
		var smoke = new GameObject ("Smoke");
		Resources.Register ("fx/smoke", smoke);
		var motos = select.moto3D.AddComponent<Moto3D> ();
		motos.smoke = smoke;
		motos.moto = Items3D<MotoItemUI> (motos.gameObject, 10);
		motos.motoMaterial = Materials (10);
		var riders = select.player3D.AddComponent<Player3D> ();
		riders.smoke = smoke;
		riders.player = Items3D<PlayerItemUI> (riders.gameObject, 9);
		riders.playerMaterial = Materials (9);
		var pets = select.pet3D.AddComponent<Pet3D> ();
		pets.smoke = smoke;
		pets.pet = Items3D<PetItemUI> (pets.gameObject, 7);
		pets.petMaterial = Materials (7);
	}

	/// <summary>
	/// Pet3D gets its pet list and materials. Any other type is cast to Moto3D for its moto list.
	/// The items, Item1 to ItemN, start hidden.
	/// </summary>
	static T Viewer3D<T> (GameObject parent, int count) where T : Component
	{
		T viewer = Make<T> (typeof(T).Name, parent);
		GameObject[] items = Enumerable.Range (1, count).Select (i => Child (viewer.gameObject, "Item" + i, false)).ToArray ();
		if (viewer is Pet3D) { ((Pet3D)(object)viewer).pet = items; ((Pet3D)(object)viewer).petMaterial = Materials (count); }
		else { ((Moto3D)(object)viewer).moto = items; ((Moto3D)(object)viewer).motoMaterial = Materials (count); }
		return viewer;
	}

	/// <summary>The login bonus, the sign-in calendar, the daily missions and the challenges.</summary>
	static void DailyPanels (GameObject root)
	{
		// The bonus panel gets its own pet and bike viewers under the UI Root, separate from the
		// garage's.
		bonus = home.bounsPlane.AddComponent<BounsUI> ();
		bonus.homepagePlane = root;
		bonus.pet = Viewer3D<Pet3D> (root, 7);
		bonus.moto = Viewer3D<Moto3D> (root, 10);
		bonus.tips = tipsUI;
		bonus.getBtn = Button (bonus.gameObject, "getBtn", bonus.GetBouns);
		Fill (bonus);
		Fill (bonus.playerInfo);
		Child<UISprite> (bonus.unlockPage, "Item");
		Child<UISprite> (bonus.unlockPage, "Title");

		calendar = home.dailyRewardPlane.AddComponent<DailyRewardUI> ();
		calendar.homepagePlane = root;
		calendar.tips = tipsUI;
		calendar.sign = Button (calendar.gameObject, "sign", calendar.AddDays).gameObject;
		Button (calendar.gameObject, "Back", calendar.BtnClick);
		Fill (calendar);
		Fill (calendar.playerInfo);
		// The calendar's grid gets fifteen day sprites, Day1 to Day15.
		for (int d = 1; d <= 15; d++) Child<UISprite> (calendar.dailyGroup.gameObject, "Day" + d);

		missions = home.missionPlane.AddComponent<MissionUI> ();
		missions.homepagePlane = root;
		missions.tips = tipsUI;
		missions.tt = timer;
		missions.reward1 = Button (missions.gameObject, "GetBtn1", missions.BtnClick);
		missions.reward2 = Button (missions.gameObject, "GetBtn2", missions.BtnClick);
		missions.reward3 = Button (missions.gameObject, "GetBtn3", missions.BtnClick);
		missions.reward4 = Button (missions.gameObject, "GetBtn4", missions.BtnClick);
		Button (missions.gameObject, "Back", missions.BtnClick);
		Fill (missions);
		Fill (missions.playerInfo);
		// One row is made per DailyMissionID under missions.list/Grid; Child reuses that Grid
		// after the first row. DailySign needs one completion and every other mission two, and
		// each row's play button is renamed "Play".
		foreach (var id in Enum.GetValues (typeof(DailyMissionID)).Cast<DailyMissionID> ()) {
			var row = Make<MissionChildUI> (id.ToString (), Child (missions.list, "Grid"));
			row.missionId = id;
			row.activitiesValue = 10;
			row.totalTime = id == DailyMissionID.DailySign ? 1 : 2;
			row.playBtn.name = "Play";
			row.gameObject.SetActive (true);
		}

		challenges = home.challengePlane.AddComponent<ChallengeUI> ();
		challenges.homepagePlane = root;
		challenges.dialog = dialog;
		challenges.tips = tipsUI;
		Fill (challenges);
		Fill (challenges.playerInfo);
		Child<UILabel> (challenges.pointsExp.gameObject, "Value");
		// bottomColor and lineColor hold the same array of seven white colours, so changing one
		// changes both.
		challenges.bottomColor = challenges.lineColor = Enumerable.Repeat (Color.white, 7).ToArray ();
		// There are three challenge rows, Type0 to Type2, each with Accept, Challenge and Get
		// buttons. Four reward points, Point0 to Point3, follow, and every button goes to
		// ChallengeUI.BtnClick.
		challenges.missionObject = Enumerable.Range (0, 3).Select (i => {
			GameObject m = Child (challenges.gameObject, "Type" + i);
			foreach (string b in new[] { "Accept", "Challenge", "Get" }) Button (m, b, challenges.BtnClick);
			Child (m, "Completed");
			Child<UILabel> (m, "Title"); Child<UISprite> (m, "Icon"); Child<UILabel> (m, "Desc"); Child<UILabel> (m, "Point");
			return m;
		}).ToArray ();
		challenges.pointsObject = Enumerable.Range (0, 4).Select (i => {
			GameObject p = Child (challenges.gameObject, "Point" + i);
			foreach (string c in new[] { "Point", "PointValue", "Completed" }) Child (p, c);
			Button (p, "GetReward", challenges.BtnClick);
			return p;
		}).ToArray ();
		foreach (string b in new[] { "Back", "Refresh", "GiveUp" }) Button (challenges.gameObject, b, challenges.BtnClick);
	}

	/// <summary>A button under the parent, named as its handler's switch expects, whose click calls
	/// the handler with it (the scene's UIButton.onClick, which a copy of the object keeps).</summary>
	public static UIButton Button (GameObject parent, string name, UIEventListener.VoidDelegate handler, bool active = true)
	{
		// Child<UIButton> reuses a button already at that path. The active flag then applies even
		// when the object already existed.
		UIButton button = Child<UIButton> (parent, name);
		button.gameObject.SetActive (active);
		// The EventDelegate stores the handler's target behaviour and its method name, with the
		// button's object as the argument, which is how the handler's switch sees which button was
		// clicked.
		button.onClick.Add (new EventDelegate ((MonoBehaviour)handler.Target, handler.Method.Name, button.gameObject));
		return button;
	}

	/// <summary>A button under the parent whose click runs the handlers (the scene's UIButton.onClick).</summary>
	public static UIButton Button (GameObject parent, string name, params EventDelegate.Callback[] handlers)
	{
		// The callbacks are added in the order given, and each takes no argument.
		UIButton button = Child<UIButton> (parent, name);
		foreach (EventDelegate.Callback handler in handlers) EventDelegate.Add (button.onClick, handler);
		return button;
	}

	/// <summary>A behaviour on a new inactive object, its null public GameObject and Component
	/// fields filled with blank inactive children as a scene would; SetActive(true) wakes it.</summary>
	public static T Make<T> (string name = null, GameObject parent = null, bool fill = true) where T : Component
	{
		// The object is deactivated before the component is added, so the behaviour wakes only
		// when a caller activates it, after its fields are set.
		var go = new GameObject (name ?? typeof(T).Name);
		go.SetActive (false);
		// The parent is set after deactivation, so a child under an active parent still does not
		// wake.
		if (parent != null) go.transform.parent = parent.transform;
		T behaviour = go.AddComponent<T> ();
		if (fill) Fill (behaviour);
		return behaviour;
	}

	// The labels that the code shows and hides itself (MultipleResultUI, PlayUI and Failed).
	static readonly string[] shownByCode = { "youscore", "youNotFinish", "opponetscore", "opponetNotFinish", "progressLabel" };

	/// <summary>Fills the behaviour's null public GameObject and Component fields, but those named
	/// to skip, with blank children; a label, bar or input is shown unless the code shows it.</summary>
	public static void Fill (Component behaviour, params string[] skip)
	{
		// A field is skipped when it already holds a live object; the "o && o" test uses
		// UnityEngine.Object's bool, so a destroyed object counts as empty. A field named in skip
		// is also skipped. Fields of other types, such as ints, arrays or abstract types, are left
		// unchanged.
		foreach (FieldInfo f in behaviour.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public)) {
			if (f.GetValue (behaviour) is UnityEngine.Object o && o || skip.Contains (f.Name)) continue;
			if (f.FieldType == typeof(GameObject)) {
				f.SetValue (behaviour, Child (behaviour.gameObject, f.Name, false));
			} else if (typeof(Component).IsAssignableFrom (f.FieldType) && !f.FieldType.IsAbstract) {
				// As an example, a UILabel field "coins" becomes an active child "coins" with a
				// UILabel, while a UISprite field becomes a hidden child. A field named in
				// shownByCode stays hidden even if it is a label.
				bool shown = (f.FieldType == typeof(UILabel) || typeof(UIProgressBar).IsAssignableFrom (f.FieldType) || f.FieldType == typeof(UIInput))
					&& !shownByCode.Contains (f.Name);
				GameObject child = Child (behaviour.gameObject, f.Name, shown);
				// Every GameObject already has a Transform, so a Transform field takes the child's
				// transform rather than a new component.
				f.SetValue (behaviour, f.FieldType == typeof(Transform) ? child.transform : child.AddComponent (f.FieldType));
			}
		}
	}

	/// <summary>The named child at a path under the object, made where missing.</summary>
	public static GameObject Child (GameObject parent, string path, bool active = true)
	{
		// Find searches only direct children, so the path is walked one segment at a time. Every
		// missing segment, intermediate ones included, is created with the given active flag;
		// segments that already exist keep their own state.
		Transform t = parent.transform;
		foreach (string name in path.Split ('/')) {
			Transform next = t.Find (name);
			if (next == null) {
				var go = new GameObject (name);
				go.SetActive (active);
				go.transform.parent = t;
				next = go.transform;
			}
			t = next;
		}
		return t.gameObject;
	}

	/// <summary>A child at the path carrying the component.</summary>
	public static T Child<T> (GameObject parent, string path) where T : Component
	{
		GameObject go = Child (parent, path);
		// A component already on the object is reused, so repeated calls with the same path and
		// type return that one component.
		return go.GetComponent<T> () ?? go.AddComponent<T> ();
	}
}
