/*
 * Stores and reads the game's persistent player data through GameData's key-value calls: counters,
 * settings, currency, ranking, motorbike, rider and pet status, level progress and the player
 * profile. Most setters write a value and then call GameData.Save(false) at once. SavePlayerInfo
 * uses Save(true) instead, and SaveLevel and UnlockLevel only write, leaving the save to
 * SaveMultipleGameData or a later call. Changes the UI shows go out through static events, which
 * are raised only when a handler is attached. The player profile is loaded once and cached, and
 * video rewards are drawn from weighted random tables.
 */
using UnityEngine;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System;

//游戏所有的数据管理类
public class GameDataManger : MonoBehaviour
{
    /// <summary>
    /// Cache for CurrentPlayerInfo. It is filled on the first read and then kept in this static
    /// field, so edits to the returned object are persisted only by SavePlayerInfo.
    /// </summary>
    private static PlayerInfo _CurrentPlayerInfo = null;
    
    public delegate void TipMessageEventHandler(TipMsgType type);
    /// <summary>
    /// Raised by ShowTipMessageShow with the tip type to display.
    /// </summary>
    public static event TipMessageEventHandler TipMessageEvent;

    public delegate void RankingChangeEventHandler(int ranking);
    /// <summary>
    /// Handlers get the stored ranking value itself, not an amount of change. SetPlayRanking and
    /// IncreaseRanking raise it through OnRankingChange.
    /// </summary>
    public static event RankingChangeEventHandler RankingChangeEvent;
        
    public delegate void CurrencyChangeEventHandler(int amount);
    /// <summary>
    /// Handlers get the new balance after a change, not the amount added. For example, 120 coins
    /// minus a 50 purchase raises it with 70.
    /// </summary>
    public static event CurrencyChangeEventHandler CurrencyChangeEvent;
    
    public delegate void BlueprintChangeEventHandler(int motoId, int amount);
    /// <summary>
    /// Handlers get the motorbike id and its new blueprint count after SetMotoBlueprint writes it.
    /// </summary>
    public static event BlueprintChangeEventHandler BlueprintChangeEvent;
    
    public delegate void PurchaseDoneHandler();
    public delegate void PurchaseEventHandler(int amount, PurchaseDoneHandler h);  
    /// <summary>
    /// UnlockItem forwards the price and a completion callback here. This class neither charges
    /// currency for it nor calls the callback itself.
    /// </summary>
    public static event PurchaseEventHandler PurchaseEvent;
    
    public delegate void ChangeLanguageHandler();
    public static event ChangeLanguageHandler ChangeLanguage;
    
    // 临时屏蔽广告事件
    public static event EventHandler<EventArgs> HideEventArgs;

    #region 虚拟商品定义
    /// <summary>
    /// 定义虚拟商品的对象结构
    /// </summary>
    public class VirtualGoodsInfo
    {
        public string _itemId = "";
        public int _price = 0;

        public VirtualGoodsInfo(string itemId, int price)
        {
            _itemId = itemId;
            _price = price;
        }
    }
    #endregion

    /// <summary>
    /// 增加游戏玩家死亡次数
    /// </summary>
    public static void AddDeadTimes()
    {
        // Reads, increments, writes and saves the stored count, which starts from 0 when the key
        // is unset.
        int deadTimes = GameData.GetInt(GameKey.GameDeadTimes.ToString(), 0);
        deadTimes++;
        GameData.SetInt(GameKey.GameDeadTimes.ToString(), deadTimes);
        GameData.Save(false);
    }
    /// <summary>
    /// 获取当前游戏玩家死亡次数
    /// </summary>
    /// <returns></returns>
    public static int GetDeadTimes()
    {
        return GameData.GetInt(GameKey.GameDeadTimes.ToString(), 0);
    }

