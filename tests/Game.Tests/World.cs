using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// What the game's scenes and prefabs hold, built in code: the config objects with their
/// inspector lists, the race prefabs registered for Resources.Load, and the GamePlay scene.
/// </summary>
public class World : GameTest
{
	protected GameObject sceneManagerObject;
	protected SceneManager sceneManager;
	protected GUIController gui;
	protected PlayUI playUI;
	protected GameObject camera;
	protected SuggestUI suggest;
	protected Finished finished;
	protected Failed failed;

	/// <summary>Config objects with 10 bikes, 9 riders, 7 pets of 5 levels and 80 levels.</summary>
	protected static void Configs ()
	{
		var root = new GameObject ("Configs");
		root.SetActive (false);
		var moto = root.AddComponent<MotoConfig> ();
		moto._motoPropertys = Enumerable.Range (1, 10).Select (i => new MotoProperty {
			Name = "Moto" + i, GoldPrice = 1000 * i, JewelsPrice = 100 * i, BadgePrice = 10 * i, CanTryOut = i % 2,
			upgradeCostType = i % 2, upgradePriceInc = new[] { 100, 200, 300, 400 }
		}).ToList ();
		var rider = root.AddComponent<RiderConfig> ();
		rider._riderPropertys = Enumerable.Range (1, 9).Select (i => new RiderProperty {
			Name = "Rider" + i, speed = 1, GoldPrice = 500 * i, JewelsPrice = 50 * i, currencyType = i % 2
		}).ToList ();
		var pet = root.AddComponent<PetConfig> ();
		pet._petPropertys = Enumerable.Range (1, 7).Select (i => new PetProperty {
			Name = "Pet" + i, GoldPrice = 800 * i, JewelsPrice = 80 * i, currencyType = i % 2, upgradeCostType = i % 2,
			upgradePriceInc = new[] { 100, 200 },
			ability = Enumerable.Range (1, 3).Select (l => new PetAbility { Speed = l, AddLife = l / 3 }).ToList ()
		}).ToList ();
		var multi = root.AddComponent<MultiGameConfig> ();
		multi.siteLevels = new[] {
			new SiteLevel { easyLevels = new[] { 1 }, normalLevels = new[] { 2 }, hardLevels = new[] { 3 } },
			new SiteLevel { easyLevels = new[] { 41 }, normalLevels = new[] { 42 }, hardLevels = new[] { 43 } }
		};
		var bonus = root.AddComponent<BounsConfig> ();
		bonus._bouns = Enumerable.Range (1, 7).Select (d => new BounsModel { rewardTyep = d % 2 == 0 ? 1 : 0, rewardNum = 100 * d, icon = "day" + d, futureIcon = "future" + d }).ToList ();
		var challenges = root.AddComponent<ChallengeModel> ();
		challenges.ChallengeItems = Enum.GetValues (typeof(ChallengeType)).Cast<ChallengeType> ().Select (t => new ChallengeItem { ChallengeType = t, Score = 5, icon = "icon_" + t }).ToList ();
		challenges.levelConfig = new ChallengeConfig {
			wildRider = new[] { 3 }, safeDrive = new[] { 3 },
			talentOfSkills = new[] { new ChallengeLevel { level = 3, subType = ChallengeLevel.SubType.Back, count = 1 } }
		};
		var boss = root.AddComponent<BossDialogConfig> ();
		boss._bossDialogs = Enumerable.Range (0, 8).Select (i => new BossDialog {
			StartBossIndex = new List<int> { 0 }, StartWords = new List<string> { "BossStart" },
			FinishBossIndex = new List<int> { 0 }, FinishWords = new List<string> { "BossFinish" },
			FailedBossIndex = new List<int> { 0 }, FailedWords = new List<string> { "BossFailed" }
		}).ToList ();
		root.SetActive (true);
	}

