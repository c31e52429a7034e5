/*
 * Wraps a RacingNetworkHelper component for asynchronous multiplayer races, server time and replay
 * files, and keeps a local record of each game. The helper is created on first use, on a
 * GameObject that survives scene loads. Most operations call SetPlayer first so the helper carries
 * the current player id, rider image, name and level. Replies arrive in callbacks that update the
 * cached game dictionary, keyed by game id as text, and persist it through SaveChange. Joining
 * runs GetGameList, then JoinGame, then ConfirmJoin, since ConfirmJoin builds its record from what
 * the first two stored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class MultiPlayersGame
{

    /// <summary>
    /// Copied into the helper when it is created, so a change made after the first network call
    /// does not reach the helper.
    /// </summary>
    public static int ver_code = 1;

    #region 基本属性

    private const int app_id = 2;

    private static RacingNetworkHelper _rnh = null;
    private static RacingNetworkHelper rnh {
        get {
            if (_rnh == null)
            {
                // DontDestroyOnLoad keeps the helper alive across scene changes, so one instance
                // serves every later call.
                GameObject o = new GameObject("RacingNetworkHelper");
                GameObject.DontDestroyOnLoad(o);
                _rnh = o.AddComponent<RacingNetworkHelper>();

                _rnh.app_id = app_id;
                _rnh.ver_code = ver_code;
            }
            return _rnh;
        }
    }

    private static string _recFilePath = null;
    private static string recFilePath
    {
        get
        {
            if (_recFilePath == null)
            {
                // Built once with a trailing slash so GetFilePath can append a file name directly.
                // The folder is created if it is missing.
                _recFilePath = Application.persistentDataPath + "/GameRec/";
                if (!Directory.Exists(_recFilePath))
                {
                    Directory.CreateDirectory(_recFilePath);
                }
            }
            return _recFilePath;
        }
    }

    #endregion

    #region 时间相关

    public static DateTime TimeNow
    {
        get
        {
            // After one successful sync, time advances by the local millisecond tick count since
            // that sync. Environment.TickCount is an int that wraps after about 24.8 days of
            // uptime; the difference is taken in int, so it stays right across the wrap.
            if (lastTicksValue != 0)
            {
                return lastNetTime.AddMilliseconds(Environment.TickCount - (int)lastTicksValue);
            }

            // Before the first successful sync this returns DateTime.MinValue and starts a
            // request, unless one is already running.
            if (!isRequestingTime)
            {
                Debug.Log("请求网络时间...");
                IsNetReachable(null);
            }

            return lastNetTime;
        }
    }

    private static DateTime lastNetTime = DateTime.MinValue;

    /// <summary>
    /// A value of 0 means no sync has succeeded yet. It is set from Environment.TickCount when a
    /// server time arrives.
    /// </summary>
    private static long lastTicksValue = 0;

    private static bool isRequestingTime = false;

    public static void IsNetReachable(Action<bool, DateTime> callback)
    {
        // The flag stops TimeNow from sending more requests while this one is pending, and any
        // reply clears it.
        isRequestingTime = true;
        rnh.PrepareGame(delegate(int err_code, DateTime serverTime)
        {
            isRequestingTime = false;

            if (err_code == 0)
            {
                lastTicksValue = Environment.TickCount;
                lastNetTime = serverTime;
            }

            if (callback != null)
            {
                // The callback gets the server time even on failure. Only a zero error code
                // updates the stored time.
                callback(err_code == 0, serverTime);
            }
        });
    }

    #endregion

    #region 玩家信息

    private static MultiPlayerAttribute playerAttr = new MultiPlayerAttribute();

    private static void SetPlayer()
    {
        playerAttr.player_id = GameData.GetInt(GameKey.player_id.ToString(), 0);
        // Sends the rider index minus one as the image.
        playerAttr.player_image = GameDataManger.GetRiderIndex() - 1;

        PlayerInfo player = GameDataManger.CurrentPlayerInfo;
        playerAttr.player_name = player.name;
        playerAttr.player_level = player.level;
        
        // Pushes the identity into the helper before the caller's request goes out.
        rnh.SetPlayer(playerAttr.player_id, playerAttr.player_image, playerAttr.player_name, playerAttr.player_level);
    }

    public static bool HasRegisted()
    {
        int player_id = GameData.GetInt(GameKey.player_id.ToString(), 0);
        // Ids above 0 are only stored by a successful RegPlayer; 0 is the unset default.
        return (player_id > 0);
    }

    #endregion

    #region 恢复游戏

    public static void RegPlayer(Action<int> callback)
    {
        int image = GameDataManger.GetRiderIndex();
        PlayerInfo player = GameDataManger.CurrentPlayerInfo;
        rnh.RegPlayer(image, player.name, delegate(int err_code, int player_id)
        {
            if (err_code == 0)
            {
                // Only a successful registration stores the id, which HasRegisted and SetPlayer
                // read.
                GameData.SetInt(GameKey.player_id.ToString(), player_id);
                GameData.Save(false);
            }

            if (callback != null)
            {
                callback(err_code);
            }
        });
    }

    #endregion

    public static Dictionary<string, MultiPlayerModel> MultiPlayerModels
    {
        get
        {
            if (_MultiPlayerModels == null)
            {
                // Loaded once and cached. Callbacks change this same dictionary, and SaveChange
                // writes it back.
                _MultiPlayerModels = GameData.Get<Dictionary<string, MultiPlayerModel>>(GameKey.MultipleGameData.ToString(), new Dictionary<string, MultiPlayerModel>());
            }
            return _MultiPlayerModels;
        }
    }

    private static Dictionary<string, MultiPlayerModel> _MultiPlayerModels = null;

    public static int GetFinishCount()
    {
        Dictionary<string, MultiPlayerModel> multipleGameData = MultiPlayerModels;
        if (multipleGameData == null)
        {
            return 0;
        }

        int count = 0;
        foreach (MultiPlayerModel model in multipleGameData.Values)
        {
            // Counts finished challenges marked with finishStatus 1, which QueryGame sets the
            // first time it sees CHALLENGER_FINISHED.
            if (model.finishStatus == 1 && model.status == MultiGameStatus.CHALLENGER_FINISHED)
            {
                count++;
            }
        }

        return count;
    }

    public static void SaveChange()
    {
        GameData.Set<Dictionary<string, MultiPlayerModel>>(GameKey.MultipleGameData.ToString(), _MultiPlayerModels);
        GameData.Save(false);
    }

    #region 游戏操作

    public static void CreateGame(int difficulty, int scene_id, int level_id, string level_info, int bet, Action<int /* err_code */, int /* game_id */ > callback)
    {
        SetPlayer();

        rnh.CreateGame(difficulty, scene_id, level_id, level_info, bet, delegate(int err_code, int game_id, string creater_file, DateTime create_time)
        {
            if (err_code == 0)
            {
                // Removes before adding because Dictionary.Add throws on an existing key, so a
                // repeated game id replaces the old record.
                MultiPlayerModels.Remove(game_id.ToString());
                MultiPlayerModels.Add(game_id.ToString(), new MultiPlayerModel(playerAttr, game_id, create_time, difficulty, level_id, bet, creater_file));
                SaveChange();
            }
            if (callback != null)
            {
                callback(err_code, game_id);
            }
        });
    }

    private static List<GameList> curr_gameList;

    public static void GetGameList(int difficulty, int scene_id, int bet_min, int bet_max, int count, Action<int, List<GameList> > callback)
    {
        SetPlayer();

        rnh.GetGameList(difficulty, scene_id, bet_min, bet_max, count, delegate(int err_code, List<GameList> gameList)
        {
            if (err_code == 0)
            {
                // Kept for ConfirmJoin, which looks up the joined game in this list.
                curr_gameList = gameList;
            }
            if (callback != null)
            {
                callback(err_code, gameList);
            }
        });
    }

    static JoinGameResponse currJoinGame;

    public static void JoinGame(int game_id, Action<int /* err_code */, string /* creater_file */> callback)
    {
        SetPlayer();
        
        rnh.JoinGame(game_id, delegate(int err_code, JoinGameResponse response)
        {
            string creater_file = null;
            if (err_code == 0)
            {
                // Stored for ConfirmJoin to combine with the game list entry.
                currJoinGame = response;
                creater_file = currJoinGame.creater_file;
            }
            if (callback != null)
            {
                callback(err_code, creater_file);
            }
        });
    }

    public static void ConfirmJoin(int game_id, bool success, Action<int> callback = null)
    {
        SetPlayer();

        rnh.ConfirmJoin(game_id, success, delegate(int err_code)
        {
            if (err_code == 0)
            {
                // Uses the lists stored by GetGameList and JoinGame, so both must come from calls
                // for this same game.
                GameList gameInfo = curr_gameList.Find(delegate(GameList obj)
                {
                    return obj.game_id == game_id;
                });

                MultiPlayerModels.Remove(game_id.ToString());
                MultiPlayerModels.Add(game_id.ToString(), new MultiPlayerModel(playerAttr, gameInfo, currJoinGame));

                SaveChange();
            }
            if (callback != null)
            {
                callback(err_code);
            }
        });
    } 

    public static void FinishGame(int game_id, int player_score, MultiPlayerInfo player_info, Action<int> callback)
    {
        SetPlayer();

        rnh.FinishGame(game_id, player_score, player_info.ToString(), delegate(int err_code)
        {
            // Updates the local record even when the server call failed, passing the success flag.
            // The game_id must already be in MultiPlayerModels, or the indexer throws
            // KeyNotFoundException.
            MultiPlayerModels[game_id.ToString()].FinishGame(player_score, player_info, (err_code == 0));
            SaveChange();
            if (callback != null)
            {
                callback(err_code);
            }
        });
    } 

    public static void QueryGame(Action<int, int> callback)
    {
        List<int> game_ids = new List<int>();
        Dictionary<string, MultiPlayerModel> models = MultiPlayerModels;
        if (models == null)
        {
            if (callback != null)
            {
                callback(-1, 0);
            }
            return;
        }

        foreach (MultiPlayerModel model in models.Values)
        {
            // Only games this player created that are in CREATER_FINISHED, CHALLENGER_JOINED or
            // CHALLENGER_TIMEOUT are sent to the server.
            if (model.isCreater && 
                (model.status == MultiGameStatus.CREATER_FINISHED || 
                model.status == MultiGameStatus.CHALLENGER_TIMEOUT || 
                model.status == MultiGameStatus.CHALLENGER_JOINED))
            {
                game_ids.Add(model.game_id);
            }
        }

        // With nothing to ask about, no request is sent and the callback gets -1 and 0.
        if (game_ids.Count == 0)
        {
            if (callback != null)
            {
                callback(-1, 0);
            }
            return;
        }

        SetPlayer();
        rnh.QueryGame(game_ids, delegate(int err_code, List<QueryResult> queryResult)
        {
            int changeCount = 0;
            if (err_code == 0)
            {
                foreach (QueryResult result in queryResult)
                {
                    if (!MultiPlayerModels.ContainsKey(result.game_id.ToString()))
                    {
                        continue;
                    }

                    MultiPlayerModel model = MultiPlayerModels[result.game_id.ToString()];
                    // Server statuses are compared as ints with the local enum, so unchanged games
                    // are skipped and not counted.
                    if (result.status == (int)model.status)
                    {
                        continue;
                    }

                    model.challenger_name = result.challenger_name;
                    model.challenger_level = result.challenger_level;
                    model.challenger_image = result.challenger_image;
                    model.challenger_score = result.challenger_score;
                    model.challenger_info = new MultiPlayerInfo(result.challenger_info);
                    model.challenger_file = result.challenger_file;

                    model.status = (MultiGameStatus)result.status;

                    // The finishStatus moves from 0 to 1 once, the first time the challenger is
                    // seen finished.
                    if (model.finishStatus == 0 && model.status == MultiGameStatus.CHALLENGER_FINISHED)
                    {
                        model.finishStatus = 1;
                    }

                    changeCount++;
                }

                // Saves once per successful reply, even when no record changed.
                SaveChange();

            }
            if (callback != null)
            {
                callback(err_code, changeCount);
            }
        });
    } 

    #endregion

    #region 录像
    
    /// <summary>
    /// The ver_code parameter hides the static field of the same name inside this method.
    /// </summary>
    public static void CreateRecord(int level_id, int ver_code, MultiPlayerInfo playerInfo, int player_score, Action<int, int, string> callback)
    {
        SetPlayer();
        rnh.CreateRecord(level_id, ver_code, playerInfo.ToString(), player_score, delegate(int err_code, int record_id, string player_file, DateTime create_time)
        {
            if (err_code != 0)
            {
                // do nothing;
            }
            if (callback != null)
            {
                callback(err_code, record_id, player_file);
            }
        });
    }

    public static void ConfirmRecord(int record_id, bool success, Action<int> callback)
    {
        SetPlayer();
        rnh.ConfirmRecord(record_id, success, delegate(int err_code)
        {
            if (err_code == 0)
            {
                // do nothing;
            }
            if (callback != null)
            {
                callback(err_code);
            }
        });
    }

    public static void QueryRecord(int level_id, int ver_code, Action<int, int> callback)
    {
        SetPlayer();
        rnh.QueryRecord(level_id, ver_code, delegate(int err_code, List<QueryRecordResult> queryResult)
        {
            int changeCount = 0;
            if (err_code == 0)
            {
                // SampleGameManager.Instance.Update applies the results, and its return value is
                // reported as the change count.
                changeCount = SampleGameManager.Instance.Update(level_id, queryResult);
            }
            if (callback != null)
            {
                callback(err_code, changeCount);
            }
        });
    }

    #endregion

    #region 文件

    public static void UploadFile(string fileId, Action<int> callback)
    {
        // Uses the same name for the remote id and the local file.
        UploadFile(fileId, fileId, callback);
    }

    public static void UploadFile(string fileId, string local_file, Action<int> callback)
    {
        SetPlayer();
        string fileName = GetFilePath(local_file);
        rnh.UploadFile(fileId, fileName, callback);
    }

    public static void DownloadFile(string fileId, Action<int> callback)
    {
        string fileName = GetFilePath(fileId);
        // A file already on disk counts as success, giving 0 with no download. The callback is
        // called here without a null check.
        if (File.Exists(fileName))
        {
            callback(0);
            return;
        }

        SetPlayer();
        rnh.DownloadFile(fileId, fileName, callback);
    }

    public static string GetFilePath(string filename)
    {
        return recFilePath + filename;
    }

    public static bool FileExists(string filename)
    {
        string fileName = GetFilePath(filename);
        return File.Exists(fileName);
    }

    #endregion
}

/// <summary>
/// QueryGame casts server status ints to this enum, so the numbers must match the server's codes.
/// The negative values are error codes.
/// </summary>
public enum MultiGameStatus
{
    CREATER_DOING = 0,
    CREATER_CREATED = 1,
    CREATER_FINISHED = 2,
    CREATER_CANCELED = 3,
    CHALLENGER_JOINED = 4,
    CHALLENGER_FINISHED = 5,
    CHALLENGER_TIMEOUT = 6,
    FINISHED = 7,
    CREATER_TIMEOUT = 8,
    ERR_RECORD_NOT_FOUND = -101,
    ERR_RECORD_BET_TOO_BIG = -102
}