    /// <summary>
    /// 记录游戏玩家游戏时长(秒)
    /// </summary>
    /// <param name="sec"></param>
    public static void GamePlayTime(float sec)
    {
        // Adds sec to the stored float total, so repeated calls build a running play time. For
        // example, 30.5 stored plus 12 becomes 42.5.
        float realtime = GameData.GetFloat(GameKey.GamePlayTime.ToString(), 0);
        realtime += sec;
        GameData.SetFloat(GameKey.GamePlayTime.ToString(), realtime);
        GameData.Save(false);
    }
    /// <summary>
    /// 记录游戏玩家游戏存档次数
    /// </summary>
    public static void GameSave()
    {
        // Uses the same read, increment and save steps as AddDeadTimes, on its own key.
        int saveTimes = GameData.GetInt(GameKey.GameSaveTimes.ToString(), 0);
        saveTimes++;
        GameData.SetInt(GameKey.GameSaveTimes.ToString(), saveTimes);
        GameData.Save(false);
    }
    /// <summary>
    /// 获取当前游戏玩家存档次数
    /// </summary>
    /// <returns></returns>
    public static int GetGameSaveTimes()
    {
        return GameData.GetInt(GameKey.GameSaveTimes.ToString(), 0);
    }
    /// <summary>
    /// 获取游戏玩家游戏时长(秒单位)
    /// </summary>
    /// <returns></returns>
    public static float GetGamePlayTime()
    {
        return GameData.GetFloat(GameKey.GamePlayTime.ToString(), 0);
    }
    /// <summary>
    /// 获取游戏玩家是否奖励过爱心
    /// </summary>
    /// <returns></returns>
    public static bool GetRewardHeartStatus()
    {
        // Defaults to false, so a fresh install counts as not yet rewarded.
        return GameData.GetBool(GameKey.RewardHeart.ToString(), false);
    }
    /// <summary>
    /// 设置游戏玩家是否获得奖励
    /// </summary>
    /// <returns></returns>
    public static void SetRewardHeartStatus(bool isReward)
    {
        GameData.SetBool(GameKey.RewardHeart.ToString(), isReward);
        GameData.Save(false);
    }
    /// <summary>
    /// 获取游戏玩家是否开启音乐
    /// </summary>
    /// <returns></returns>
    public static bool GetSoundStatus()
    {
        // Sound counts as on until a value has been stored.
        return GameData.GetBool(GameKey.GameSound.ToString(), true);
    }
    /// <summary>
    /// 设置游戏玩家是否开启音乐
    /// </summary>
    /// <returns></returns>
    public static void SetSoundStatus(bool isSound)
    {
        GameData.SetBool(GameKey.GameSound.ToString(), isSound);
        GameData.Save(false);
    }
    /// <summary>
    /// 获取游戏玩家当前语言
    /// </summary>
    /// <returns></returns>
    public static string GetLanguageStatus()
    {
        // Returns "Default" until a language has been stored.
        return GameData.GetString(GameKey.GameLanguage.ToString(), "Default");
    }
    /// <summary>
    /// 设置游戏玩家当前语言
    /// </summary>
    /// <param name="language"></param>
    public static void SetLanguageStatus(string language)
    {
        GameData.SetString(GameKey.GameLanguage.ToString(), language);
        GameData.Save(false);
    }

    /// <summary>
    /// 获得游戏玩家操控方式
    /// </summary>
    /// <returns></returns>
    public static bool GetControlStatus()
    {
        // Defaults to true until a choice is saved.
        return GameData.GetBool(GameKey.GameControl.ToString(), true);
    }

    /// <summary>
    /// 设置游戏玩家操控方式
    /// </summary>
    /// <param name="isControl"></param>
    public static void SetControlStatus(bool isControl)
    {
        GameData.SetBool(GameKey.GameControl.ToString(), isControl);
        GameData.Save(false);
    }

    /// <summary>
    /// 获取游戏玩家玩当前关卡得分
    /// </summary>
    /// <returns></returns>
    public static int GetPlayerScore()
    {
        // Falls back to GameConfig.currentPlayerScore when no score has been saved.
        return GameData.GetInt(GameKey.PlayerScore.ToString(), GameConfig.currentPlayerScore);
    }

    /// <summary>
    /// 设置游戏玩家玩当前关卡得分
    /// </summary>
    /// <param name="score"></param>
    public static void SetPlayerScore(int score)
    {
        GameData.SetInt(GameKey.PlayerScore.ToString(), score);
        GameData.Save(false);
    }