	/// <summary>The level, backdrop, bike, rider and pet prefabs of a race, as Resources holds them.</summary>
	protected static void RacePrefabs (int level, LevelConfig config = null, System.Action<GameObject> track = null)
	{
		var lv = new GameObject ("Level" + level);
		lv.SetActive (false);
		LevelConfig lc = lv.AddComponent<LevelConfig> ();
		lc.TypicalTime = 60;
		lc.Gold = 100;
		lc.Exp = 50;
		lc.Conditions = new[] { 3, 5, 2, 2, 0, 2, 90 };
		if (config != null) {
			lc.ConditionIndex = config.ConditionIndex;
			lc.Conditions = config.Conditions ?? lc.Conditions;
			lc.TypicalTime = config.TypicalTime;
		}
		Child (lv, "scene1-start").transform.position = new Vector3 (0, 0, 0);
		Child (lv, "scene2-end").transform.position = new Vector3 (0, 0, 400);
		Child (lv, "RecordPoints");
		GameObject finish = Child (lv, "Destination");
		finish.AddComponent<BoxCollider> ().isTrigger = true;
		finish.AddComponent<Destination> ();
		finish.transform.position = new Vector3 (0, 0, 390);
		if (track != null) track (lv);
		Resources.Register ("Levels/Level" + level, lv);
		Resources.Register ("Scenes/Scene1", new GameObject ("Scene1"));
		for (int i = 1; i <= 9; i++) {
			var rider = new GameObject ("Player" + i, typeof(Animator));
			Child<MeshRenderer> (rider, "Player");
			Resources.Register ("Charactors/Player" + i, rider);
		}
		for (int i = 1; i <= 10; i++) Resources.Register ("Moto/Moto" + i, Moto (i));
		var petRoot = new GameObject ("pet");
		petRoot.SetActive (false);
		PetController pc = petRoot.AddComponent<PetController> ();
		pc.movable = Child (petRoot, "Movable").transform;
		pc.rootAnimator = petRoot.AddComponent<Animator> ();
		pc.petAnimator = Child<Animator> (pc.movable.gameObject, "PetAnimator");
		Resources.Register ("Pets/pet", petRoot);
		for (int i = 1; i <= 7; i++)
			for (int l = 1; l <= 3; l++)
				Resources.Register ("Pets/pet" + i + "_" + l, new GameObject ("pet" + i + "_" + l, typeof(MeshRenderer)));
		var icon = new GameObject ("RecordPointIcon", typeof(UISprite));
		Resources.Register ("others/RecordPointIcon", icon);
	}

	static GameObject Moto (int index)
	{
		var moto = new GameObject ("Moto" + index);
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
		mc.body = body.rigidbody;
		mc.frontWheel = front.transform;
		mc.rearWheel = rear.transform;
		mc.frontFork = frontFork.transform;
		mc.rearFork = rearFork.transform;
		mc.PlayerCollider = playerCollider.transform;
		moto.AddComponent<TransformRec> ();
		moto.transform.position = new Vector3 (0, 0.5f, 10);
		return moto;
	}

	static GameObject Part (GameObject moto, string name, System.Type collider)
	{
		GameObject part = Child (moto, name);
		part.AddComponent<Rigidbody> ();
		part.AddComponent (collider);
		part.AddComponent<MeshRenderer> ();
		return part;
	}

	/// <summary>Registers the GamePlay scene (and Loading): the camera with its sound manager, and
	/// the Scene Manager object with SceneManager, GUIController, PlayTime and their panels.</summary>
	protected void RegisterGamePlay ()
	{
		Engine.RegisterScene ("Loading", () => {
			var loading = Make<LoadingSceneManager> ();
			loading.rider = new[] { Child (loading.gameObject, "r0", false), Child (loading.gameObject, "r1", false), Child (loading.gameObject, "r2", false) };
			loading.shaderColor = new[] { Color.red, Color.green, Color.blue };
			loading.BGB.material = new Material (Shader.Find ("Unlit"));
			loading.gameObject.SetActive (true);
		});
		Engine.RegisterScene ("GamePlay", BuildGamePlay);
	}

