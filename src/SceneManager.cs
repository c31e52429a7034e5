/*
 * Builds a race scene from GameConfig and the static gameMode. Awake puts the level prefab into a
 * background, spawns the player's bike, rider and pet, and, depending on the mode, starts
 * recording or spawns replay bikes from recorded files. Start labels the riders and the level,
 * then calls StartGame unless a boss dialog was started; StartGame's countdown ends in
 * BeginGameActive, which hands over control. Update ends replays once play time passes the
 * recorded finish times and, in two-bike replays, moves a camera point between the bikes. Static
 * fields carry positions, counters and the mode across scene loads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// 场景管理器，负责加载场景、设置背景和机车等，场景主逻辑质
/// </summary>
public class SceneManager : MonoBehaviour {
	/// <summary>
	/// Game modes that the settings panel's replay and level buttons follow.
	/// </summary>
	public enum GameMode { ENDLESS, CHEST, CAMPAIGN, DEMO }

	/// <summary>
	/// Set false when the countdown starts and true in BeginGameActive.
	/// </summary>
	public static bool isGameStarted = false;								//比赛是否开始

	#region 摩托车在每次游戏中的记录

	/// <summary>
	/// createMoto overwrites defaultPos with the bike prefab's position; startPos and savedPos copy
	/// this struct value once at type initialization and do not follow later changes.
	/// </summary>
	public static Vector3 defaultPos = new Vector3(0, 0.5f, 10); // 开始点
	public static Vector3 startPos = defaultPos; // 开始点
	public static Vector3 savedPos = defaultPos; // 记录点
	/// <summary>
	/// Incremented on every StartGame call.
	/// </summary>
	public static int playTimeCounter = 0; // 在Replay中计算玩的次数

	/// <summary>
	/// True only until the first Awake after InitGame; while it is true, Awake reinitializes the
	/// camera.
	/// </summary>
	private static bool isNewGame = true; // 判断是否是第一次开始游戏

	/// <summary>
	/// Compared against SceneMode constants; it chooses Awake's setup, Start's name labels and
	/// Update's replay checks.
	/// </summary>
	public static int gameMode = 0;
	public static float LastDeadPostionZ = 0f;
	public static TimeSpan LastDeadTimeSpan = TimeSpan.Zero;

	/// <summary>
	/// 初始化游戏环境
	/// </summary>
	public static void InitGame()
	{
		// Call before loading a fresh game, so the next Awake resets the camera and the retry
		// count returns to its per-game value.
		isNewGame = true;
        GUIController.retryCount = GUIController.retryCountForPerGame;
	}

	#endregion

	public GameObject interfaceObj;
	public UILabel levelLabel;
	public GameObject readyGo;
	public Material[] skyboxes;

	[HideInInspector]
	public Transform cameraTarget;

	/// <summary>
	/// Gets the current scene.当前场景
	/// </summary>
	/// <value>The current scene.</value>
	[HideInInspector]
	public GameObject scene;
	/// <summary>
	/// 当前摩托车
	/// </summary>
	public static GameObject moto;

	/// <summary>
	/// 当前玩的总时间
	/// </summary>
	private static TimeSpan playedTime = TimeSpan.Zero;

	/// <summary>
	/// Camera choice in two-bike replays: 0 is automatic, 1 the first bike, 2 the second;
	/// SwitchCamera changes it.
	/// </summary>
	int currTarget = 0;
	Transform cameraTarget1;
	Transform cameraTarget2;

	/// <summary>
	/// 摩托车1运送目标时所花的时间
	/// </summary>
	float moto1FinishTime=0;

	/// <summary>
	/// 摩托车2运送目标时所花的时间
	/// </summary>
	float moto2FinishTime = 0;
	
	/// <summary>
	/// 用于判断是否播放完成
	/// </summary>
	public bool isReplaying = false;
	//当前摩托车2
	GameObject moto2;
	/// <summary>
	/// Taken from the main camera in Awake; its target becomes a bike body or the separate
	/// CameraTarget point.
	/// </summary>
	SmoothFollow mainCamera;
	public GameObject ProgressBar;
	public GameObject shadow;
	public MotoSoundManager soundManager;
	/// <summary>
	/// 广告区域key
	/// </summary>
	private readonly string zoneIdKey = ADCAdManager.PlaySceneAdZone;
    /// <summary>
    /// Gap in z at which the automatic replay camera's offset from the leading bike peaks; see
    /// Update.
    /// </summary>
    float screenWidth = 5;

	void Clear() {
		scene = null;
		moto = null;
	}

	void Awake() {
		// The main camera must carry SmoothFollow, because Awake sets its target later.
		mainCamera = Camera.main.GetComponent<SmoothFollow>();
		if (isNewGame) {
			mainCamera.InitCamera();
		}
		// The level prefab is loaded from Resources by level number and placed at the origin.
		string path = GameConfig.GameLevelPath + GameConfig.currentLevel;
		GameObject tmp = (GameObject)Resources.Load(path);
		scene = (GameObject)Instantiate(tmp, Vector3.zero, Quaternion.identity);
		//找场景，使用当前关卡最大的场景
		GameObject background = (GameObject)Resources.Load(GameConfig.ScenePath + GameConfig.currentLevel);
		// If this level has no background, the loop tries each lower level number down to 1; for
		// example, level 7 with backgrounds only for levels 1 and 5 uses level 5.
		for (int i = GameConfig.currentLevel; background == null && i > 1; i--,
			                                        background = (GameObject)Resources.Load(GameConfig.ScenePath + (i))) {
		}
		GameObject sceneBg = (GameObject)Instantiate(background, background.transform.position, background.transform.rotation);
		// The level becomes a child of the background, at its origin and with unit scale.
		scene.transform.parent = sceneBg.transform;
		scene.transform.localPosition = Vector3.zero;
		scene.transform.localScale = Vector3.one;
		LevelConfig lc = scene.GetComponent<LevelConfig>();
		int petLevel = 0;
		// Rollback and ReplayNoTouch show only recorded bikes, so the player's bike, pet and
		// camera target are set up only in the other modes.
		if (gameMode != SceneMode.Rollback && gameMode != SceneMode.ReplayNoTouch) {
		    // Pet level is 0 when no pet is chosen; the same value is passed to StartRecord.
		    petLevel = GameConfig.currPetIndex <= 0 ? 0 : GameDataManger.GetPetStatus(GameConfig.currPetIndex).level;
            moto = createMoto(GameConfig.motorbikeIndex, GameConfig.playerIndex);
            if (GameConfig.currPetIndex > 0) {
                createPet(moto, GameConfig.currPetIndex, petLevel);
            }
            // The bike learns its camera and this manager through SendMessage, so the receivers
            // are methods on the bike's components.
            moto.SendMessage("SetCamera", Camera.main.gameObject);
            moto.SendMessage("SetSceneManager", gameObject);
            gameObject.GetComponent<GUIController>().SetControlledObj(moto);
			
			// The bike stays uncontrollable until BeginGameActive ends the countdown.
			moto.GetComponent<Motorcycle_Controller>().isControllable = false;
			
			cameraTarget1 = moto.transform.FindChild("MotoBody");
			mainCamera.SetTarget(cameraTarget1);
		}
		// Every mode uses the first skybox.
		Camera.main.GetComponent<Skybox>().material = skyboxes[0];
		ProgressBar.SetActive(false);
		switch (gameMode) {
			case SceneMode.HighScoreSingle:
                ProgressBar.SetActive(true);
                // Every tenth level in this mode is a boss race: a sample record is copied out of
                // StreamingAssets and replayed on a second bike.
                if (GameConfig.currentLevel % 10 == 0) {
				//每第10关播放一遍视频
					MissionController.JoinBossBattle();
					//播放大赛录像
					string filepath = getSampleRecord(GameConfig.currentLevel);
					if (File.Exists(filepath)) {
					PlayRecDataModel.PlayRecData data = new PlayRecDataModel.PlayRecData(filepath);
                    GUIController.recDataScore = data.HeadInfo.score;
					moto2 = createMoto(data.HeadInfo.moto_id, data.HeadInfo.rider_id);
					GameObject tmppet = null;
					if (GameConfig.currPetIndex > 0) {
						// The rival's pet is the level's suggested pet at level 3, and it is
						// spawned only if the player has a pet.
						tmppet = createPet(moto2, lc.SuggestPet, 3);
					}
					TransformPlay.ChangeMoto(moto2, tmppet, data, true);
				}
			}
			break;
		case SceneMode.Rollback:
			//播放视频录像
			MissionController.WatchSampleVideo();
			string path1 = getSampleRecord(GameConfig.currentLevel);
			PlayRecDataModel.PlayRecData data1 = new PlayRecDataModel.PlayRecData(path1);
			// Finish time is the score plus 1000, divided by 1000; a score of 42500 ends the
			// replay at 43.5 seconds of play time.
			moto1FinishTime = (data1.HeadInfo.score+1000)/1000f;
                moto = createMoto(data1.HeadInfo.moto_id, data1.HeadInfo.rider_id);
                GameObject tmppet1 = null;
                if (GameConfig.currPetIndex > 0) {
                    tmppet1 = createPet(moto, data1.HeadInfo.pet_id, data1.HeadInfo.pet_level);
                }
                TransformPlay.ChangeMoto(moto, tmppet1, data1, false);
			cameraTarget = moto.transform.FindChild("MotoBody");
			mainCamera.SetTarget(cameraTarget);
			// Update ends this replay once play time passes moto1FinishTime.
			isReplaying = true;
			break;
		case SceneMode.CreatGame:
			// Records the player's run with the chosen bike, rider, pet and game id.
			moto.GetComponent<TransformRec>().StartRecord(GameConfig.motorbikeIndex, GameConfig.playerIndex, GameConfig.currPetIndex,petLevel, GameConfig.currMultiGameId);
			break;
		case SceneMode.MultipleGame:
			moto.GetComponent<TransformRec>().StartRecord(GameConfig.motorbikeIndex, GameConfig.playerIndex, GameConfig.currPetIndex,petLevel, GameConfig.currMultiGameId);

			//播放对手录制数据
			cameraTarget1 = moto.transform.FindChild("MotoBody");
			// The opponent is the creator's recorded run; its bike body becomes cameraTarget2,
			// while the camera stays on the player.
			string path2 = MultiPlayersGame.GetFilePath(GameConfig.curMultipleResult.creater_file);
			PlayRecDataModel.PlayRecData play2 = new PlayRecDataModel.PlayRecData(path2);
                moto2 = createMoto(GameConfig.curMultipleResult.creater_info.moto_id, GameConfig.curMultipleResult.creater_info.rider_id);
                GameObject petb = null;
                if (GameConfig.currPetIndex > 0) {
                    petb = createPet(moto2, GameConfig.curMultipleResult.creater_info.pet_id, GameConfig.curMultipleResult.creater_info.pet_level);
                }
                TransformPlay.ChangeMoto(moto2, petb, play2, true);
			cameraTarget2 = moto2.transform.FindChild("MotoBody");
			break;
		case SceneMode.ReplayNoTouch:
			//播放视频录像
			string path3 = MultiPlayersGame.GetFilePath(GameConfig.curMultipleResult.creater_file);
			PlayRecDataModel.PlayRecData play1 = new PlayRecDataModel.PlayRecData(path3);
			// Uses the same finish-time formula as Rollback.
			moto1FinishTime = (play1.HeadInfo.score+1000)/1000f;
                moto = createMoto(GameConfig.curMultipleResult.creater_info.moto_id, GameConfig.curMultipleResult.creater_info.rider_id);
                GameObject petc = null;
                if (GameConfig.currPetIndex > 0) {
                    petc = createPet(moto, GameConfig.curMultipleResult.creater_info.pet_id, GameConfig.curMultipleResult.creater_info.pet_level);
                }
                TransformPlay.ChangeMoto(moto, petc, play1, !GameConfig.curMultipleResult.isCreater);
			cameraTarget1 = moto.transform.FindChild("MotoBody");
			isReplaying = true;			
			// A second bike is added only when challenger info exists and its file is present;
			// otherwise the camera follows the first bike directly and moto2 stays null.
			if(GameConfig.curMultipleResult.challenger_info != null && MultiPlayersGame.FileExists(GameConfig.curMultipleResult.challenger_file)){
				//播放对手的视频录像
				string path4 = MultiPlayersGame.GetFilePath(GameConfig.curMultipleResult.challenger_file);
				play1 = new PlayRecDataModel.PlayRecData(path4);
				if(play1 != null){
					moto2FinishTime =  (play1.HeadInfo.score+1000)/1000f;
				}
                    moto2 = createMoto(GameConfig.curMultipleResult.challenger_info.moto_id, GameConfig.curMultipleResult.challenger_info.rider_id);
                    GameObject peta = null;
                    if (GameConfig.currPetIndex > 0) {
                        peta = createPet(moto2, GameConfig.curMultipleResult.challenger_info.pet_id, GameConfig.curMultipleResult.challenger_info.pet_level);
                    }
                    TransformPlay.ChangeMoto(moto2, peta, play1, GameConfig.curMultipleResult.isCreater);
				cameraTarget2 = moto2.transform.FindChild("MotoBody");
				
				//创建一个自动追逐点
				cameraTarget = new GameObject("CameraTarget").transform;
				// In two-bike replays the camera follows this separate point, and Update moves it
				// between the bikes.
				cameraTarget.position = cameraTarget1.position;
				
				mainCamera.SetTarget(cameraTarget);
			}
			else
				mainCamera.SetTarget(cameraTarget1);

			// When the viewer is the challenger, moto and moto2 are swapped so that moto is the
			// challenger's bike, which Start labels with the player's name.
			if(!GameConfig.curMultipleResult.isCreater && moto2 != null){
				GameObject tmp1 = moto;
				moto = moto2;
				moto2 = tmp1;
			}
			break;
		case SceneMode.CommonSingle:
			//开始比赛
			moto.SetActive(true);
			ProgressBar.SetActive(true);
			break;
		default:
			break;
		}
		// Later Awakes skip the camera reset until InitGame sets isNewGame again.
		isNewGame = false;

		ADCAdManager.IsVideoAvailableByZoneKey(zoneIdKey);
		// The shadow tracks the rear wheel of moto, so each mode must leave moto set.
		shadow.GetComponent<ChangeOrthographicSize>().RearWheel = moto.transform.FindChild("RearWheel");
	}

	/// <summary>
	/// Copies StreamingAssets/SampleRecord/L followed by the level number to the path
	/// MultiPlayersGame.GetFilePath gives for that name, and returns that path even when no copy
	/// was made. The read is polled on the main thread 50 times at 50 ms, so it blocks for at most
	/// about 2.5 seconds.
	/// </summary>
	private string getSampleRecord(int level) {
		string loadfile = "L" + level;
		string path = MultiPlayersGame.GetFilePath(loadfile);
		
		string fname = Application.streamingAssetsPath + "/SampleRecord/" + loadfile;
		WWW www = new WWW(fname);
		for (int i = 0; i < 50; i++) {
			if (www.isDone)
				break;
			Thread.Sleep(50);
		}
		// A read that failed or did not finish in time writes nothing.
		if (www.isDone && string.IsNullOrEmpty(www.error))
			File.WriteAllBytes(path, www.bytes);
		return path;
	}
	// Use this for initialization
	void Start () {
		
		ADCAdManager.IsVideoAvailableByZoneKey(zoneIdKey);
		switch (gameMode) {
			case SceneMode.HighScoreSingle:
            // The boss label needs moto2, which Awake creates only when the sample record file
            // exists.
            if (GameConfig.currentLevel % 10 == 0 && moto2 != null) {
				MultiPlayersName.SetPlayer2(moto2.transform.FindChild("MotoBody"), "Boss");
			}
			break;
		case SceneMode.MultipleGame:
			string text = string.Empty;
			PlayerInfo player = GameDataManger.CurrentPlayerInfo;
			if (player != null) {
				text = player.name;
			}
			MultiPlayersName.SetPlayer1(moto.transform.FindChild("MotoBody"),text);
			MultiPlayersName.SetPlayer2(moto2.transform.FindChild("MotoBody"), GameConfig.curMultipleResult.creater_name);
			break;
		case SceneMode.ReplayNoTouch:
			string text1 = string.Empty;
			PlayerInfo player1 = GameDataManger.CurrentPlayerInfo;
			if (player1 != null) {
				text1 = player1.name;
			}
			MultiPlayersName.SetPlayer1(moto.transform.FindChild("MotoBody"), text1);
			if (moto2 != null) {
				MultiPlayersName.SetPlayer2(moto2.transform.FindChild("MotoBody"),
				                         GameConfig.curMultipleResult.isCreater
				                         ? GameConfig.curMultipleResult.challenger_name
				                         : GameConfig.curMultipleResult.creater_name);
			}
			break;
		default:
			break;
		}

        // Shows the scene and the level within that scene; with 10 levels per scene, level 23 in
        // scene 3 shows "3 - 3".
        this.levelLabel.text = string.Format("{0} - {1}", GameConfig.currentScene, GameConfig.currentLevel - (GameConfig.currentScene - 1) * GameConfig.levelCountInScene);
        soundManager.PlaySceneSound(SoundType.GamePlayBGM);
        // In the two single modes, this method does not call StartGame when BossDialogStart
        // returns true.
        if ((gameMode == SceneMode.HighScoreSingle || gameMode == SceneMode.CommonSingle)
		    && gameObject.GetComponent<GUIController>().BossDialogStart(GuiStatus.NOT_FINISH)) {
		        
        }
        else{
            StartGame();
        }
	}
	void OnGUI()
	{
		// In two-bike replays an invisible full-screen button lets a tap change the camera.
		if (gameMode == SceneMode.ReplayNoTouch && this.cameraTarget2 != null) {
			if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, GUIStyle.none)) {
				this.SwitchCamera();
			}
		}
	}
	/// <summary>
	/// From automatic, picks the bike with the smaller z (a tie gives target 2), then alternates
	/// between 1 and 2 and never returns to automatic; it returns the name that belongs to the new
	/// target.
	/// </summary>
	public string SwitchCamera(){
		switch (currTarget) {
		case 0:
			if(cameraTarget1.position.z < cameraTarget2.position.z){
				currTarget = 1;
				return GameConfig.curMultipleResult.creater_name;
			}
			else{
				currTarget = 2;
				return GameConfig.curMultipleResult.challenger_name;
			}
		case 1:
			currTarget = 2;
			return GameConfig.curMultipleResult.challenger_name;
		case 2:
			currTarget = 1;
			return GameConfig.curMultipleResult.creater_name;
		default:
			currTarget = 0;
			return "Auto";
		}
	}
	// Update is called once per frame
	void Update () {
		
		if(gameMode == SceneMode.Rollback){
			// Rollback ends once, when play time passes the single recorded finish time.
			if(isReplaying && PlayTime.ts.TotalSeconds > moto1FinishTime){
				isReplaying = false;
				GetComponent<GUIController>().ReplayFinish();
			}
		}
		else if(gameMode == SceneMode.ReplayNoTouch){
			if(cameraTarget2 != null){
				switch (currTarget) {
				case 0://自动切换
					// dis is how far bike 1 leads bike 2 in z; a negative value means bike 2
					// leads.
					float dis = cameraTarget1.position.z - cameraTarget2.position.z;
					//显示领先的目标
					if(dis >= 0)
					{
						// The offset behind the leader grows with the gap up to screenWidth and
						// then shrinks to 0 at twice screenWidth; with screenWidth 5, gaps of 3, 5
						// and 8 give offsets of 2.4, 4 and 1.6.
						if(dis > this.screenWidth)
						{
							dis = screenWidth*2 -dis;
							if(dis < 0)
							{
								dis = 0;
							}
						}
						// A lerp factor of 7 times deltaTime eases the point toward its goal
						// instead of snapping to it.
						cameraTarget.position = Vector3.Lerp(cameraTarget.position,cameraTarget1.position-Vector3.forward*dis*0.8f,7.0f*Time.deltaTime);
					}
					else
					{
						if(dis < -this.screenWidth)
						{
							// Mirror of the case above for bike 2 leading; dis stays negative, so
							// adding it places the point behind bike 2.
							dis = -screenWidth*2 -dis;
							if(dis > 0)
							{
								dis = 0;
							}
						}
						cameraTarget.position = Vector3.Lerp(cameraTarget.position,cameraTarget2.position+Vector3.forward*dis*0.8f,7.0f*Time.deltaTime);
					}
					break;
				case 1://第一台
					cameraTarget.position = Vector3.Lerp(cameraTarget.position,cameraTarget1.position,Time.deltaTime*7.0f);
					break;
				case 2://第二台
					cameraTarget.position = Vector3.Lerp(cameraTarget.position,cameraTarget2.position,Time.deltaTime*7.0f);
					break;
				}
				// Two-bike replays finish only after both recorded finish times have passed.
				if(isReplaying && PlayTime.ts.TotalSeconds > moto1FinishTime && PlayTime.ts.TotalSeconds > moto2FinishTime){
					isReplaying = false;
					GetComponent<GUIController>().ReplayFinish();
				}
			}
			else if(isReplaying && PlayTime.ts.TotalSeconds > moto1FinishTime){
				isReplaying = false;
				GetComponent<GUIController>().ReplayFinish();
			
			}
		}
	}

	/// <summary>
	/// Loads a rider prefab and a bike prefab by index from Resources and tints both grey. It
	/// parents the rider to the bike's MotoBody at zero offset and registers it with
	/// Motorcycle_Controller. As a side effect, defaultPos becomes the bike prefab's position.
	/// </summary>
	static GameObject createMoto(int motoIndex, int riderIndex) {
		// 初始化机车和车手
		string path = GameConfig.CharactorPrefabPath + riderIndex;
		GameObject riderRes = (GameObject)Resources.Load(path);
		GameObject rider = (GameObject)Instantiate(riderRes);

		//用颜色值代替
		rider.transform.FindChild("Player").renderer.material.color = new Color(0.58f,0.58f,0.58f);
		string motoPath = GameConfig.MotoPrefabPath + motoIndex;
		GameObject motoPre = (GameObject)Resources.Load(motoPath);
		//设置机车的开始停靠点
		defaultPos = motoPre.transform.position;
		
		// The bike keeps the prefab's position but takes identity rotation.
		GameObject motoIns = (GameObject)Instantiate(motoPre, motoPre.transform.position, Quaternion.identity);
		Transform motoBody = motoIns.transform.FindChild("MotoBody");
		
		//用颜色值代替
		motoBody.renderer.material.color = new Color(0.58f,0.58f,0.58f);
		
		rider.transform.parent = motoBody;
		rider.transform.localPosition = Vector3.zero;
		rider.transform.localScale = Vector3.one;
		motoIns.GetComponent<Motorcycle_Controller>().Rider = rider;
		return motoIns;
	}

	/// <summary>
	/// Returns null for an index of 0 or less. Otherwise it spawns the empty pet rig and the model
	/// at PetPrefabPath plus index and level (index 2, level 3 gives suffix 2_3). It parents the
	/// model under the rig's pet animator, points the rig at the bike's MotoBody, and returns the
	/// model rather than the rig.
	/// </summary>
	static GameObject createPet(GameObject moto,int petIndex,int petLevel){
		if(petIndex <=0)
		{
			return null;
		}


		//创建宠物
		GameObject emptyPetPrefab = (GameObject)Instantiate(Resources.Load(GameConfig.PetPrefabPath));
		string petPath = GameConfig.PetPrefabPath+petIndex.ToString()+"_"+petLevel.ToString();
		GameObject petPrefab  = (GameObject)Resources.Load(petPath);
		GameObject pet = (GameObject)Instantiate(petPrefab,Vector3.zero,petPrefab.transform.rotation);
		// Tints the root renderer, or, when the root has none, the renderers of its direct
		// children only.
		if(pet.renderer)
		{
			pet.renderer.material.color = new Color(0.58f,0.58f,0.58f);
		}
		else
		{
			for (int i = 0; i < pet.transform.childCount; i++) {
				if(pet.transform.GetChild(i).renderer)
				{
					pet.transform.GetChild(i).renderer.material.color = new Color(0.58f,0.58f,0.58f);
				}
			}
		}
		pet.transform.parent = emptyPetPrefab.GetComponent<PetController>().petAnimator.transform;

		pet.transform.localScale = Vector3.one;
		emptyPetPrefab.GetComponent<PetController>().moto = moto.transform.FindChild("MotoBody");
		return pet;
	}
	
	/// <summary>
	/// 开始比赛
	/// </summary>
	public void StartGame() {
		// Status PAUSE marks the countdown; the race begins 4.5 s later in BeginGameActive.
		isGameStarted = false;
		GUIController.GameStatus = GuiStatus.PAUSE;
		//播放READY GO动画
		readyGo.SetActive(true);
		Invoke("BeginGameActive", 4.5f);

		// Counts every start in this session's static counter.
		playTimeCounter++;
		// Sends the start settings as an analytics event; gameMode is sent as its number.
		Dictionary<string, string> eventParam = new Dictionary<string, string>();
		eventParam.Add("Level", GameConfig.currentLevel.ToString());
		eventParam.Add("MotoId", GameConfig.motorbikeIndex.ToString());
		eventParam.Add("PlayId", GameConfig.playerIndex.ToString());
		eventParam.Add("PetId", GameConfig.currPetIndex.ToString());
		eventParam.Add("GameMode", gameMode.ToString());							
		eventParam.Add("ControlType", GameConfig.isTouch ? "Touch" : "Sensor");
		UmengInterface.TrackEvent(UmengEvent.PlayInfo, eventParam);

		// An interstitial ad is requested while the countdown runs.
		AdMobInterface.RequestInterstital();
	}

	/// <summary>
	/// 开始游戏
	/// </summary>
	void BeginGameActive() {
		// RecordPoint lights its points only while the status is NOT_FINISH.
		GUIController.GameStatus = GuiStatus.NOT_FINISH;
		Motorcycle_Controller mc = moto.GetComponent<Motorcycle_Controller>();
		mc.isControllable = true;
		// This assignment replaces any earlier constraints, keeping the bike moving in the y-z
		// plane and rotating only about x.
		mc.body.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		// Play time begins counting only after the countdown.
		GetComponent<PlayTime>().SetCountTime(true);
		readyGo.SetActive(false);
		isGameStarted = true;
		AdMobInterface.DisplayBanner();
	}
}