    /// <summary>
    /// 游戏玩家获胜时，提示消息显示
    /// </summary>
    /// <param name="type"></param>
    public static void ShowTipMessageShow(TipMsgType type)
    {
        // With no handler attached, the call does nothing.
        if (TipMessageEvent != null)
        {
            TipMessageEvent(type);
        }
    }

    /// <summary>
    /// 排名变化事件
    /// </summary>
    /// <param name="ranking">排名变化值</param>
    public static void OnRankingChange(int ranking)
    {
        if (RankingChangeEvent != null)
        {
            RankingChangeEvent(ranking);
        }
    }
    /// <summary>
    /// 通知当前排名
    /// </summary>
    public static void IncreaseRanking()
    {
        // Re-broadcasts the stored ranking without changing it.
        int ranking = GetPlayRanking();
        OnRankingChange(ranking);
    }
    /// <summary>
    /// 获的游戏玩家都过几名
    /// </summary>
    /// <returns></returns>
    public static int GetPlayRanking()
    {
        // GameConfig.defaultMinRanking is used until SetPlayRanking stores a value.
        return GameData.GetInt(GameKey.PlayerRanking.ToString(), GameConfig.defaultMinRanking);
    }

    /// <summary>
    /// 设置游戏玩家闯关排名
    /// </summary>
    /// <param name="ranking"></param>
    public static void SetPlayRanking(int ranking)
    {
        GameData.SetInt(GameKey.PlayerRanking.ToString(), ranking);
        GameData.Save(false);
        // The event is raised after the save, so a handler that calls GetPlayRanking sees the new
        // value.
        OnRankingChange(ranking);
    }

    /// <summary>
    /// 获得当前服务器时间
    /// </summary>
    /// <returns></returns>
    public static string GetNetWorkDateTime()
    {
        // Returns the stored time string, or GameConfig.netWorkDateTime if none was saved. No
        // network request happens here.
        return GameData.GetString(GameKey.GameNetTime.ToString(), GameConfig.netWorkDateTime);
    }

    /// <summary>
    /// 设置游戏服务器时间
    /// </summary>
    /// <param name="time"></param>
    public static void SetNetWorkDateTime(string time)
    {
        GameData.SetString(GameKey.GameNetTime.ToString(), time);
        GameData.Save(false);
    }

    /// <summary>
    /// 获得游戏玩家骑手形象
    /// </summary>
    /// <returns></returns>
    public static int GetRiderOutfitIndex()
    {
        return GameData.GetInt(GameKey.RiderOutfitIndex.ToString(), GameConfig.riderOutfitIndex);
    }

    /// <summary>
    /// 设置游戏玩家骑手形象
    /// </summary>
    /// <param name="riderOutfitIndex"></param>
    public static void SetRiderOutfitIndex(int riderOutfitIndex)
    {
        GameData.SetInt(GameKey.RiderOutfitIndex.ToString(), riderOutfitIndex);
        GameData.Save(false);
    }

    /// <summary>
    /// 游戏货币变更事件
    /// </summary>
    /// <param name="amount"></param>
    public static void OnCurrencyChange(int amount)
    {
        if (CurrencyChangeEvent != null)
        {
            CurrencyChangeEvent(amount);
        }
    }

    /// <summary>
    /// 摩托车图纸变更事件
    /// </summary>
    /// <param name="amount"></param>
    public static void OnBlueprintChange(int motoId, int amount)
    {
        if (BlueprintChangeEvent != null)
        {
            BlueprintChangeEvent(motoId, amount);
        }
    }

    /// <summary>
    /// 增加游戏货币
    /// </summary>
    /// <param name="amount"></param>
    public static void IncreaseCurrencyAmount(int amount)
    {
        // The amount may be negative, and Purchase passes -price to spend. The sum is not clamped,
        // so a balance check belongs before the call, as Purchase does it.
        int currentCurrency = GetCurrencyAmount();
        currentCurrency += amount;
        GameData.SetInt(GameKey.GameCurrency.ToString(), currentCurrency);
        GameData.Save(false);
        OnCurrencyChange(currentCurrency);
    }

