using UnityEngine;

static public class GameConfig {
	public const float DialogTime = 0.25f;
	public const string MainUI = "Textures/MainScene/"; 
	public const string ScenePath = "Scenes/Scene";
	public const string GameLevelPath = "Levels/Level";
	public const string MotoPrefabPath = "Moto/Moto";
	public const string PetPrefabPath = "Pets/pet";
	public const string CharactorPrefabPath = "Charactors/Player";
	public const string QuestItemPath = "QuestItems/QuestItem_";
	public const string MotorbikeBodyPrefix = "Moto";
	public const string MotorbikeBodySuffix = "Body";
	public const string MotoRefitEffectPath = "QuestItems/MotoRefitEffect"; //cai zhuang xiao guo lujin
	
	public const string MainUIObject = "MainSceneObject/";
	public const string MotoConfig = "Configs/Motos/moto";

	public static readonly int powerCostForPerSingleGame 	= 2;//the power cost for viewe motorcycle
	public static readonly int powerCostForPerMultipleGame 	= 5;//the power cost for play online
	public static readonly int powerUnitPrice 				= 2;//the price for one power
	public static readonly int retryCountForPerGame 		= 2; //each game replay times
	public static readonly float gasLiftTime 				= 10;//the gas stay life time
	public static readonly float gasIncreaseSpeed 			= 10;//accelerate speed
	public static readonly int gasUnitPrice 				= 10;
	public static readonly int levelCountInScene 			= 40;
	public static readonly int totalSceneCount 				= 2;
	/// <summary>
	/// Sentinel for an unfinished result; it is kept far above any real value.
	/// </summary>
	public static readonly int NOT_FINISH 					= 99999999;
	public static readonly int MaxPower 					= 30;
	/// <summary>
	/// 122500 is 350 squared, matching the trailing note.
	/// </summary>
	public static readonly int MaxAngularVelocity			= 122500;//350
	public static readonly int MaxAngularVelocityForceFactor= 10;

	/// <summary>
	/// The sprite name for all body and wheel skin.
	/// </summary>
	public static string[] MotoSpriteName 					= new string[] {"result_select_moto1", "result_select_moto2", 
																			"result_select_moto3", "result_select_moto4",
																			"result_select_moto5", "result_select_moto6",
																			"result_select_moto7", "result_select_moto8",
																			"result_select_moto9", "result_select_moto10"};

	/// <summary>
	/// The sprite name for all rider skin.
	/// </summary>
	public static string[] RiderSpriteName 					= new string[] {"result_select_renwu1", "result_select_renwu2",
																			"result_select_renwu3", "result_select_renwu4", 
																			"result_select_renwu5", "result_select_renwu6", 
																			"result_select_renwu7", "result_select_renwu8", 
																			"result_select_renwu9"};
	
	public static string[] PetSpriteName 					= new string[] {"result_select_pet1", "result_select_pet2",
																			"result_select_pet3", "result_select_pet4", 
																			"result_select_pet5", "result_select_pet6", 
																			"result_select_pet7"};
	
	/// <summary>
	/// Cap on stored power, separate from MaxPower.
	/// </summary>
	public static readonly int LimitPower 					= 999; //the power limmit
	
	public static int currentLevel 							= 1;
	public static bool isSelect 							= false;
	/// <summary>
	/// Derived at type initialisation: 2 scenes times 40 levels gives 80.
	/// </summary>
	public static int maxLevel 								= totalSceneCount * levelCountInScene;
	public static int motorbikeIndex 						= 1;
	public static int playerIndex 							= 1;
	public static int petIndex 								= 1;
	public static int motorbikeTextureIndex 				= 1;
	public static int riderOutfitIndex 						= 0;
	/// <summary>
	/// me: Multi game ID to know what game is booked.
	/// It's also used to check the user is in a multiplayer game or not.
	/// </summary>
	public static int currMultiGameId 						= 0;

	public static bool gameFirstLoad 						= true;
	public static bool firstTouch 							= false;
	public static bool isMusic 								= true;	
	public static bool isVibrate 							= true;	
	public static bool isSound 								= true;
	public static bool isTouch 								= true;	
	public static bool isAdReward 							= false; //whether player watch the ad
	public static bool isRewardPower 						= false; //whether watch the reward
	public static bool isButtonClick 						= false; //whether bottom button is clicked
	public static float maxImpactTolerance 					= 1.0e-12f;
	public static int newbieIndex 							= 0;//newbie process index
	public static int tryOutTime 							= 72; //the try out time
	/// <summary>
	/// Each row holds score, line, reward coin and reward gems, ordered from highest rank to
	/// lowest.
	/// </summary>
	public static int[,] rankingData 						= new int[,]{
		/* score, line, reward coin, reward gems*/
            {20000, 25000, 500, 750},	/*The Godfather*/
            {15000, 19999, 450, 500},	/*The Don*/
            {10000, 14999, 200, 300},	/*Ruthless*/
            {5000,  9999,  100, 200},	/*Cruel*/
            {2500,  4999,  75,  100},	/*Tough*/
            {1000,  2499,  50,  75},	/*Cruising*/
            {500,   999,   25,  50},	/*Strut*/
            {200,   499,   10,  25},	/*Strausser*/
			{100,   199,   1,   10},	/*Noob*/
			{20,    99,   0,	3},		/*Muppet*/
			{2,     20,   0,	0}		/*you got pull*/
	};
	/// <summary>
	/// The challenge list defult data.
	/// </summary>
	public static float[,] challengeData 					= new float[,] {
		//  TIME    MAXPOWER BEST SCORE  GOLD  GEMS
		{12f, 		50,      100,  		1000, 300}, 
		{60f,  		50,      100,  		1000, 300}, 
		{10f, 		50,      100,  		1000, 300}, 
		{14f, 		50,      100,  		1000, 300}
	}; 

