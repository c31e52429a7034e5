/*
 * Tracks daily mission counters as one 12-slot int array in GameData, tied to the stored day of
 * the year. Reading MissionFinishTimes on a new day stores the new day, a fresh zeroed array and a
 * reset reward string. On the same day it returns the stored array, replacing it if it is missing
 * or shorter than 12. Each static recorder increments one or more slots by DailyMissionID and
 * saves GameData.
 */
using UnityEngine;
using System;

public class MissionController : MonoBehaviour
{
    /// <summary>
    /// 第一位表示 每日签到 次数;
    /// 第二位表示  每日抗战 完成次数
    /// 第三位表示  每日升级 摩托车次数 
    /// 第四位表示 每日 《多人竞技》 完成次数
    /// 第五位表示  每日 《Boss对战》 完成次数
    /// 第六位表示 每日  （《无死亡破关》次数
    /// 第七位表示  每日 后空翻 次数
    /// 第八位表示  每日 前空翻 次数
    /// 第九位表示 每日挑战关卡 完成次数
    /// 第十位表示 每日 观看宠物宣传视频 次数
    /// 第十一位表示 每日创建房间 次数
    /// 第十二位表示  每日 宠物升级 完成次数
    /// </summary>
    public static int[] MissionFinishTimes
    {
        get
        {
            // Day of the year on which the counters were last reset.
            int day = GameData.GetInt(GameKey.DailyMissionDay.ToString());

            if (day == System.DateTime.Now.DayOfYear)//今天的游戏
            {
                int[] times = GameData.Get<int[]>(GameKey.DailyMissionTimes.ToString());
                // A missing or short array is replaced with zeros so every index from 0 to 11 is
                // in range.
                if (times == null || times.Length < 12)
                {
                    times = new int[12];
                    GameData.Set(GameKey.DailyMissionTimes.ToString(), times);
                }
                return times;
            }
            else
            {
                GameData.SetInt(GameKey.DailyMissionDay.ToString(), System.DateTime.Now.DayOfYear);

                int[] times = new int[12];
                GameData.Set(GameKey.DailyMissionTimes.ToString(), times);
                // Reward claims for the new day reset together with the counts.
                GameData.SetString(GameKey.DailyMissionReward.ToString(), "0#0#0#0");
                return times; 
            }
        }


    }
    /// <summary>
    /// 每日签到
    /// </summary>
    public static void DailySign()
    {
        // Each use of MissionFinishTimes repeats the day check, so a day change between calls
        // starts from fresh counters.
        MissionFinishTimes[(int)DailyMissionID.DailySign]++;
        GameData.Save();
    }
    /// <summary>
    /// 完成跑酷
    /// </summary>
    /// <param name="deadCount">死亡次数</param>
    /// <param name="starCount">过关星数</param>
    /// <param name="frontCount">前空翻</param>
    /// <param name="backCount">后空翻</param>
    public static void FinishMission(int deadCount, int starCount, int frontCount, int backCount)
    {
        // A run with zero deaths also counts toward the no-crash slot.
        if (deadCount == 0)
        {
            MissionFinishTimes[(int)DailyMissionID.FinishLevelWithoutCrash]++;
        }
        // The flip slots count once per finished run with at least one flip, not once per flip: 4
        // front flips add 1.
        if (frontCount >= 1)
        {
            MissionFinishTimes[(int)DailyMissionID.Finish3FrontFlips]++;
        }
        if (backCount >= 1)
        {
            MissionFinishTimes[(int)DailyMissionID.Finish3BackFlips]++;
        }

        // Every finished run counts here, whatever the checks above found.
        MissionFinishTimes[(int)DailyMissionID.FinishAnyLevel]++;
        GameData.Save();
    }
    /// <summary>
    /// 升级一次摩托车
    /// </summary>
    public static void UpgrageMoto()
    {
        MissionFinishTimes[(int)DailyMissionID.UpgrageMoto]++;
        GameData.Save();
    }

    public static void JoinMultiGame()
    {
        // Also reports one multiplayer join to ChallengeModel before counting it.
        ChallengeModel.FinishChallenger(1);
        MissionFinishTimes[(int)DailyMissionID.JoinMultiGame]++;
        GameData.Save();
    }

    public static void JoinBossBattle()
    {
        MissionFinishTimes[(int)DailyMissionID.JoinBossBattle]++;
        GameData.Save();
    }

    public static void JoinChallengeGame()
    {
        MissionFinishTimes[(int)DailyMissionID.JoinChallengeGame]++;
        GameData.Save();
    }

    public static void WatchSampleVideo()
    {
        MissionFinishTimes[(int)DailyMissionID.WatchSampleVideo]++;
        GameData.Save();
    }

    public static void CreateMultiGame()
    {
        MissionFinishTimes[(int)DailyMissionID.CreateMultiGame]++;
        GameData.Save();
    }

    public static void PetUpgrade()
    {
        MissionFinishTimes[(int)DailyMissionID.PetUpgrade]++;
        GameData.Save(); 
        // Challenge progress is reported after the daily count is saved.
        ChallengeModel.FinishPetOwner(1);
    }
}