    /// <summary>
    /// 增加游戏货币(有变化声音)
    /// </summary>
    /// <param name="amount"></param>
    public static void IncreaseCurrencyAmountSFX(int amount)
    {
        // Performs the same read, add, save and event steps as IncreaseCurrencyAmount.
        int currentCurrency = GetCurrencyAmount();
        currentCurrency += amount;
        GameData.SetInt(GameKey.GameCurrency.ToString(), currentCurrency);
        GameData.Save(false);
        OnCurrencyChange(currentCurrency);
    }

    /// <summary>
    /// 获取货币
    /// </summary>
    /// <returns></returns>
    public static int GetCurrencyAmount()
    {
        return GameData.GetInt(GameKey.GameCurrency.ToString(), 0);
    }

    /// <summary>
    /// 购买花费
    /// </summary>
    /// <param name="price"></param>
    public static bool Purchase(int price)
    {
        // Zero or negative prices are rejected, so a purchase can never add currency.
        if (price <= 0)
            return false;

        int currentCurrency = GetCurrencyAmount();
        // An insufficient balance leaves the currency untouched and returns false. For example, a
        // balance of 40 against a price of 50 fails.
        if (currentCurrency < price)
            return false;

        // Deducts through IncreaseCurrencyAmount so the save and CurrencyChangeEvent both happen.
        // For example, a balance of 120 and a price of 50 leaves 70.
        IncreaseCurrencyAmount(-price);
        return true;
    }

    /// <summary>
    /// 更改语言
    /// </summary>
    public static void OnChangeLanguage()
    {
        if (ChangeLanguage != null)
        {
            ChangeLanguage();
        }
    }

    /// <summary>
    /// 解锁道具
    /// </summary>
    /// <param name="h"></param>
    public static void UnlockItem(int price , PurchaseDoneHandler h)
    {
        // With no PurchaseEvent handler nothing happens, and h is never called.
        if (PurchaseEvent != null)
        {
            PurchaseEvent(price, h);
        }
    }

    /// <summary>
    /// 用户评分对话框对话框计数增加
    /// </summary>
    /// <param name="inc"></param>
    public static void IncRateUICounter(int inc)
    {
        // Starts from GameConfig.defaultRateUICounter when unset. The value of inc may be any int,
        // including a negative one.
        int rateUICounter = GameData.GetInt(GameKey.RateUICounter.ToString(), GameConfig.defaultRateUICounter);
        rateUICounter += inc;
        GameData.SetInt(GameKey.RateUICounter.ToString(), rateUICounter);
        GameData.Save(false);
    }

    /// <summary>
    /// 用户评分对话框对话框计数获取
    /// </summary>
    public static int GetRateUICounter()
    {
        return GameData.GetInt(GameKey.RateUICounter.ToString(), GameConfig.defaultRateUICounter);
    }

    /// <summary>
    /// 玩家是否获得5金币奖励标记
    /// </summary>
    public static bool GetBonusReceivedFlag()
    {
        // Reads false until SetBonusReceivedFlag has run.
        return GameData.GetBool(GameKey.BonuseReceived.ToString(), false);
    }

    /// <summary>
    /// 设定玩家是否获得5金币奖励标记
    /// </summary>
    public static void SetBonusReceivedFlag()
    {
        // Only ever stores true; no member here clears the flag.
        GameData.SetBool(GameKey.BonuseReceived.ToString(), true);
        GameData.Save(false);
    }

    /// <summary>
    /// 定点保存功能：保存次数计数器
    /// </summary>
    public static int GetFixedSaveCnt()
    {
        return GameData.GetInt(GameKey.FixedSaveCnt.ToString(), 0);
    }
    public static void SetFixedSaveCnt(int val)
    {
        GameData.SetInt(GameKey.FixedSaveCnt.ToString(), val);
        GameData.Save(false);
    }
    /// <summary>
    /// Goes through SetFixedSaveCnt so the new count is saved at once.
    /// </summary>
    public static void IncFixedSaveCnt(int val = 1)
    {
        int cnt = GetFixedSaveCnt();
        cnt += val;
        SetFixedSaveCnt(cnt);
    }
    public static void SetMotoLv(int motoIndex, int lv)
    {
        // The level is kept in the motorbike's MotorStatus entry, which GetMotoLv reads.
        MotoModel moto = GetMotoStatus(motoIndex);
        moto.motoLevel = lv;
        SetMotoStatus(motoIndex, moto);
    }
    /// <summary>
    /// Reads and writes through the MotorStatus entry, so a motorbike with no stored entry starts
    /// from the level in the default MotoModel.
    /// </summary>
    public static void IncMotoLv(int motoIndex, int val = 1)
    {
        int lv = GetMotoLv(motoIndex);
        lv += val;
        SetMotoLv(motoIndex, lv);
    }

