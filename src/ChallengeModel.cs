/*
 * Manages the three daily challenges. The scene component's Awake publishes its challenge
 * definitions and level config through static fields and localizes each definition's name and
 * description. Awake must therefore run before Create or any ChallengeItemData lookup.
 * TodayChallenge lazily loads the stored three-slot array. Create resets the daily counters when
 * the day of year changes and rerolls every slot not yet finished. The Finish methods are called
 * from gameplay: each moves matching slots in Challenge status to Get, saves after each change and
 * returns whether anything matched. ChallengeItemData holds one slot and resolves its text, icon
 * and score from the shared definition with the same type.
 */
using UnityEngine;

public class ChallengeModel : MonoBehaviour
{
    public System.Collections.Generic.List<ChallengeItem> ChallengeItems;
    public ChallengeConfig levelConfig;
    public static ChallengeModel Instance;
    public static System.Collections.Generic.List<ChallengeItem> StaticChallengeItems;

    private static ChallengeItemData[] _TodayChallenge;

    /// <summary>
    /// 当天挑战数据 每天刷新,一共三个
    /// </summary>
    /// <value>The today challenge.</value>
    public static ChallengeItemData[] TodayChallenge
    {
        get {
            if (_TodayChallenge == null) {
                // If nothing is stored yet, the array holds three null slots. Callers check each
                // slot for null.
                _TodayChallenge = GameData.Get(GameKey.ChallengeItems.ToString(), new ChallengeItemData[3]);
            }
            return _TodayChallenge;
        }
    }

    void Awake()
    {
        Instance = this;
        StaticChallengeItems = ChallengeItems;

        foreach (var item in StaticChallengeItems)
        {
            item.Name = Localization.Get("Challenge" + item.ChallengeType + "Name");
            item.Desc = Localization.Get("Challenge" + item.ChallengeType + "Desc");
        }
    }

    /// <summary>
    /// 重新加载今日挑战数据
    /// </summary>
    public static void Reload()
    {
        int day = GameData.GetInt(GameKey.ChallengeDay.ToString(), 0);
        // The challenges are regenerated whenever the stored day differs from today's day of year.
        if (TodayChallenge == null || day != System.DateTime.Now.DayOfYear)
        {
            Create();
        }
    }

    /// <summary>
    /// 获取当前的挑战奖励次数
    /// </summary>
    public static int GetFinishCount()
    {
        // Only slots in Get status are counted. Slots already moved to Completed by
        // ChallengeItemData.Get are not.
        int c = 0;
        foreach (var ci in TodayChallenge)
        {
            if (ci != null && ci.Status == ChallengeStatus.Get)
            {
                c++;
            }
        }
        return c;
    }

