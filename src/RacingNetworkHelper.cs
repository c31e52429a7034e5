/*
 * Sends the game's multiplayer and record requests to a web API through Unity WWW coroutines and
 * uploads and downloads record files, alongside small MonoBehaviours for timed self-destruction,
 * spinning, a stamina countdown and Android event tracking. Each public request method stores its
 * arguments in instance fields, sets a retry budget and starts StartRequest. StartRequest builds a
 * form from those fields with GetForm, signs the URL with calcChecksum, waits, and passes the
 * reply to responseHandler. The first responseHandler overload retries on timeout, transport
 * error, non-JSON reply or nonzero err_code, then hands err_code and the data node to the second
 * overload, which casts the caller's callback and parses the reply into the result classes.
 * Because the fields and retryCount belong to the instance, every attempt reads whatever the
 * fields hold when its form is built.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class RacingNetworkHelper : MonoBehaviour
{
    /// <summary>
    /// Request endpoints are API_URL_ROOT plus the URLKind name; file transfers use one of the two
    /// storage roots plus the file id.
    /// </summary>
    static readonly string API_URL_ROOT = "http://api.racing.example/api/networkracing/";
    static readonly string AE_STORAGE_UPLOAD_URL = "http://upload.racing.example/v2/motoxchallenge/record/";
    static readonly string AE_STORAGE_DOWNLOAD_URL = "http://download.racing.example/motoxchallenge/record/";

    /// <summary>
    /// UploadFile copies exactly 16 of its UTF-8 bytes, so it must encode to at least 16 bytes or
    /// Buffer.BlockCopy throws.
    /// </summary>
    static readonly string SECURITY_CODE = "SECURITY_CODE_16";
    /// <summary>
    /// Prefixed to the form body in calcChecksum, which sizes its buffer with a fixed 8, so this
    /// array must stay 8 bytes long.
    /// </summary>
    static readonly byte[] md5Salt = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    /// <summary>
    /// The upload reply text must equal this exactly; any other text counts as a failed upload.
    /// </summary>
    static readonly string UPLOAD_SUCCESS = "SUCCESS";

    /// <summary>
    /// Result codes handed to callbacks: 0 is success, codes from 100 up are set on this side for
    /// transport, file and reply failures, and any other err_code from the server is passed through
    /// unchanged.
    /// </summary>
    public static readonly int OPERATE_SUCCESS = 0;
    public static readonly int OPERATE_REMOTE_JOIN_CONFLICT = 10;

    public static readonly int OPERATE_FILE_ERROR = 100;
    public static readonly int OPERATE_RESPONSE_NULL = 102;
    public static readonly int OPERATE_RESPONSE_ERROR = 103;
    public static readonly int OPERATE_RESPONSE_FAILED = 104;
    public static readonly int OPERATE_RESPONSE_INVALID = 105;

    /// <summary>
    /// app_id goes into every form; ver_code is sent by CreateGame, GameList, CreateRecord and
    /// QueryRecord, and CreateRecord and QueryRecord overwrite it.
    /// </summary>
    public int app_id;
    public int ver_code;
    /// <summary>
    /// Request parameters: the public methods write them and GetForm reads them when each attempt
    /// starts, so a retry resends the values current at that moment.
    /// </summary>
    int _game_id;
    int _player_id;
    string _player_name = "Player";
    int _player_image;
    int _player_level;
    string _player_info = string.Empty;
    string _device_id = string.Empty;
    int _score;
    int _difficulty;
    int _scene_id;
    int _level_id;
    string _level_info = string.Empty;
    /// <summary>
    /// Filter defaults sent by GameList until GetGameList replaces them.
    /// </summary>
    int _bet_min;
    int _bet_max = 100000000;
    int _count = 50;
    string _game_ids = string.Empty;
    /// <summary>
    /// Sent with JoinGame; nothing in this class changes it from true.
    /// </summary>
    bool _need_confirm = true;
    bool _success;
    int _bet = 1000;
    string _fileId = string.Empty;
    string _filepath = string.Empty;
    /// <summary>
    /// Extra attempts left for the current request: 1 or 2 means 2 or 3 attempts in all. Each
    /// public method resets it, and every retry path decrements it before restarting the coroutine.
    /// </summary>
    int retryCount = 1;
    /// <summary>
    /// Sent with CreateGame and CreateRecord.
    /// </summary>
    int platform = 1;
    int level_id;
    int record_id;

    /// <summary>
    /// This is the only place _player_id and _player_level are set, so it must run before requests
    /// that send them, including after RegPlayer reports a new id. Only null is rejected; an empty
    /// name passes.
    /// </summary>
    public void SetPlayer(int player_id, int player_image, string player_name, int player_level)
    {
        if (player_name == null)
            throw new Exception("Player name must not be empty");

        _player_id = player_id;
        _player_image = player_image;
        _player_name = player_name;
        _player_level = player_level;
    }

    /// <summary>
    /// The callback gets err_code and the new player_id, or -1 on failure; the id is not stored
    /// here.
    /// </summary>
    public void RegPlayer(int player_image, string player_name, Action<int, int> callback)
    {
        if (player_name == null)
            throw new Exception("Player name must not be empty");

        _player_image = player_image;
        _player_name = player_name;

        // Keeps at most the last 36 characters of the device identifier; a 40-character id keeps
        // characters 4 to 39.
        if (SystemInfo.deviceUniqueIdentifier != null && SystemInfo.deviceUniqueIdentifier.Length > 36)
            _device_id = SystemInfo.deviceUniqueIdentifier.Substring(SystemInfo.deviceUniqueIdentifier.Length - 36);
        else
            _device_id = SystemInfo.deviceUniqueIdentifier;

        retryCount = 1;
        StartCoroutine(StartRequest(URLKind.RegPlayer, callback));
    }

    /// <summary>
    /// The callback gets the server time converted to local time, or DateTime.MinValue on error or
    /// when data is absent.
    /// </summary>
    public void PrepareGame(Action<int, DateTime> callback)
    {
        retryCount = 1;
        StartCoroutine(StartRequest(URLKind.PrepareGame, callback));
    }

    /// <summary>
    /// The callback receives err_code, game_id, the creater_file name and the create time, or -1,
    /// an empty string and MinValue on failure.
    /// </summary>
    public void CreateGame(int difficulty, int scene_id, int level_id, string level_info, int bet, Action<int, int, string, DateTime> callback)
    {
        _difficulty = difficulty;
        _scene_id = scene_id;
        _level_id = level_id;
        _level_info = level_info;
        _bet = bet;

        retryCount = 2;
        StartCoroutine(StartRequest(URLKind.CreateGame, callback));
    }

    public void GetGameList(int difficulty, int scene_id, int bet_min, int bet_max, int count, Action<int, List<GameList>> callback)
    {
        _difficulty = difficulty;
        _scene_id = scene_id;
        _bet_min = bet_min;
        _bet_max = bet_max;
        _count = count;

        retryCount = 2;
        StartCoroutine(StartRequest(URLKind.GameList, callback));
    }

    public void JoinGame(int game_id, Action<int, JoinGameResponse> callback)
    {
        _game_id = game_id;

        retryCount = 2;
        StartCoroutine(StartRequest(URLKind.JoinGame, callback));
    }

    public void ConfirmJoin(int game_id, bool success, Action<int> callback)
    {
        _game_id = game_id;
        _success = success;

        retryCount = 2;
        StartCoroutine(StartRequest(URLKind.ConfirmJoin, callback));
    }

    public void FinishGame(int game_id, int player_score, string player_info, Action<int> callback)
    {
        _game_id = game_id;
        _score = player_score;
        _player_info = player_info;

        retryCount = 2;
        StartCoroutine(StartRequest(URLKind.FinishGame, callback));
    }

    public void QueryGame(List<int> game_ids, Action<int, List<QueryResult>> callback)
    {
        // Joins the ids into a comma list: [3, 7, 12] becomes "3,7,12", and an empty list sends an
        // empty string.
        _game_ids = string.Empty;
        foreach (var i in game_ids)
            _game_ids += i.ToString() + ",";
        _game_ids = _game_ids.TrimEnd(',');

        retryCount = 1;
        StartCoroutine(StartRequest(URLKind.QueryResult, callback));
    }

    public void CreateRecord(int level_id, int ver_code, string player_info, int player_score, Action<int, int, string, DateTime> callback)
    {
        // Overwrites the public ver_code, which later CreateGame and GameList requests also send.
        this.ver_code = ver_code;
        this.level_id = level_id;
        _score = player_score;
        _player_info = player_info;

        retryCount = 1;
        StartCoroutine(StartRequest(URLKind.CreateRecord, callback));
    }

    public void ConfirmRecord(int record_id, bool success, Action<int> callback)
    {
        this.record_id = record_id;
        _success = success;

        retryCount = 2;
        StartCoroutine(StartRequest(URLKind.ConfirmRecord, callback));
    }

    public void QueryRecord(int level_id, int ver_code, Action<int, List<QueryRecordResult>> callback)
    {
        this.ver_code = ver_code;
        this.level_id = level_id;

        retryCount = 1;
        StartCoroutine(StartRequest(URLKind.QueryRecord, callback));
    }

    /// <summary>
    /// The public overloads only store the file id and path; the private coroutines of the same
    /// name, chosen by their single parameter, do the transfer and reread these fields on every
    /// retry.
    /// </summary>
    public void UploadFile(string fileId, string filepath, Action<int> callback)
    {
        _fileId = fileId;
        _filepath = filepath;

        retryCount = 2;
        StartCoroutine(UploadFile(callback));
    }

    public void DownloadFile(string fileId, string filepath, Action<int> callback)
    {
        _fileId = fileId;
        _filepath = filepath;

        retryCount = 2;
        StartCoroutine(DownloadFile(callback));
    }

    IEnumerator UploadFile(Action<int> callback)
    {
        // Each attempt rereads the file from disk.
        var key = Encoding.UTF8.GetBytes(SECURITY_CODE);
        var file = File.ReadAllBytes(_filepath);
        // Body layout: file bytes then 16 more bytes. The code bytes fill those 16 first so the
        // MD5 covers file plus code, then the digest overwrites them; a 10-byte file yields a
        // 26-byte body ending in MD5(file + code).
        var bytesToSave = new byte[file.Length + 16];

        Buffer.BlockCopy(file, 0, bytesToSave, 0, file.Length);
        Buffer.BlockCopy(key, 0, bytesToSave, file.Length, 16);

        var md5 = MD5.Create().ComputeHash(bytesToSave);
        Buffer.BlockCopy(md5, 0, bytesToSave, file.Length, 16);

        WWW request = new WWW(AE_STORAGE_UPLOAD_URL + _fileId, bytesToSave);

        // Polls every 0.2 s for at most 150 checks, about 30 s, before treating the transfer as
        // timed out.
        for (var i = 0; i < 150 && !request.isDone; ++i)
            yield return new WaitForSeconds(0.2f);

        // A timeout or transport error retries while budget remains, otherwise it reports
        // OPERATE_FILE_ERROR.
        if (!request.isDone || (!string.IsNullOrEmpty(request.error)))
        {
			Debug.LogError("Error in UploadFile: " + (!request.isDone ? "timeout" : request.error));

            if (retryCount > 0)
            {
                retryCount--;
                StartCoroutine(UploadFile(callback));
            }
            else callback(OPERATE_FILE_ERROR);

            yield break;
        }

        // The reply text decides success; a mismatch retries or ends with OPERATE_RESPONSE_FAILED.
        if (request.text != UPLOAD_SUCCESS)
        {
			Debug.LogError("Error in UploadFile: " + request.text);

			if (retryCount > 0)
            {
                retryCount--;
                StartCoroutine(UploadFile(callback));
            }
            else callback(OPERATE_RESPONSE_FAILED);
            yield break;
        }

        callback(OPERATE_SUCCESS);
    }

    IEnumerator DownloadFile(Action<int> callback)
    {
        // No body is given, so WWW issues a GET for the file id.
        WWW request = new WWW(AE_STORAGE_DOWNLOAD_URL + _fileId);

        for (var i = 0; i < 150 && !request.isDone; ++i)
            yield return new WaitForSeconds(0.2f);

        if (!request.isDone || (!string.IsNullOrEmpty(request.error)))
        {
            Debug.LogError("Error in DownloadFile: " + (!request.isDone ? "timeout" : request.error));

            if (retryCount > 0)
            {
                retryCount--;
                StartCoroutine(DownloadFile(callback));
            }
            else callback(OPERATE_FILE_ERROR);
            
            yield break;
        }

        if (request.isDone)
        {
            // The bytes replace any existing file at _filepath, and only then is success reported.
            File.WriteAllBytes(_filepath, request.bytes);
            callback(OPERATE_SUCCESS);
        }
        else
        {
            if (retryCount > 0)
            {
                retryCount--;
                StartCoroutine(DownloadFile(callback));
            }
            else callback(OPERATE_RESPONSE_INVALID);
        }
    }

    /// <summary>
    /// One attempt: builds the form, signs the URL with the checksum of that same form body and
    /// posts it, waits at most 100 checks of 0.2 s, about 20 s, then lets responseHandler choose
    /// between retrying and reporting. The request is disposed right after, so the handler reads
    /// everything it needs before returning.
    /// </summary>
    IEnumerator StartRequest(URLKind urlKind, object callback)
    {
        Debug.Log("Network request: " + urlKind);

        var form = GetForm(urlKind);
        WWW request = new WWW(GetRequestUrl(urlKind, form), form);

        for (var i = 0; i < 100 && !request.isDone; ++i)
            yield return new WaitForSeconds(0.2f);

        responseHandler(urlKind, request, callback);
        request.Dispose();
    }

    /// <summary>
    /// Decides whether an attempt failed and retries by starting a fresh StartRequest coroutine,
    /// consuming one unit of retryCount; only when the budget is spent does it call the typed
    /// overload with an error code.
    /// </summary>
    void responseHandler(URLKind urlKind, WWW request, object callback)
    {
        // Timeouts and transport errors end as OPERATE_RESPONSE_ERROR with no data; the error is
        // logged only on the last attempt.
        if (!request.isDone || (!string.IsNullOrEmpty(request.error)))
        {
            if (retryCount > 0)
            {
                retryCount--;
                StartCoroutine(StartRequest(urlKind, callback));
                return;
            }
			else
			{
				Debug.LogError("Error in responseHandler: " + urlKind + ", " + (!request.isDone ? "timeout" : request.error));
			}

            responseHandler(urlKind, OPERATE_RESPONSE_ERROR, null, callback);
            return;
        }

        // A reply that is not a JSON object also retries, then ends as OPERATE_RESPONSE_ERROR.
        var obj = NGUIJson.jsonDecode(request.text) as Hashtable;

        if (obj == null)
        {
            if (retryCount > 0)
            {
                retryCount--;
                StartCoroutine(StartRequest(urlKind, callback));
                return;
            }

            responseHandler(urlKind, OPERATE_RESPONSE_ERROR, null, callback);
            return;
        }

        // err_code stays -1 when the reply lacks that key, so such a reply is a failure. If the
        // value cannot be parsed, TryParse sets it to 0 and the reply counts as success.
        var err_code = -1;
        object data = null;
        foreach (DictionaryEntry entry in obj)
        {
            if (entry.Key.ToString() == "err_code")
            {
                int.TryParse(entry.Value.ToString(), out err_code);

                if (err_code != 0 && obj.ContainsKey("err_desc"))
                {
					Debug.LogError("Error in responseHandler: " + urlKind + ", " + obj["err_desc"]);
				}
            }
            if (entry.Key.ToString() == "data")
                data = entry.Value;
        }

        // A nonzero server code retries as well, so the callback sees that code only after the
        // last attempt.
        if (err_code != 0 && retryCount > 0)
        {
            retryCount--;
            StartCoroutine(StartRequest(urlKind, callback));
            return;
        }

        responseHandler(urlKind, err_code, data, callback);
    }

    /// <summary>
    /// Each case casts callback with as, so the caller must pass exactly the delegate type its
    /// public method declares. Times get " GMT" appended so DateTime.Parse reads them as UTC and
    /// returns local time; 12:00 becomes 20:00 on a UTC+8 device.
    /// </summary>
    void responseHandler(URLKind urlKind, int err_code, object data, object callback)
    {
        switch (urlKind)
        {
            case URLKind.RegPlayer:
                var regCallback = callback as Action<int, int>;

                var registered = data as Hashtable;

                if (err_code == 0)
                    regCallback(err_code, int.Parse(registered["player_id"].ToString()));
                else
                    regCallback(err_code, -1);
                break;
            case URLKind.PrepareGame:
                var timeCallback = callback as Action<int, DateTime>;

                // Success with no data node yields MinValue instead of a parse.
                if (err_code == 0)
                    timeCallback(err_code, data == null ? DateTime.MinValue : DateTime.Parse(data.ToString() + " GMT"));
                else
                    timeCallback(err_code, DateTime.MinValue);
                break;
            case URLKind.CreateGame:
                var createCallback = callback as Action<int, int, string, DateTime>;

                var created = data as Hashtable;

                if (err_code == 0)
                {
                    var createTime = DateTime.Parse(created["create_time"].ToString() + " GMT");
                    createCallback(err_code, int.Parse(created["game_id"].ToString()), created["creater_file"].ToString(), createTime);
                }
                else
                    createCallback(err_code, -1, string.Empty, DateTime.MinValue);
                break;
            case URLKind.JoinGame:
                var joinCallback = callback as Action<int, JoinGameResponse>;

                var joined = data as Hashtable;

                if (err_code == 0)
                {
                    JoinGameResponse rsp = new JoinGameResponse();

                    rsp.creater_score = int.Parse(joined["creater_score"].ToString());
                    rsp.creater_file = joined["creater_file"].ToString();
                    rsp.challenger_file = joined["challenger_file"].ToString();
                    rsp.update_time = DateTime.Parse(joined["update_time"].ToString() + " GMT");

                    joinCallback(err_code, rsp);
                }
                else
                    joinCallback(err_code, null);
                break;
            case URLKind.ConfirmJoin:
            case URLKind.FinishGame:
                // These kinds accept a null callback, so a caller can ignore the outcome.
                if (callback != null)
                {
                    var doneCallback = callback as Action<int>;
                    doneCallback(err_code);
                }
                break;
            case URLKind.GameList:
                var listCallback = callback as Action<int, List<GameList>>;

                var games = data as ArrayList;

                if (err_code == 0)
                {
                    var listOfGames = new List<GameList>();

                    // Only creater_name, level_id and level_info tolerate a missing value; any
                    // other missing or non-numeric field throws, since this loop has no per-entry
                    // catch.
                    for (var i = 0; i < games.Count; ++i)
                    {
                        var gameInfo = games[i] as Hashtable;

                        GameList game = new GameList();

                        game.game_id = int.Parse(gameInfo["game_id"].ToString());
                        game.create_time = DateTime.Parse(gameInfo["create_time"].ToString() + " GMT");
                        game.creater_image = int.Parse(gameInfo["creater_image"].ToString());
                        game.creater_name = gameInfo["creater_name"] == null ? string.Empty : gameInfo["creater_name"].ToString();
                        game.creater_level = int.Parse(gameInfo["creater_level"].ToString());
                        // creater_info reaches the constructor as null when the value is not a
                        // string.
                        game.creater_info = new MultiPlayerInfo(gameInfo["creater_info"] as string);
                        game.difficulty = int.Parse(gameInfo["difficulty"].ToString());
                        game.scene_id = int.Parse(gameInfo["scene_id"].ToString());
                        game.level_id = gameInfo["level_id"] == null ? 0 : int.Parse(gameInfo["level_id"].ToString());
                        game.level_info = gameInfo["level_info"] == null ? string.Empty : gameInfo["level_info"].ToString();
                        game.bet = int.Parse(gameInfo["bet"].ToString());
                        listOfGames.Add(game);
                    }

                    listCallback(err_code, listOfGames);
                }
                else
                    listCallback(err_code, null);
                break;
            case URLKind.QueryResult:
                var queryCallback = callback as Action<int, List<QueryResult>>;

                var results = data as ArrayList;

                if (err_code == 0)
                {
                    var query_result = new List<QueryResult>();

                    for (var i = 0; i < results.Count; ++i)
                    {
                        // Each entry is parsed in its own try, so a malformed entry is logged and
                        // skipped while the rest still reach the callback; the list can be shorter
                        // than the reply.
                        try
                        {
                            var resultInfo = results[i] as Hashtable;

                            QueryResult result = new QueryResult();

                            result.game_id = int.Parse(resultInfo["game_id"].ToString());
                            result.bet = int.Parse(resultInfo["bet"].ToString());
                            result.creater_score = int.Parse(resultInfo["creater_score"].ToString());
                            result.challenger_score = int.Parse(resultInfo["challenger_score"].ToString());
                            result.status = int.Parse(resultInfo["status"].ToString());
                            result.challenger_image = int.Parse(resultInfo["challenger_image"].ToString());
                            result.challenger_name = resultInfo["challenger_name"] == null ? string.Empty : resultInfo["challenger_name"].ToString();
                            result.challenger_level = int.Parse(resultInfo["challenger_level"].ToString());
                            result.challenger_info = resultInfo["challenger_info"] == null ? string.Empty : resultInfo["challenger_info"].ToString();
                            result.challenger_file = resultInfo["challenger_file"].ToString();
                            result.update_time = DateTime.Parse(resultInfo["update_time"].ToString() + " GMT");

                            query_result.Add(result);
                        }
                        catch (Exception ex)
                        {
							Debug.LogError("QueryResult:" + ex.ToString());
                        }
                    }

                    queryCallback(err_code, query_result);
                }
                else
                    queryCallback(err_code, null);
                break;
            case URLKind.CreateRecord:
                var recordCallback = callback as Action<int, int, string, DateTime>;

                var record = data as Hashtable;

                if (err_code == 0)
                {
                    var recordTime = DateTime.Parse(record["create_time"].ToString() + " GMT");
                    recordCallback(err_code, int.Parse(record["record_id"].ToString()), record["player_file"].ToString(), recordTime);
                }
                else
                    recordCallback(err_code, -1, string.Empty, DateTime.MinValue);
                break;
            case URLKind.ConfirmRecord:
                if (callback != null)
                {
                    var confirmCallback = callback as Action<int>;
                    confirmCallback(err_code);
                }
                break;
            case URLKind.QueryRecord:
                var recordsCallback = callback as Action<int, List<QueryRecordResult>>;

                var records = data as ArrayList;

                if (err_code == 0)
                {
                    var query_result = new List<QueryRecordResult>();

                    for (var i = 0; i < records.Count; ++i)
                    {
                        // Same per-entry handling as QueryResult: a malformed record is logged and
                        // dropped.
                        try
                        {
                            var recordInfo = records[i] as Hashtable;

                            QueryRecordResult result = new QueryRecordResult();

                            result.record_id = int.Parse(recordInfo["record_id"].ToString());
                            result.level_id = int.Parse(recordInfo["level_id"].ToString());
                            result.ver_code = int.Parse(recordInfo["ver_code"].ToString());
                            // A non-numeric player_image becomes 0 instead of dropping the record.
                            int.TryParse(recordInfo["player_image"].ToString(), out result.player_image);
                            result.player_name = recordInfo["player_name"] == null ? string.Empty : recordInfo["player_name"].ToString();
                            result.player_level = int.Parse(recordInfo["player_level"].ToString());
                            result.player_info = recordInfo["player_info"] == null ? string.Empty : recordInfo["player_info"].ToString();
                            result.player_file = recordInfo["player_file"].ToString();
                            result.player_score = int.Parse(recordInfo["player_score"].ToString());
                            result.create_time = DateTime.Parse(recordInfo["create_time"].ToString() + " GMT");

                            query_result.Add(result);
                        }
                        catch (Exception ex)
                        {
							Debug.LogError("QueryRecordResult:" + ex.ToString());
                        }
                    }

                    recordsCallback(err_code, query_result);
                }
                else
                    recordsCallback(err_code, null);
                break;
        }
    }

    /// <summary>
    /// Hashes md5Salt followed by the url-encoded form body and returns 16 of the 32 uppercase hex
    /// characters: characters 8 to 23, which are digest bytes 4 to 11.
    /// </summary>
    string calcChecksum(WWWForm form)
    {
        StringBuilder sb = new StringBuilder();

        var checkdata = new byte[form.data.Length + 8];

        Buffer.BlockCopy(md5Salt, 0, checkdata, 0, md5Salt.Length);
        Buffer.BlockCopy(form.data, 0, checkdata, md5Salt.Length, form.data.Length);

        var md5 = MD5.Create();

        var data = md5.ComputeHash(checkdata);

        for (var i = 0; i < data.Length; ++i)
            sb.Append(data[i].ToString("X2"));

        return sb.ToString().Substring(8, 16);
    }

    /// <summary>
    /// The endpoint path is the URLKind name, so URLKind.GameList requests GameList; renaming an
    /// enum member changes the URL.
    /// </summary>
    string GetRequestUrl(URLKind urlKind, WWWForm form)
    {
        return API_URL_ROOT + urlKind.ToString() + "?checksum=" + calcChecksum(form);
    }

    /// <summary>
    /// Every form starts with app_id and player_id, then adds the fields for its kind; PrepareGame
    /// sends only those two.
    /// </summary>
    WWWForm GetForm(URLKind urlKind)
    {
        WWWForm form = new WWWForm();

        form.AddField("app_id", app_id);
        form.AddField("player_id", _player_id);

        switch (urlKind)
        {
            case URLKind.RegPlayer:
                form.AddField("player_image", _player_image);
                form.AddField("player_name", _player_name);
                form.AddField("device_id", _device_id);
                break;
            case URLKind.PrepareGame:
                break;
            case URLKind.CreateGame:
                form.AddField("ver_code", ver_code);
                form.AddField("player_image", _player_image);
                form.AddField("player_name", _player_name);
                form.AddField("difficulty", _difficulty);
                form.AddField("scene_id", _scene_id);
                form.AddField("level_id", _level_id);
                form.AddField("level_info", _level_info);
                form.AddField("bet", _bet);
                form.AddField("player_level", _player_level);
				form.AddField("platform", platform);
                break;
            case URLKind.GameList:
                form.AddField("ver_code", ver_code);
                form.AddField("difficulty", _difficulty);
                form.AddField("scene_id", _scene_id);
                form.AddField("bet_min", _bet_min);
                form.AddField("bet_max", _bet_max);
                form.AddField("count", _count);
                break;
            case URLKind.JoinGame:
                form.AddField("game_id", _game_id);
                form.AddField("player_image", _player_image);
                form.AddField("player_name", _player_name);
                form.AddField("player_level", _player_level);
                form.AddField("need_confirm", _need_confirm ? "true" : "false");
                break;
            case URLKind.ConfirmJoin:
                form.AddField("game_id", _game_id);
                form.AddField("success", _success ? "true" : "false");
                break;
            case URLKind.FinishGame:
                form.AddField("game_id", _game_id);
                form.AddField("player_info", _player_info);
                form.AddField("player_score", _score);
                break;
            case URLKind.QueryResult:
                form.AddField("game_ids", _game_ids);
                break;
            case URLKind.CreateRecord:
                form.AddField("level_id", level_id);
                form.AddField("ver_code", ver_code);
                form.AddField("player_image", _player_image);
                form.AddField("player_name", _player_name);
                form.AddField("player_level", _player_level);
                form.AddField("player_info", _player_info);
                form.AddField("player_score", _score);
                form.AddField("platform", platform);
                break;
            case URLKind.ConfirmRecord:
                form.AddField("record_id", record_id);
                form.AddField("success", _success ? "true" : "false");
                break;
            case URLKind.QueryRecord:
                form.AddField("level_id", level_id);
                form.AddField("ver_code", ver_code);
                // QueryRecord always asks for 10 entries.
                form.AddField("count", 10);
                break;
        }

        return form;
    }
}

/// <summary>
/// Filled only when JoinGame succeeds; update_time is local time.
/// </summary>
public class JoinGameResponse
{
    public int creater_score;
    public string creater_file;
    public string challenger_file;
    public DateTime update_time;
}

/// <summary>
/// One open game from GetGameList; creater_name and level_info are empty and level_id is 0 when the
/// server omits them.
/// </summary>
public class GameList
{
    public int game_id;
    public DateTime create_time;
    public int creater_image;
    public string creater_name;
    public MultiPlayerInfo creater_info;
    public int creater_level;
    public int difficulty;
    public int scene_id;
    public int level_id;
    public string level_info;
    public int bet;
}

/// <summary>
/// One entry from QueryGame; challenger_name and challenger_info are empty when absent, and
/// update_time is local time.
/// </summary>
public class QueryResult
{
    public int game_id;
    public int bet;
    public int creater_score;
    public int challenger_score;
    public int status;
    public int challenger_image;
    public string challenger_name;
    public int challenger_level;
    public string challenger_info;
    public string challenger_file;
    public DateTime update_time;
}

/// <summary>
/// One record from QueryRecord; player_image is 0 when the server value is not numeric.
/// </summary>
public class QueryRecordResult
{
    public int record_id;
    public int level_id;
    public int ver_code;
    public int player_score;
    public int player_image;
    public string player_name;
    public int player_level;
    public string player_info;
    public string player_file;
    public DateTime create_time;

    public QueryRecordResult() { }

    /// <summary>
    /// Copies every field; the string fields refer to the same string instances.
    /// </summary>
    public QueryRecordResult(QueryRecordResult obj)
    {
        this.record_id = obj.record_id;
        this.level_id = obj.level_id;
        this.ver_code = obj.ver_code;
        this.player_score = obj.player_score;
        this.player_image = obj.player_image;
        this.player_name = obj.player_name;
        this.player_level = obj.player_level;
        this.player_info = obj.player_info;
        this.player_file = obj.player_file;
        this.create_time = obj.create_time;
    }
}

/// <summary>
/// Destroys its own game object destoryTime seconds after Start.
/// </summary>
public class RemoveObject : MonoBehaviour
{
    public float destoryTime;
    // Use this for initialization
    void Start()
    {
        Destroy(this.gameObject, destoryTime);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
/// <summary>
/// Rotates the object about the world Y axis by mprSpeed degrees on every physics step, so the spin
/// rate follows the fixed timestep.
/// </summary>
public class RotateParticle : MonoBehaviour
{
    public float mprSpeed;
    public RotateParticle()
        : base()
    { }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FixedUpdate()
    {
        transform.Rotate(0, mprSpeed, 0 * Time.deltaTime, Space.World);
    }

}
/// <summary>
/// Runs the stamina refill countdown: CountDown runs once a second through InvokeRepeating, counts
/// fixedTime down from 300 seconds, and adds 2 Power whenever a period ends, until Power reaches
/// GameConfig.MaxPower.
/// </summary>
public class TimerTask : MonoBehaviour
{
    /// <summary>
    /// Seconds left in the current refill period; 5 * 60 is five minutes.
    /// </summary>
    long fixedTime = 5 * 60;
    long nowTime;                   //当前时间
    public UILabel heartTime;       //显示体力恢复CD的LAbel
    public PlayerInfoUI infoUI;
    // Use this for initialization
    void Start()
    {
        // Counts down only while below the cap; otherwise the label shows MAX.
        if (GameDataManger.CurrentPlayerInfo.Power < GameConfig.MaxPower)
            StartCountDown();
        else
            heartTime.text = "MAX";
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 倒计时 每一秒执行一次
    /// </summary>
    void CountDown()
    {
        //如果倒计时结束
        if (fixedTime <= 0)
        {
            // When a period ends, 2 Power is added and the period restarts at 300; reaching the
            // cap stops the repeating call and shows MAX instead of a time.
            if (GameDataManger.CurrentPlayerInfo.Power < GameConfig.MaxPower)
            {
                GameDataManger.CurrentPlayerInfo.Power += 2;
                if (GameDataManger.CurrentPlayerInfo.Power >= GameConfig.MaxPower)
                {
                    StopCountDown();                //关闭计时器
                    heartTime.text = "MAX";   //显示当前时间
                    infoUI.Refresh();
                    return;
                }
                fixedTime = 5 * 60;                          //恢复倒计时时间	
            }
            infoUI.Refresh();
        }

        // Decrements before display, so the first call right after start shows 04:59; the label is
        // mm:ss, so 125 shows 02:05.
        fixedTime--;
        //显示倒计时时间
        heartTime.text = ((fixedTime / 60) % 60).ToString("00") + ":" + (fixedTime % 60).ToString("00");
    }


    //开始体力恢复倒计时
    public void StartCountDown()
    {
        // The first call fires immediately, then every second.
        InvokeRepeating("CountDown", 0.0f, 1.0f);
    }

    //停止体力恢复
    public void StopCountDown()
    {
        CancelInvoke("CountDown");
    }

    //体力恢复值满值  停止恢复 
    public void RecoveryFull()
    {
        CancelInvoke("CountDown");
        heartTime.text = "MAX";           //显示为满值	
    }

    //玩家退出游戏
    public void PauseGame(long currentTime)
    {
    }

    //获取体力恢复值
    private int GetHeartValue(long lastTime)
    {
        //计算玩家两次进入游戏的间隔时间
        nowTime = (System.DateTime.Now.Ticks - lastTime) / TimeSpan.TicksPerSecond;

        //获取恢复的点数值
        return (int)nowTime / 300;
    }
}
/// <summary>
/// Forwards analytics events to a TrackEvent method on the current Android activity, found through
/// UnityPlayer; on other platforms nothing is sent.
/// </summary>
public class UmengInterface : MonoBehaviour
{
    public static void TrackEvent(UmengEvent eventId)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            jo.Call("TrackEvent", eventId.ToString());
        }
    }

    /// <summary>
    /// Joins the pairs as key=value lines: {a: 1, b: 2} gives "a=1\nb=2", and an empty dictionary
    /// gives an empty string.
    /// </summary>
    public static void TrackEvent(UmengEvent eventId, Dictionary<string, string> eventInfo)
    {
        string strEventInfo = string.Empty;
        foreach (KeyValuePair<string, string> item in eventInfo)
        {
            // Values containing = or a newline are logged but still appended unchanged; keys are
            // not checked.
            if (item.Value.Contains("=") || item.Value.Contains("\n"))
            {
                Debug.LogError("Event " + eventId.ToString() + " contains illegal character");
            }
            strEventInfo += item.Key + "=" + item.Value + "\n";
        }
        strEventInfo = strEventInfo.TrimEnd('\n');

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            jo.Call("TrackEvent", eventId.ToString(), strEventInfo);
        }
    }

    /// <summary>
    /// Same as the previous overload, with the integer passed as a third argument.
    /// </summary>
    public static void TrackEvent(UmengEvent eventId, Dictionary<string, string> eventInfo, int value)
    {
        string strEventInfo = string.Empty;
        foreach (KeyValuePair<string, string> item in eventInfo)
        {
            if (item.Value.Contains("=") || item.Value.Contains("\n"))
            {
                Debug.LogError("Event " + eventId.ToString() + " contains illegal character");
            }
            strEventInfo += item.Key + "=" + item.Value + "\n";
        }
        strEventInfo = strEventInfo.TrimEnd('\n');

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            jo.Call("TrackEvent", eventId.ToString(), strEventInfo, value);
        }
    }
}