    public static bool IsSaveUnlimited()
    {
        // Limited mode (false) applies until SetSaveMode stores otherwise.
        return GameData.GetBool(GameKey.UnlimitedSaveMode.ToString(), false);
    }

    public static void SetSaveMode(bool isUnlimited)
    {
        GameData.SetBool(GameKey.UnlimitedSaveMode.ToString(), isUnlimited);
        GameData.Save(false);
    }

    //玩家根据输入的等级挑战玩法
    public static float SaveChallangeScore(int currentLevel, float score)
    {
        // The key is "HighestScore" followed by the level number. The float.Epsilon default means
        // any positive score beats an unset level and is stored, while a score of 0 or below never
        // is. The method returns the best score after the update. For example, with 80 stored, a
        // score of 95 is saved and returned, while a score of 70 returns 80.
        float maxHighestScore = GameData.GetFloat("HighestScore" + currentLevel, float.Epsilon);
        if (score > maxHighestScore)
        {
            GameData.SetFloat("HighestScore" + currentLevel, score);
            GameData.Save(false);
            maxHighestScore = score;
        }
        return maxHighestScore;
    }

    /* 摩托图纸 */
    public static int GetMotoBlueprint(int motoId)
    {
        // The key text is followed by the id, so each motorbike has its own count, defaulting to
        // 0.
        return GameData.GetInt(GameKey.MotoBlueprint.ToString() + motoId.ToString(), 0);
    }
    /// <summary>
    /// 设置摩托车图纸数量
    /// </summary>
    public static void SetMotoBlueprint(int motoId, int count)
    {
        GameData.SetInt(GameKey.MotoBlueprint.ToString() + motoId.ToString(), count);
        GameData.Save(false);
        OnBlueprintChange(motoId, count);
    }
    /// <summary>
    /// 增减摩托车图纸数量
    /// </summary>
    /// <returns>数量不够 返回false</returns>
    public static bool IncMotoBlueprint(int motoId, int increaseAmount)
    {
        // Adding a negative amount spends blueprints, and a result below zero is rejected with
        // nothing written or raised. For example, holding 3 and asking for -5 gives -2 and returns
        // false, while -3 leaves 0 and returns true.
        int count = GetMotoBlueprint(motoId) + increaseAmount;
        if (count >= 0)
        {
            SetMotoBlueprint(motoId, count);
            return true;
        }
        return false;
    }

    public static void SetRemoveAd(int mode)
    {
        GameData.SetInt(GameKey.RemoveAd.ToString(), mode);
        GameData.Save(false);
        // Only mode 1 raises HideEventArgs, with a null sender. Other modes are only stored.
        if (mode == 1 && HideEventArgs != null)
        {
            HideEventArgs.Invoke(null, new EventArgs());
        }
    }

    public static int GetRemoveAd()
    {
        // Returns 0 until a mode is stored.
        return GameData.GetInt(GameKey.RemoveAd.ToString(), 0);
    }

    /// <summary>
    /// 获取或更新玩家的信息
    /// </summary>
    /// <returns>The current player info.</returns>
    public static PlayerInfo CurrentPlayerInfo
    {
        get
        {
            // Loads once from GameData, falling back to a new PlayerInfo. Later calls return the
            // same object, so changes made through it must be written back with SavePlayerInfo.
            if (_CurrentPlayerInfo == null)
            {
                _CurrentPlayerInfo = GameData.Get<PlayerInfo>(GameKey.PlayerInfo.ToString(), new PlayerInfo());
            }
            return _CurrentPlayerInfo;
        }
    }