    /// <summary>
    /// 创建今日挑战
    /// </summary>
    public static void Create()
    {
        int day = GameData.GetInt(GameKey.ChallengeDay.ToString(), 0);
        // The daily counters reset only on a new day: 5 challenge times, 0 points, the free flag
        // set, and four zeroed reward entries. A same-day call only rerolls unfinished slots.
        if (day != System.DateTime.Now.DayOfYear)
        {
            //初始化数据
            GameData.SetInt(GameKey.TodayChallengeTimes.ToString(), 5);
            GameData.SetInt(GameKey.TodayChallengePoints.ToString(), 0);
            GameData.SetInt(GameKey.ChallengeDay.ToString(), System.DateTime.Now.DayOfYear);
            GameData.SetBool(GameKey.ChallengeFree.ToString(), true);
            GameData.Set(GameKey.ChallengeReward.ToString(), new int[4]);// 共四次挑战，每个挑战获取得分数。
        }
        
        // Works on a copy so that removing candidates leaves the shared definition list unchanged.
        System.Collections.Generic.List<ChallengeItem> temp = new System.Collections.Generic.List<ChallengeItem>(StaticChallengeItems.Count);
        ChallengeModel.StaticChallengeItems.ForEach((item) =>
        {
            temp.Add(item);
        });
        //移除今天已经完成的挑战类型
        for (int i = 0; i < 3; i++)
        {
            // Types of slots already in Get status are removed from the candidates, so no
            // unfinished slot can be rerolled into a type already earned today.
            if (TodayChallenge[i] != null && TodayChallenge[i].Status == ChallengeStatus.Get)
            {
                var ci = temp.Find((obj) =>
                {
                    return obj.ChallengeType == TodayChallenge[i].ChallengeType;
                });
                if (ci != null) temp.Remove(ci);
            }
        }
        //重新生成没有完成的挑战项目
        for (int i = 0; i < 3; i++)
        {
            if (TodayChallenge[i] != null && TodayChallenge[i].Status == ChallengeStatus.Get)
            {
                continue;
            }
            
            // Random.Range with ints excludes the upper bound, so any candidate can be picked. If
            // it matches the slot's previous type, the next candidate is taken instead, wrapping
            // around: with 5 candidates, index 4 becomes 0. Each pick is removed, so the slots get
            // distinct types. Enough candidates must remain for every unfinished slot.
            var index = Random.Range(0, temp.Count);
            if (TodayChallenge[i] != null && temp[index].ChallengeType == TodayChallenge[i].ChallengeType)
            {
                index++;
                if (index >= temp.Count) index = 0;
            }
            // The new slot starts in Accept status, and its level and subtype are drawn from
            // levelConfig.
            TodayChallenge[i] = new ChallengeItemData(temp[index].ChallengeType);
            temp.RemoveAt(index);
        }
        GameData.Set(GameKey.ChallengeItems.ToString(), TodayChallenge);
        GameData.Save(false);
    }