	/// <summary>
	/// The start of the game.
	/// </summary>
	public static int currentMode 					= SceneMode.Splash;

	/// <summary>
	/// The number of the rating UI displayed
	/// </summary>
	public static double[] ratingTimes 						= new double[2];

	/// <summary>
	/// The rating bonus coins number according to times when display the rate UI
	/// </summary>
	public static int[] ratingBonus 						= new int[3];

	/// <summary>
	/// Rate us URL
	/// </summary>
	public static string rateURL							= "market://details?id=com.melrarel.games.mastermoto2";

	/// <summary>
	/// Cost of save point
	/// </summary>
	public static  int saveCost 							= 300;

	/// <summary>
	/// Quest Numbers of each level
	/// </summary>
	public static  int questNum 							= 5;

	/// <summary>
	/// The max promo bundle number that can be generated per day. 
	/// </summary>
	public static int maxPromoBundle 						= 4;

	/// <summary>
	/// The init gold.
	/// </summary>
	public static int initGold 										= 2200;

	/// <summary>
	/// The init fixed save point.
	/// </summary>
	public static int initFixedSave 								= 3;

	/// <summary>
	/// This value is to indentify player connection to http or not.
	/// </summary>
	public static bool isNetWork                                    = true;

	/// <summary>
	/// When network is ok, this value is used to store online date time.
	/// </summary>
	public static string netWorkDateTime                            = System.DateTime.MinValue.ToString();

	/// <summary>
	/// The player score last time.
	/// </summary>
	/// 
	public static int currentPlayerScore                            = 0;
	/// <summary>
	/// The player up ranking.
	/// </summary>
	/// 
	public static int playerUpRanking								= 0;


	/// <summary>
	/// The current player ranking.
	/// </summary>
	/// 
	public static int currentPlayerRanking  						= 25000;

	/// <summary>
	/// The current ranking type.
	/// </summary>
	/// 
	public static RankingType currentRankingType        			= RankingType.Null;

	/// <summary>
	/// Exceed the ranking interface
	/// </summary>
	public static bool isExceed										= false;

	/// <summary>
	/// The daily mission activities.
	/// </summary>
	public static int dailyMissionActivities						= 0;

	/// <summary>
	/// The return value.
	/// </summary>
	public static int returnValue 									= 0;

	/// <summary>
	/// The default moto body.
	/// </summary>
	public static string defaultMotorStatus							= "1#2#0#";
	/// <summary>
	/// The default player status.
	/// </summary>
	public static string defaultPlayerStatus						= "1#1#0#0#0";
	/// <summary>
	/// The daily mission.
	/// </summary>
	public static string dailyMissionRewardStatus					= "0#0#0#0";
	/// <summary>
	/// The default rate UI counter.
	/// </summary>
	public static int defaultRateUICounter							= 3;

	/// <summary>
	/// The defaul min ranking.
	/// </summary>
	public static int defaultMinRanking								= 25000;

	/// <summary>
	/// The default status of quest 1x2.
	/// </summary>
	public static string defaultQuestStatus							= "000000000000";

	/// <summary>
	/// The default star for score.
	/// </summary>
	public static int[] defaultStarForScore							= new int[]{500, 300, 100};

	/// <summary>
	/// The multiplayer site.
	/// </summary>
	public static string[] multiplayerSite 							= { "MultiPlayerWorld1", 
																		"MultiPlayerWorld2"
	};

	/// <summary>
	/// The multiplayer difficulty.
	/// </summary>
	public static string[] multiplayerDifficulty					= { "JoinPlayerEasy", 
																		"JoinPlayerNormal", 
																		"JoinPlayerHard"
	};


	/// <summary>
	/// Nine avatar sprite names; an index into this array must stay in the range 0..8.
	/// </summary>
	public static string[] multiPlayersIcon 						= new string[]{
		"tx_1",
		"tx_2",
		"tx_3",
		"tx_4",
		"tx_5",
		"tx_6",
		"tx_7",
		"tx_8",
		"tx_9"
	};
	


	public static int currentScene
	{ 
		// Maps a 1-based level to a 1-based scene: levels 1..40 give scene 1, level 41 gives scene
		// 2.
		get{return (currentLevel - 1)/levelCountInScene + 1;} 
	}

    /*Return the current pet index, zero is null*/
	public static int currPetIndex
	{
		// A pet whose stored status is 0 counts as no pet, so 0 is returned instead of the index.
		get{ return GameDataManger.GetPetStatus(petIndex).status == 0 ? 0 : petIndex;}
	}

    /*Get the current level data*/
	public static MultiPlayerModel curMultipleResult
	{
		// Looks up the model keyed by the current game id as a string; a missing key throws from
		// the dictionary indexer.
		get {return MultiPlayersGame.MultiPlayerModels[currMultiGameId.ToString()];}
	}
}