    /* 摩托相关 */
    public static MotoModel GetMotoStatus(int index)
    { 
        // For an unset index this returns a fresh MotoModel(0,0,1), which is not stored until
        // SetMotoStatus or UnlockMoto writes an entry.
        return GameData.Get<MotoModel>(GameKey.MotorStatus.ToString() + index, new MotoModel(0,0,1));
    }
    public static void SetMotoStatus(int index, MotoModel moto)
    {
        GameData.Set<MotoModel>(GameKey.MotorStatus.ToString() + index, moto);
        GameData.Save(false);
    }

    public static MotoProperty GetMotoProperty(int index)
    { 
        // This is a static config lookup, and an index outside MotoConfig.MotoPropertys makes the
        // indexer throw.
        return MotoConfig.MotoPropertys[index];
    }

    /// <summary>
    /// 获取使用的摩托索引
    /// </summary>
    public static int GetMotoIndex()
    {
        return GameData.GetInt(GameKey.MotorIndex.ToString(), GameConfig.motorbikeIndex);
    }

    /// <summary>
    /// 设置使用的摩托索引
    /// </summary>
    public static void SetMotoIndex(int motoIndex)
    {
        GameData.SetInt(GameKey.MotorIndex.ToString(), motoIndex);
        GameData.Save(false);
    }

    public static void UnlockMoto(int motoIndex, MotoModel moto, string type)
    {
        // Stores the given model as it is and saves it. It then reports the unlock to Umeng with
        // the motorbike id and cost type, and a Jewel cost also logs a jewels_cost event.
        GameData.Set<MotoModel>(GameKey.MotorStatus.ToString() + motoIndex, moto);
        GameData.Save(false);

        Dictionary<string, string> p = new Dictionary<string, string>();
        p.Add("MotoId", motoIndex.ToString());
        p.Add("costType", type);
        UmengInterface.TrackEvent(UmengEvent.unlock_moto, p);

        if (type == "Jewel")
        {
            Dictionary<string, string> p2 = new Dictionary<string, string>();
            p2.Add("cost_on", "unlock_moto");
            UmengInterface.TrackEvent(UmengEvent.jewels_cost, p2);
        }
    }

    /// <summary>
    /// 获得指定摩托车的等级
    /// </summary>
    /// <param name="motoIndex"></param>
    public static int GetMotoLv(int motoIndex)
    {
        // Reads the level from the stored MotorStatus entry, with the same default as
        // GetMotoStatus.
        return GetMotoStatus(motoIndex).motoLevel;
    }

    /* 骑手 */
    public static RiderModel GetRiderStatus(int index)
    {
        // 默认骑手一直可用
        if(index == 0)
        {
            return GameData.Get<RiderModel>(GameKey.RiderStatus.ToString() + index, new RiderModel(1));
        }
        else
        {
            // Any other unset index defaults to RiderModel(0). UnlockRider stores RiderModel(1),
            // the same value that index 0 gets by default.
            return GameData.Get<RiderModel>(GameKey.RiderStatus.ToString() + index, new RiderModel(0));
        }
    }

    public static void SetRiderStatus(int index, RiderModel rider)
    {
        GameData.Set<RiderModel>(GameKey.RiderStatus.ToString() + index, rider);
        GameData.Save(false);
    }

    public static RiderProperty GetRiderProperty(int index)
    {
        return RiderConfig.RiderPropertys[index];
    }

    /// <summary>
    /// 获取骑手索引
    /// </summary>
    public static int GetRiderIndex()
    {
        return GameData.GetInt(GameKey.RiderIndex.ToString(), GameConfig.playerIndex);
    }

    /// <summary>
    /// 设置骑手索引
    /// </summary>
    public static void SetRiderIndex(int index)
    {
        GameData.SetInt(GameKey.RiderIndex.ToString(), index);
        GameData.Save(false);
    }