	void BuildGamePlay ()
	{
		camera = new GameObject ("Main Camera", typeof(Camera), typeof(Skybox)) { tag = "MainCamera" };
		camera.SetActive (false);
		camera.AddComponent<SmoothFollow> ();
		MotoSoundManager sound = Make<MotoSoundManager> ("Sound Manager", camera);
		sound.gameObject.SetActive (true);

		sceneManagerObject = new GameObject ("Scene Manager");
		sceneManagerObject.SetActive (false);
		var fire = Make<FireWorkManager> ("FireWorks", sceneManagerObject);
		fire.fireworks = Enumerable.Range (0, 5).Select (i => new GameObject ("Firework" + i)).ToArray ();
		foreach (GameObject firework in fire.fireworks) Resources.Register ("fireworks/" + firework.name, firework);
		fire.gameObject.SetActive (true);
		MultiPlayersName names = Make<MultiPlayersName> ("Names", sceneManagerObject);
		Fill (Child<FollowPlayer> (names.gameObject, "Player1"));
		Fill (Child<FollowPlayer> (names.gameObject, "Player2"));
		names.gameObject.SetActive (true);
		gui = sceneManagerObject.AddComponent<GUIController> ();
		sceneManager = sceneManagerObject.AddComponent<SceneManager> ();
		PlayTime time = sceneManagerObject.AddComponent<PlayTime> ();
		Fill (sceneManager);
		sceneManager.skyboxes = new[] { new Material (Shader.Find ("Skybox")) };
		sceneManager.soundManager = sound;
		sceneManager.shadow.AddComponent<ChangeOrthographicSize> ();
		sceneManager.shadow.AddComponent<Projector> ();
		Fill (time);
		gui.timeInterface = sceneManagerObject;
		Fill (gui);
		Child<UILabel> (gui.playInterface, "Life Bar/LifeCount");
		Child (gui.playInterface, "Video Button");
		Child<UISprite> (gui.useGasBtn.gameObject, "BackgroundImg");
		Child<UILabel> (gui.savemeInterface, "price");
		Child<UISprite> (gui.savemeInterface, "Jewel");
		Child<UILabel> (gui.payFailedInterface, "message");
		Child<UILabel> (gui.creatGameInterface, "yourSprite/yourscore");
		Child (gui.creatGameInterface, "yourSprite/yournotfinish");
		BossDialogUI boss = gui.bossDialogInterface.AddComponent<BossDialogUI> ();
		boss.gui = gui;
		Fill (boss);
		boss.Bosses = new[] { Child (boss.gameObject, "Boss0", false) };
		finished = gui.finishInterface.AddComponent<Finished> ();
		finished.sceneManager = sceneManager;
		Fill (finished);
		finished.stars = new[] { Child<UISprite> (gui.finishInterface, "Star1"), Child<UISprite> (gui.finishInterface, "Star2"), Child<UISprite> (gui.finishInterface, "Star3") };
		foreach (UISprite star in finished.stars) star.gameObject.SetActive (false);
		failed = gui.failedInterface.AddComponent<Failed> ();
		Fill (failed);
		failed.zoneIdKey = ADCAdManager.PlaySceneAdZone;
		Fill (gui.buyGasInterface.AddComponent<BuyGas> ());
		Fill (gui.buyPowerInterface.AddComponent<BuyPower> ());
		time.pauseInterface.AddComponent<PauseUI> ();
		Fill (gui.replayFinishInterface.AddComponent<ReplayFinishUI> ());
		Fill (gui.multipleResultInterface.AddComponent<MultipleResultUI> ());
		gui.finishInterface.SetActive (true);
		gui.failedInterface.SetActive (true);
		playUI = gui.playInterface.AddComponent<PlayUI> ();
		playUI.sceneManager = sceneManager;
		Fill (playUI);
		playUI.TaskStatusEnd.gameObject.AddComponent<TweenAlpha> ().enabled = false;
		playUI.TaskStatusEnd.gameObject.AddComponent<TweenScale> ().enabled = false;
		Child<UISprite> (playUI.btnJump, "jump");
		Child (playUI.btnJump, "BG");
		Child<UIButton> (gui.playInterface, "Gas Button");
		Child<UISprite> (gui.playInterface, "Gas Button/BackgroundImg");
		gui.playInterface.SetActive (true);
		suggest = Make<SuggestUI> ("Suggest", sceneManagerObject);
		suggest.sceneManager = sceneManagerObject;
		foreach (UILabel price in new[] { suggest.riderPrice, suggest.motoPrice, suggest.petPrice })
			price.transform.parent = Child (suggest.gameObject, price.name + "Group").transform;
		suggest.gameObject.SetActive (true);
		camera.SetActive (true);
		sceneManagerObject.SetActive (true);
	}

	protected HomePageUI home;
	protected DialogUI dialog;
	protected TipsUI tipsUI;

