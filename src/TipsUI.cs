/*
 * Spawns floating reward tips and grants video-ad rewards. ShowTips clones the tips prefab for
 * each reward, sets its sprite and count, and tweens the copies upward. Start subscribes
 * VideoEvent to the ad manager's completion event. Each event counts the view under its name and
 * stores today's day of year. After 0.5 s, AddGold credits gold or jewels, saves, refreshes the
 * reward panel and raises TipsShowOver. RewardModel maps a reward type to a sprite name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 礼物类型 金币，钻石。心，积分
/// </summary>
public class TipsUI : MonoBehaviour {
    public GameObject tips;
    public RewardUI rewardUi;
    public static TipsUI Instance;

    public event Action TipsShowOver;
    private void Awake() {
        // Each Awake overwrites Instance, so it refers to the TipsUI that woke most recently.
        Instance = this;
    }

    private void Start() {
        ADCAdManager.Instance.OnV4VCOvreEvent += VideoEvent;
    }
    
    private void Update() {
    }

    void OnDestroy() {
        ADCAdManager.Instance.OnV4VCOvreEvent -= VideoEvent;
    }

    public void ShowTips(params RewardModel[] reward) {
        GameObject[] obj = new GameObject[reward.Length];
        for(int i = 0; i < reward.Length; i++) {

            obj[i] = Instantiate(tips) as GameObject;
            obj[i].transform.parent = gameObject.transform;
            obj[i].transform.localScale = Vector3.one;
            // Copies are stacked 80 units apart. For example, three rewards start at y -50, 30 and
            // 110, and the tween below lifts each by 50 over 0.25 s.
            obj[i].transform.localPosition = new Vector3(0,-50 + i * 80,0);
            obj[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = reward[i].type;
            obj[i].transform.FindChild("Value").GetComponent<UILabel>().text = "x" + reward[i].num;
        }
        for(int i = 0; i < reward.Length; i++) {
            TweenPosition.Begin(obj[i],0.25f,new Vector3(0,obj[i].transform.localPosition.y + 50,0));
        }

    }

    void VideoEvent(string name) {
        int num = GameData.GetInt(name,0);
        GameData.SetInt(name,num + 1);
        GameData.SetInt(GameKey.LastTimeForWatchAds.ToString(),DateTime.Now.DayOfYear);

        VideoRewardModel reward = GameDataManger.GetVideoReward();
        StartCoroutine(AddGold(reward));
    }

    IEnumerator AddGold(VideoRewardModel reward) {
        yield return new WaitForSeconds(0.5f);
        if(reward.reward == VideoReward.Gold) {
            GameDataManger.CurrentPlayerInfo.gold += reward.value;
            ShowTips(new RewardModel[] { new RewardModel(RewardType.Coins,reward.value),  });
        }else {
            GameDataManger.CurrentPlayerInfo.jewels += reward.value;
            ShowTips(new RewardModel[] { new RewardModel(RewardType.Jewel,reward.value),  });
        }
        GameDataManger.SavePlayerInfo();
        rewardUi.VideoRefresh();

        if(TipsShowOver != null)
            TipsShowOver();
    }

}

public class RewardModel {
    public string type;
    public int num;
    public RewardModel(RewardType type,int num) {
        // A RewardType not listed here leaves type null.
        switch(type) {
            case RewardType.Coins:
                this.type = "coin";
                break;
            case RewardType.Jewel:
                this.type = "diamond";
                break;
            case RewardType.Heart:
                this.type = "menu__up_life";
                break;
            case RewardType.Badge:
                this.type = "menu__up_hz";
                break;
            case RewardType.Exp:
                this.type = "result_exp";
                break;
        }
        this.num = num;
    }

}