    public static void UnlockRider(int index, string type)
    {
        // Always stores RiderModel(1), overwriting any earlier entry, and saves before tracking
        // the event.
        GameData.Set<RiderModel>(GameKey.RiderStatus.ToString() + index, new RiderModel(1));
        GameData.Save(false);

        Dictionary<string, string> p = new Dictionary<string, string>();
        p.Add("RiderId", index.ToString());
        UmengInterface.TrackEvent(UmengEvent.unlock_rider, p);

        if (type == "Jewel")
        {
            Dictionary<string, string> p2 = new Dictionary<string, string>();
            p2.Add("cost_on", "unlock_rider");
            UmengInterface.TrackEvent(UmengEvent.jewels_cost, p2);
        }
    }

    /* 宠物 */
    public static PetModel GetPetStatus(int index)
    {
        // Unset pets default to PetModel(0,1).
        return GameData.Get<PetModel>(GameKey.PetStatus.ToString() + index, new PetModel(0,1));
    }
    public static void SetPetStatus(int index, PetModel pet)
    {
        GameData.Set<PetModel>(GameKey.PetStatus.ToString() + index, pet);
        GameData.Save(false);
    }

    public static PetProperty GetPetProperty(int index)
    {
        return PetConfig.PetPropertys[index];
    }

    /// <summary>
    /// 获取宠物索引
    /// </summary>
    public static int GetPetIndex()
    {
        return GameData.GetInt(GameKey.PetIndex.ToString(), GameConfig.petIndex);
    }

    /// <summary>
    /// 设置宠物索引
    /// </summary>
    public static void SetPetIndex(int index)
    {
        GameData.SetInt(GameKey.PetIndex.ToString(), index);
        GameData.Save(false);
    }

    public static void UnlockPet(int index, PetModel model, string type)
    {
        // Stores the given model and saves it. Like UnlockMoto, it tracks the unlock and adds a
        // jewels_cost event for a Jewel cost.
        GameData.Set<PetModel>(GameKey.PetStatus.ToString() + index, model);
        GameData.Save(false);

        Dictionary<string, string> p = new Dictionary<string, string>();
        p.Add("PetId", index.ToString());
        UmengInterface.TrackEvent(UmengEvent.unlock_pet, p);

        if (type == "Jewel")
        {
            Dictionary<string, string> p2 = new Dictionary<string, string>();
            p2.Add("cost_on", "unlock_pet");
            UmengInterface.TrackEvent(UmengEvent.jewels_cost, p2);
        }
    }

    /* 玩家 */
    public static void SavePlayerInfo()
    {
        // Writes the cached CurrentPlayerInfo object, so edits made to it anywhere are persisted
        // here. It uses Save(true), unlike the other setters' Save(false).
        GameData.Set<PlayerInfo>(GameKey.PlayerInfo.ToString(), CurrentPlayerInfo);
        GameData.Save(true);
    }

    /* 关卡相关 */
    public static LevelModel GetCurrentLevel(int index)
    {
        // Unset levels past GameConfig.levelCountInScene with an odd index default to JEWEL, and
        // all others to LOCK. For example, if levelCountInScene were 10, level 11 would default to
        // JEWEL and level 12 to LOCK.
        return GameData.Get<LevelModel>(GameKey.Level.ToString() + index,
            index > (GameConfig.levelCountInScene) && index % 2 == 1 ? new LevelModel(LevelStatus.JEWEL, 0) : new LevelModel(LevelStatus.LOCK, 0));
    }

    public static void SaveMultipleGameData()
    {
        // Saves pending writes in one call. SaveLevel and UnlockLevel only call GameData.Set, so
        // their writes are saved by a call like this.
        GameData.Save(false);
    }

