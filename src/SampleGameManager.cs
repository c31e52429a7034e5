/*
 * Caches per-level lists of sample race records in SampleGame.cfg through a lazily created
 * singleton. Update stores a fetched list with the current time, derives the level's upload score
 * limit and saves. ExistLevelId treats a cached list as usable for 12 hours, and CanUpload checks
 * a new score against the stored limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SampleRecordModel
{
    public int level_id;
    public long create_time;
    public int limit_score;//小于这个数，才能上传
    public List<QueryRecordResult> listRecord;

    public SampleRecordModel()
    {

    }
    public SampleRecordModel(int level_id, List<QueryRecordResult> listRecord)
    {
        this.level_id = level_id;
        // Stored as a DateTime binary value, which ExistLevelId turns back with FromBinary.
        this.create_time = DateTime.Now.ToBinary();
        this.listRecord = listRecord;
    }
}

public class SampleGameManager
{
    DataFile<List<SampleRecordModel>> sampleGame;
    bool hasChanged;
    SampleGameManager()
    {
        sampleGame = new DataFile<List<SampleRecordModel>>("SampleGame.cfg");
    }


    static SampleGameManager _Instance;
    public static SampleGameManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new SampleGameManager();
            }
            return _Instance;
        }

    }
    /// <summary>
    /// 这个 level_id 表示的意思 是 场景的顺序，不是全局的id 
    /// </summary>
    /// <param name="level_id"></param>
    /// <returns></returns>
    public List<QueryRecordResult> GetByLevelId(int level_id)
    {
        // Find returns null for a level that is not cached, so callers need an existing entry,
        // e.g. after ExistLevelId returns true.
        SampleRecordModel sa = sampleGame.Obj.Find(q => q.level_id == level_id);
        return sa.listRecord;
    }

    public bool ExistLevelId(int level_id)
    {
        // Debug builds never use the cache.
        if (Debug.isDebugBuild)
        {
            return false;
        }
        SampleRecordModel sa = sampleGame.Obj.Find(q => q.level_id == level_id);
        if (sa != null)
        {
            // A list is fresh for 12 hours after its last Update; one stored 13 hours ago is
            // ignored.
            if (DateTime.FromBinary(sa.create_time).AddHours(12) > DateTime.Now)
                return sa.listRecord != null && sa.listRecord.Count > 0;
        }
        return false;
    }

    public MultiPlayerInfo GetPlayerInfo(QueryRecordResult qrr)
    {
        return new MultiPlayerInfo(qrr.player_info);
    }

    public bool IsRecordExist(string player_file)
    {
        return MultiPlayersGame.FileExists(player_file);
    }

    public bool CanUpload(int level_id, int score)
    {
        SampleRecordModel sa = sampleGame.Obj.Find(q => q.level_id == level_id);
        // The score must be above 5000 and below the level's limit; with no cached entry nothing
        // uploads.
        if (sa != null && score < sa.limit_score && score > 5000)
            return true;

        return false;
    }


    public int Update(int level_id, List<QueryRecordResult> list)
    {
        SampleRecordModel sampleRecord = sampleGame.Obj.Find(q => q.level_id == level_id);
        if (sampleRecord == null)
        {
            sampleRecord = new SampleRecordModel(level_id, list);
            sampleGame.Obj.Add(sampleRecord);
        }
        else
        {
            sampleRecord.listRecord = list;
            sampleRecord.create_time = DateTime.Now.ToBinary();
        }

        int max_score = 0;
        foreach (var v in list)
        {
            if (v.player_score > max_score)
            {
                max_score = v.player_score;
            }
        }

        // Fewer than 10 records, or a highest score of 0, sets the limit to 500000: 8 records give
        // 500000, while 10 records topping out at 72000 give 72000.
        if (max_score == 0 || list.Count < 10)
        {
            max_score = 500000;
        }
        sampleRecord.limit_score = max_score;
        // The flag lets the Save call below write to disk.
        hasChanged = true;
        Save();
        return list.Count;
    }

    public void Save(bool force = false)
    {
        if (force || hasChanged)
        {
            sampleGame.Save();
        }
    }
}