	/// <summary>Registers the HomePage scene: the home menu with its dialogs and tips, and the
	/// multiplayer hub with its create, join and message panels; more panels are added by the
	/// tests that use them.</summary>
	protected void RegisterHomePage (Action<GameObject> panels = null)
	{
		Engine.RegisterScene ("HomePage", () => {
			var root = new GameObject ("UI Root");
			root.SetActive (false);
			home = root.AddComponent<HomePageUI> ();
			DialogManger manager = root.AddComponent<DialogManger> ();
			Fill (home);
			home.singlePlayer.name = "SinglePlayer";
			home.multiplayers.name = "MultiPlayers";
			home.dailyReward.name = "DailyReward";
			home.rateUs.name = "RateUs";
			foreach (GameObject b in new[] { home.store, home.mission, home.challenge, home.setting, home.character, home.pet, home.moto })
				b.name = char.ToUpper (b.name [0]) + b.name.Substring (1);
			foreach (GameObject b in new[] { home.singlePlayer, home.multiplayers, home.dailyReward, home.rateUs, home.store, home.mission, home.challenge, home.setting, home.character, home.pet, home.moto })
				b.SetActive (true);
			Child<UISprite> (home.multiplayers, "MsgCount");
			Child<UILabel> (home.multiplayers, "MsgCount/Label");
			Child (home.dailyReward, "Tips");
			Child (home.challenge, "Tips");
			dialog = Make<DialogUI> ("Dialogs", Child (root, "Dialog Panel"));
			foreach (GameObject d in new[] { dialog.waitDialog, dialog.failedDialog, dialog.confimDialog, dialog.noMoneyDialog })
				Child<UILabel> (d, "Label");
			dialog.gameObject.SetActive (true);
			manager.dialog = dialog;
			home.singlePlayerPlane.transform.SetAsLastSibling ();
			Fill (home.playerInfo.AddComponent<PlayerInfoUI> ());
			TipsUI tips = tipsUI = Make<TipsUI> ("Tips", root);
			Child<UISprite> (tips.tips, "Icon");
			Child<UILabel> (tips.tips, "Value");
			Resources.Register ("prefab/tip", tips.tips);
			tips.gameObject.SetActive (true);

			GameObject multi = home.multiPlayerPlane;
			var hub = multi.AddComponent<MultiPlayersUI> ();
			hub.homepagePlane = root;
			Fill (hub);
			var create = hub.cratePlane.AddComponent<CreateGameUI> ();
			create.dialog = dialog;
			Fill (create);
			create.difficultyConfig = new[] {
				new CreateGameUI.DifficultyConfig { difficulty = CreateGameUI.Difficulty.Easy, minValue = 100, maxValue = 1000, stepNumber = 9, initStep = 1 },
				new CreateGameUI.DifficultyConfig { difficulty = CreateGameUI.Difficulty.Normal, minValue = 500, maxValue = 5000, stepNumber = 9, initStep = 0 },
				new CreateGameUI.DifficultyConfig { difficulty = CreateGameUI.Difficulty.Hard, minValue = 1000, maxValue = 10000, stepNumber = 9, initStep = 0 }
			};
			foreach (string d in new[] { "Easy", "Normal", "Hard" }) Child<UIToggle> (create.gameObject, "Difficulty/" + d);
			var join = hub.joinPlane.AddComponent<JoinGameUI> ();
			join.dialog = dialog;
			Fill (join);
			join.site.items.AddRange (new[] { "", "", "" });
			join.difficulty.items.AddRange (new[] { "", "", "", "" });
			join.roomList.transform.parent = Child (join.gameObject, "Scroll/Panel").transform;
			join.roomList.AddComponent<UIGrid> ();
			join.roomList.SetActive (true);
			RoomUI room = Make<RoomUI> ("Room");
			Child<UIButton> (room.gameObject, "Challenge");
			room.gameObject.SetActive (true);
			Resources.Register ("prefab/room", room.gameObject);
			join.room = room.gameObject;
			var message = hub.messagePlane.AddComponent<GameMessageUI> ();
			message.dialog = dialog;
			GameObject lists = Child (message.gameObject, "Lists");
			Child (lists, "Coins");
			Child (message.gameObject, "Coins/CoinIcon");
			message.room = ResultRow (Child (lists, "Panel1/List1"), "Row");
			message.room2 = ResultRow (Child (lists, "Panel2/List2"), "Row2");
			Fill (message);
			if (panels != null) panels (root);
			root.SetActive (true);
		});
	}