    public static void SaveLevel(int currentLevel, LevelModel lv)
    {
        // Stores the level's result, then opens the following level. A LOCK next level becomes
        // NOSTAR, while a JEWEL next level is skipped and currentLevel + 2 opens instead; for
        // example, finishing 10 when 11 is JEWEL opens 12. Nothing opens once currentLevel reaches
        // GameConfig.maxLevel, and no Save is called here.
        GameData.Set<LevelModel>(GameKey.Level.ToString() + currentLevel, lv);
        LevelModel next = GetCurrentLevel(currentLevel + 1);
        if (currentLevel < GameConfig.maxLevel && next.lvStar == LevelStatus.LOCK)
        {
            GameData.Set<LevelModel>(GameKey.Level.ToString() + (currentLevel + 1).ToString(), new LevelModel(LevelStatus.NOSTAR, 0));
        }
        else if (currentLevel < GameConfig.maxLevel && next.lvStar == LevelStatus.JEWEL)
        {
            // The JEWEL level keeps its state; only the level after it is written.
            GameData.Set<LevelModel>(GameKey.Level.ToString() + (currentLevel + 2).ToString(), new LevelModel(LevelStatus.NOSTAR, 0));
        }
    }

    public static void UnlockLevel(int levelNum)
    {
        // Overwrites the entry with NOSTAR and zero whatever its current state, without saving.
        GameData.Set<LevelModel>(GameKey.Level.ToString() + levelNum, new LevelModel(LevelStatus.NOSTAR, 0));

        Dictionary<string, string> p = new Dictionary<string, string>();
        p.Add("LevelIndex", levelNum.ToString());
        UmengInterface.TrackEvent(UmengEvent.unlock_level, p);
    }

    public static int GetPlayerLevelupExp()
    {
        // The result is truncated toward zero. Level 1 gives 310, and level 10 gives 10 * 125.89 +
        // 300 ≈ 1558.9, which becomes 1558.
        return (int)(10 * Mathf.Pow(CurrentPlayerInfo.level, 2.1f) + 300);
    }

    public static VideoRewardModel GetVideoReward()
    {
        int n;
        do
        {
            // A Guid hash modulo 100 lies in -99..99, and negatives are retried, leaving 0..99.
            n = System.Guid.NewGuid().GetHashCode() % 100;
        } while (n < 0);

        // Values 31..99 (69 of 100) give Gold, and 0..30 (31 of 100) give Jewel.
        VideoReward rewardType = n > 30 ? VideoReward.Gold : VideoReward.Jewel;

        int value = GetRewardValue(rewardType);

        return new VideoRewardModel(rewardType, value);
    }
    
    /// <summary>
    /// 随机生成video奖励的数额
    /// </summary>
    private static int GetRewardValue(VideoReward type)
    {
        int Rand; // 必须校验，或者有符号整型。
        
        List<CandidatePair> cpList;
        int maxRand;
        if (type == VideoReward.Gold)
        {
            // Min and Max are inclusive bounds on the draw, so each reward's chance is the width
            // of its range.
            cpList = new List<CandidatePair>
            {
                new CandidatePair { Value = 100, Min = 0, Max = 250 },
                new CandidatePair { Value = 200, Min = 251, Max = 630 },
                new CandidatePair { Value = 500, Min = 631, Max = 670 },
                new CandidatePair { Value = 1000, Min = 671, Max = 690 }
            };
            maxRand = 690;
        }
        else
        {
            cpList = new List<CandidatePair>
            {
                new CandidatePair { Value = 5, Min = 0, Max = 250 },
                new CandidatePair { Value = 10, Min = 251, Max = 300 },
                new CandidatePair { Value = 20, Min = 301, Max = 310 }
            };
            maxRand = 310;
        }

        do
        {
            // After negatives are retried, the draw lies in 0..maxRand-1: 0..689 for Gold and
            // 0..309 for Jewel. The Gold odds are 100 for 251 values, 200 for 380, 500 for 40 and
            // 1000 for 19 (671..689). The Jewel odds are 5 for 251, 10 for 50 and 20 for 9
            // (301..309).
            Rand = System.Guid.NewGuid().GetHashCode() % maxRand;
        } while (Rand < 0);

        var qv = from cp in cpList
                 where Rand >= cp.Min && Rand <= cp.Max
                 select cp.Value;

        // The ranges cover every possible draw, so First finds a match; a table with a gap would
        // make it throw.
        return qv.First();
    }
}

/// <summary>
/// Maps an inclusive draw range Min..Max to the reward Value it yields in GetRewardValue.
/// </summary>
class CandidatePair
{
    public int Value{ get; set; }
    public int Min{ get; set; }
    public int Max{ get; set; }
}
