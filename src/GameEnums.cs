/// <summary>
/// Save keys of GameData; a key is the member's name, sometimes with an id appended.
/// </summary>
public enum GameKey
{
	BonuseReceived, BossStatus, BounsDate, BounsTimes, ChallengeDay, ChallengeFree, ChallengeItems, ChallengeReward,
	DailyMissionDay, DailyMissionReward, DailyMissionTimes, DailySignDate, DailySignDays, FixedSaveCnt, GameControl,
	GameCurrency, GameDeadTimes, GameInit, GameLanguage, GameMusic, GameNetTime, GamePlayTime, GameSaveTimes, GameSound,
	GameVibrate, LastCheckUpdateDay, LastTimeForWatchAds, Level, LevelIndex, MotoBlueprint, MotorIndex, MotorStatus,
	MultipleGameData, NewbieStatus, PetIndex, PetStatus, PlayerInfo, PlayerRanking, PlayerScore, RateUICounter,
	RateUsStatus, RemoveAd, RewardHeart, RewardHeartTime, RiderIndex, RiderOutfitIndex, RiderStatus,
	TodayChallengePoints, TodayChallengeTimes, UnlimitedSaveMode, player_id
}

/// <summary>The home page's dialogs (DialogUI).</summary>
public enum DialogType
{
	Wait, GiftCode, UpdateName, Pay, NoHeart, NoJewels, NoCoins, Tips, Confim, HeartEmpty, RewardHeart, RateUs, VideoAD
}

/// <summary>The race scene's dialogs (GUIController.DialogShow / DialogHide).</summary>
public enum PlayGameDialogType
{
	AskLeave, AskPlayAds, BossDialog, BuyGas, BuyPower, CreatGame, GiftCode, MultipleResult, Pay, PayFailed,
	ReplayFinish, Reward, SaveMe, Wait, Wrong
}

/// <summary>
/// The engine sounds come first, up to Stop; the sound setting mutes the types after Stop.
/// </summary>
public enum SoundType
{
	Default, Acc, Deacc, Move, Slow, Stop,
	GamePlayBGM, RecordPoint, Finish, Failed, FinishStar, Celebration, SingleTaskComplete, SingleTaskFailed,
	BtnClick, BtnClose, ReadyGo, Die
}

/// <summary>Analytics event ids; the name is the id sent.</summary>
public enum UmengEvent
{
	PlayInfo, challenge_page, game_failed, game_win, jewels_cost, levelup, mission_page, unlock_level, unlock_moto,
	unlock_pet, unlock_rider
}

/// <summary>The game server's requests; the name is the request's path.</summary>
public enum URLKind
{
	RegPlayer, PrepareGame, CreateGame, GameList, JoinGame, ConfirmJoin, FinishGame, QueryResult, CreateRecord,
	ConfirmRecord, QueryRecord
}

public enum ChallengeStatus { Accept, Challenge, Get, Completed }

/// <summary>The int value indexes ChallengeUI's colours.</summary>
public enum ChallengeType { WildRider, TalentOfSkills, SafeDrive, Challenger, Fancier, PetOwner, RichBoy }

public enum RewardType { Coins, Jewel, Heart, Badge, Exp }

public enum VideoReward { Gold, Jewel }

public enum RankingType { Up, Down, Null }

/// <summary>In the order of LevelConfig.ConditionIndex and PlayUI's task icons.</summary>
public enum SingleModeTaskType { GetItem, Height, Frontflip, Backflip, Racing, DeathCount, CountingDown }

/// <summary>Index of MissionController's slots.</summary>
public enum DailyMissionID
{
	DailySign, FinishAnyLevel, UpgrageMoto, JoinMultiGame, JoinBossBattle, FinishLevelWithoutCrash, Finish3BackFlips,
	Finish3FrontFlips, JoinChallengeGame, WatchSampleVideo, CreateMultiGame, PetUpgrade
}

/// <summary>The rider's actions that a recording keeps.</summary>
public enum RiderActionType { Jump, Forward, Back, Die }

/// <summary>The app store's jewel packs; StoreUI parses these button names.</summary>
public enum ProductName { pay1, pay2 }

/// <summary>Values of SceneManager.gameMode.</summary>
public static class SceneMode
{
	public const int Splash = -1;
	public const int HighScoreSingle = 0;
	public const int Rollback = 1;
	public const int CreatGame = 2;
	public const int MultipleGame = 3;
	public const int ReplayNoTouch = 4;
	public const int Reward = 5;
	public const int CommonSingle = 6;
}

/// <summary>A level's saved state: its stars, or locked.</summary>
public static class LevelStatus
{
	public const int JEWEL = -2;
	public const int LOCK = -1;
	public const int NOSTAR = 0;
	public const int ONESTAR = 1;
	public const int TWOSTAR = 2;
	public const int THREESTAR = 3;
}

public static class DateMark
{
	public const int MIN_WIGHT_IN_MILLSEC = 60000;
	public const int SEC_WIGHT_IN_MILLSEC = 1000;
}