	protected SinglePlayerUI map;
	protected SceneSelectUI worlds;

	/// <summary>The world picker and the single-player map: 80 level buttons on a line, the bike
	/// marker, the bosses, the level dialog and the jewel-unlock dialog.</summary>
	protected void SinglePlayerPanels (GameObject root)
	{
		Make<HomepageSoundManager> ("Music", root).gameObject.SetActive (true);
		worlds = Make<SceneSelectUI> ("Worlds", root);
		worlds.homepagePlane = root;
		worlds.lvGroup = new[] { Child (worlds.gameObject, "Group1", false), Child (worlds.gameObject, "Group2", false), Child (worlds.gameObject, "Group3", false) };
		worlds.title.gameObject.AddComponent<UISprite> ();
		Child (worlds.scene2.gameObject, "Lock");
		map = home.singlePlayerPlane.AddComponent<SinglePlayerUI> ();
		map.homepagePlane = root;
		Fill (map);
		map.mapCamera.transform.position = new Vector3 (0, 30, -10);
		map.mapCamera.gameObject.SetActive (true);
		map.map1Vector = Enumerable.Range (0, 80).Select (i => new Vector3 (4 * i, 0, 0)).ToArray ();
		map.map1Rote = new Vector3[80];
		map.map1ReverseVector = map.map1Vector;
		map.map1ReverseRote = map.map1Rote;
		map.bossRac = Enumerable.Range (0, 8).Select (i => {
			var boss = Make<BossRac> ("Boss" + i, map.gameObject);
			boss.gameObject.AddComponent<Animator> ();
			boss.bossIndex = i;
			boss.bossMaterial = new Material (Shader.Find ("Diffuse"));
			boss.gameObject.SetActive (true);
			return boss;
		}).ToArray ();
		Child (map.cgPlane.AddComponent<CGUI> ().gameObject, "BlackBg");
		map.cgPlane.transform.parent = root.transform;
		home.cgPlane = map.cgPlane;
		map.cgPlane.SetActive (true);
		map.ufoMove = new AnimationClip { length = 1 };
		Child (map.gameObject, "Map");
		foreach (GameObject buttons in new[] { map.mapBtn1, map.mapBtn2 }) {
			buttons.transform.parent = Child (map.gameObject, "Map/Scroll/Panel").transform;
			buttons.SetActive (true);
		}
		for (int i = 1; i <= 80; i++) {
			GameObject level = Child (i <= 40 ? map.mapBtn1 : map.mapBtn2, "Level" + i, false);
			Child<UIButton> (level, "Button");
			Child<UILabel> (level, "Button/LvNum");
			Child<UISprite> (level, "Button/Background");
			for (int s = 1; s <= 3; s++) Child<UISprite> (level, "Button/Star/Star" + s);
			level.AddComponent<LevelUI> ();
			level.SetActive (true);
		}
		var detail = map.detail.AddComponent<LevelDetailUI> ();
		Fill (detail);
		var unlock = map.unlock.AddComponent<LevelUnlockUI> ();
		unlock.levelDetail = map.detail;
		unlock.dialog = dialog;
		Fill (unlock);
		Fill (unlock.playerInfo);
	}

	static GameObject ResultRow (GameObject list, string name)
	{
		list.AddComponent<UIGrid> ();
		var row = Make<GameResultUI> (name, list);
		row.coins.transform.parent = Child<UIWidget> (row.gameObject, "CoinGroup").transform;
		row.replay.gameObject.AddComponent<TweenColor> ().enabled = false;
		row.gameObject.SetActive (true);
		return row.gameObject;
	}

	/// <summary>The Yes button of an open home-page dialog.</summary>
	protected void Yes (GameObject openDialog)
	{
		dialog.BtnClick (Child (openDialog, "Yes"));
		Engine.Run (0.3f);
	}

	protected void LoadHomePage ()
	{
		Application.LoadLevel ("HomePage");
		Frames (2);
	}

	/// <summary>A click on a button of a panel whose handler dispatches on the button's name.</summary>
	protected static GameObject Button (string name) { return new GameObject (name); }

	/// <summary>Closes the pre-race suggestion with Start, as the player does, and runs the countdown.</summary>
	protected void Go ()
	{
		if (suggest.gameObject.activeSelf) suggest.BtnClick (Button ("btnStart"));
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