    /// <summary>
    /// 完成某项挑战
    /// </summary>
    /// <param name="deadCount"></param>
    /// <param name="starCount"></param>
    /// <param name="frontCount"></param>
    /// <param name="backCount"></param>
    /// <returns></returns>
    public static bool FinishChallenge(int deadCount, int starCount, int frontCount, int backCount)
    {
        // The mission progress is reported before, and regardless of, the challenge checks.
        MissionController.FinishMission(deadCount, starCount, frontCount, backCount);
        int result = 0;
        foreach (var item in TodayChallenge)
        {
            // Only accepted challenges (Challenge status) whose level equals the level just played
            // are checked.
            if (item != null && item.Status == ChallengeStatus.Challenge && GameConfig.currentLevel == item.Level)
            {
                switch (item.ChallengeType)
                {
                    case ChallengeType.WildRider:
                        {
                            if (starCount >= 3)
                            {
                                item.Status = ChallengeStatus.Get;
                                result++;
                                GameData.Save(true);
                            }
                        }
                        break;
                    case ChallengeType.TalentOfSkills:
                        {
                            // SubType 0 checks frontCount and SubType 1 checks backCount against
                            // the target; with Count 3, a frontCount of 4 passes for SubType 0.
                            if ((item.SubType == 0 && frontCount >= item.Count) || (item.SubType == 1 && backCount >= item.Count))
                            {
                                item.Status = ChallengeStatus.Get;
                                result++;
                                GameData.Save(true);
                            }
                        }
                        break;
                    case ChallengeType.SafeDrive:
                        {
                            if (deadCount == 0)
                            {
                                item.Status = ChallengeStatus.Get;
                                result++;
                                GameData.Save(true);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // Returns true if at least one slot was finished by this run.
        return result > 0;
    }

    /// <summary>
    /// 完成连胜或者攀登挑战
    /// </summary>
    /// <param name="type">1:连胜,2:攀登</param>
    /// <returns></returns>
    public static bool FinishChallenger(int type)
    {
        int result = 0;
        foreach (var item in TodayChallenge)
        {
            if (item != null && item.Status == ChallengeStatus.Challenge && item.ChallengeType == ChallengeType.Challenger)
            {
                // The subtype is offset from the argument: SubType 0 matches type 1 and SubType 1
                // matches type 2.
                if ((item.SubType == 0 && type == 1) || (item.SubType == 1 && type == 2))
                {
                    item.Status = ChallengeStatus.Get;
                    result++;
                    GameData.Save(true);
                }
            }
        }
        return result > 0;
    }

    /// <summary>
    /// 完成爱好者挑战
    /// </summary>
    /// <returns></returns>
    public static bool FinishFancier()
    {
        int result = 0;
        foreach (var item in TodayChallenge)
        {
            // Every accepted Fancier slot is finished, with no further condition.
            if (item != null && item.Status == ChallengeStatus.Challenge && item.ChallengeType == ChallengeType.Fancier)
            {
                result++;
                item.Status = ChallengeStatus.Get;
                GameData.Save(true);
            }
        }
        return result > 0;
    }

    /// <summary>
    /// 完成收藏狂挑战
    /// </summary>
    /// <param name="type">1:收集宠物,2:收集摩托车</param>
    /// <returns></returns>
    public static bool FinishPetOwner(int type)
    {
        int result = 0;
        foreach (var item in TodayChallenge)
        {
            // Unlike FinishChallenger, the subtype must equal the argument directly.
            if (item != null && item.Status == ChallengeStatus.Challenge && item.ChallengeType == ChallengeType.PetOwner && item.SubType == type)
            {

                item.Status = ChallengeStatus.Get;
                result++;
                GameData.Save(true);
            }
        }
        return result > 0;
    }

    /// <summary>
    /// 富翁挑战-购买物品
    /// </summary>
    /// <param name="type">1为金币购买,2为钻石购买</param>
    /// <returns></returns>
    public static bool FinishRichBoy(int type)
    {
        int result = 0;
        foreach (var item in TodayChallenge)
        {
            // As in FinishPetOwner, the subtype is compared directly with the argument.
            if (item != null && item.Status == ChallengeStatus.Challenge && item.ChallengeType == ChallengeType.RichBoy && item.SubType == type)
            {
                item.Status = ChallengeStatus.Get;
                result++;
                GameData.Save(true);
            }
        }
        return result > 0;
    }
}

/// <summary>
/// 挑战等级数据
/// </summary>
[System.Serializable]
public class ChallengeConfig
{

    /// <summary>
    /// These are pools of level numbers; ChallengeItemData picks one entry at random for each new
    /// WildRider or SafeDrive slot.
    /// </summary>
    public int[] wildRider;
    public int[] safeDrive;
    public ChallengeLevel[] talentOfSkills;
}

[System.Serializable]
public class ChallengeLevel
{
    /// <summary>
    /// The values match the TalentOfSkills subtype check: 0 compares against frontCount and 1
    /// against backCount.
    /// </summary>
    public enum SubType
    {
        Front = 0,
        Back = 1
    };
    public int level;
    public SubType subType;
    /// <summary>
    /// The default target of 1 applies when a config entry does not set a count.
    /// </summary>
    public int count = 1;
}

/// <summary>
/// 挑战项数据
/// </summary>
[System.Serializable]
public class ChallengeItem
{
    /// <summary>
    /// The type is the key that ChallengeItemData lookups match on. Awake overwrites Name and Desc
    /// with localized text.
    /// </summary>
    public ChallengeType ChallengeType;
    public string Name = string.Empty;
    public string Desc = string.Empty;
    public int Score;
    public string icon = string.Empty;
}

/// <summary>
/// 当前挑战实体
/// </summary>
public class ChallengeItemData
{
    public ChallengeItemData()
    {
    }

    public ChallengeItemData(ChallengeType challengeType)
    {
        this.ChallengeType = challengeType;
        this.Status = ChallengeStatus.Accept;
        switch (this.ChallengeType)
        {
            case ChallengeType.WildRider:
                // This uses ChallengeModel.Instance, so a slot can only be built after the model's
                // Awake has run.
                this.Level = ChallengeModel.Instance.levelConfig.wildRider[Random.Range(0, ChallengeModel.Instance.levelConfig.wildRider.Length)];
                break;
            case ChallengeType.TalentOfSkills:
                ChallengeLevel cl = ChallengeModel.Instance.levelConfig.talentOfSkills[Random.Range(0, ChallengeModel.Instance.levelConfig.talentOfSkills.Length)];
                this.Level = cl.level;
                this.SubType = (int)cl.subType;
                this.Count = cl.count;
                break;
            case ChallengeType.SafeDrive:
                this.Level = ChallengeModel.Instance.levelConfig.safeDrive[Random.Range(0, ChallengeModel.Instance.levelConfig.safeDrive.Length)];
                break;
            case ChallengeType.Challenger:
                // The subtype is drawn as 0 or 1.
                this.SubType = Random.Range(0, 2);
                break;
            case ChallengeType.Fancier:
                break;
            case ChallengeType.PetOwner:
                this.SubType = Random.Range(0, 2);
                break;
            case ChallengeType.RichBoy:
                this.SubType = Random.Range(0, 2);
                break;
        }
    }
    /// <summary>
    /// 挑战类型
    /// </summary>
    public ChallengeType ChallengeType;
    /// <summary>
    /// 挑战关卡
    /// </summary>
    public int Level;
    /// <summary>
    /// 二级类型
    /// </summary>
    public int SubType;
    /// <summary>
    /// 二级类型达到的指定数值  比如：旋转三次，吃饼干6个
    /// </summary>
    public int Count;
    /// <summary>
    /// 当前状态
    /// </summary>
    public ChallengeStatus Status;

    /// <summary>
    /// 获取挑战名
    /// </summary>
    /// <returns></returns>
    public string GetName()
    {
        // Looks up the shared definition with the same type; the name, icon, description and score
        // all come from it.
        var ci = ChallengeModel.StaticChallengeItems.Find((ci2) =>
        {
            return ci2.ChallengeType == this.ChallengeType;
        });
        return ci.Name ;
    }

    /// <summary>
    /// 获取挑战图标
    /// </summary>
    /// <returns></returns>
    public string GetIcon()
    {
        var ci = ChallengeModel.StaticChallengeItems.Find((ci2) =>
        {
            return ci2.ChallengeType == this.ChallengeType;
        });

        return ci.icon;
    }

    /// <summary>
    /// 获取挑战描述
    /// </summary>
    /// <returns></returns>
    public string GetDesc()
    {
        var ci = ChallengeModel.StaticChallengeItems.Find((ci2) =>
        {
            return ci2.ChallengeType == this.ChallengeType;
        });
        switch (ci.ChallengeType)
        {
            case ChallengeType.WildRider:
            case ChallengeType.SafeDrive:
                // Converts a level number into a "scene-level" label. With levelCountInScene 10,
                // Level 23 gives (22/10+1)-(22%10+1) = "(3-3)", which fills {0} in the
                // description.
                var l = "(" + ((Level - 1) / GameConfig.levelCountInScene + 1) + "-" + ((Level - 1) % GameConfig.levelCountInScene + 1) + ")";
                return string.Format(ci.Desc, l);
            case ChallengeType.Challenger:
            case ChallengeType.RichBoy:
            case ChallengeType.PetOwner:
                // The description holds alternatives separated by '/', and SubType selects one:
                // "A/B" with SubType 1 gives "B".
                return ci.Desc.Split('/')[this.SubType];
            case ChallengeType.TalentOfSkills:
                var l1 = "(" + ((Level - 1) / GameConfig.levelCountInScene + 1) + "-" + ((Level - 1) % GameConfig.levelCountInScene + 1) + ")";
                // The chosen alternative is formatted with the level label as {0} and the target
                // count as {1}.
                return string.Format(ci.Desc.Split('/')[this.SubType], l1, this.Count);
        }
        return ci.Desc;
    }

    /// <summary>
    /// 获取分数
    /// </summary>
    /// <returns></returns>
    public int GetScore()
    {
        var ci = ChallengeModel.StaticChallengeItems.Find((ci2) =>
        {
            return ci2.ChallengeType == this.ChallengeType;
        });
        return ci.Score;
    }

    /// <summary>
    /// 接受挑战
    /// </summary>
    public void Accept()
    {
        // Only slots in Challenge status are considered by the Finish methods, and the change is
        // saved at once.
        this.Status = ChallengeStatus.Challenge;
        GameData.Save(true);
    }

    /// <summary>
    /// 完成挑战
    /// </summary>
    public void Get()
    {
        // Completed is set without saving, and GetFinishCount no longer counts this slot.
        this.Status = ChallengeStatus.Completed;
    }
}
