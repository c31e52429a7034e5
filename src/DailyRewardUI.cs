/*
 * Runs a 15-day sign-in calendar. On enable, Init reads the stored day count and the day of year
 * of the last sign-in. It restarts the count after a full cycle, enables the sign button only if
 * the player has not signed today, and shows the first markers up to the count. AddDays grants the
 * day's reward, stores the new count and date, notifies missions and the home page, and closes the
 * panel 1.5 s later.
 */
using UnityEngine;
using System.Collections;
using System;

public class DailyRewardUI : MonoBehaviour
{

    public GameObject homepagePlane;
    public GameObject sign;

    public Transform dailyGroup;
    /// <summary>
    /// Filled in Awake from children named Day1 to Day15 under dailyGroup.
    /// </summary>
    private GameObject[] dailyUI = new GameObject[15];

    public TipsUI tips;
    public UILabel desc;
    private string signDesc;
    public PlayerInfoUI playerInfo;

    void Awake()
    {
        for (int i = 0; i < dailyUI.Length; i++)
        {
            dailyUI[i] = dailyGroup.FindChild("Day" + (i + 1)).gameObject;
        }
    }

    void Back()
    {
        // StartCoroutine cannot run on an inactive object, and the delayed Invoke from AddDays may
        // arrive after the panel has already closed.
        if (gameObject.activeSelf)
            StartCoroutine(HideUI());
    }

    void OnEnable()
    {
        BackKeyEvent.Register(Back);
        TweenScale.Begin(this.gameObject, 0.25f, Vector3.one);
        Init();
    }

    void OnDisable()
    {
        BackKeyEvent.UnRegister(Back);
        homepagePlane.GetComponent<HomePageUI>().Show(false);
    }

    public void BtnClick(GameObject obj)
    {
        switch (obj.name)
        {
            case "Back":
                Back();
                break;
        }
    }

    System.Collections.IEnumerator HideUI()
    {
        TweenScale.Begin(this.gameObject, 0.25f, Vector3.zero);
        yield return new WaitForSeconds(0.25f);
        gameObject.SetActive(false);
    }

    void Init()
    {
        int days = GameData.GetInt(GameKey.DailySignDays.ToString());
        int date = GameData.GetInt(GameKey.DailySignDate.ToString());
        if (date != DateTime.Now.DayOfYear)
        {
            // A finished 15-day cycle restarts at 0, but only once a new day has begun.
            if (days >= 15)
            {
                days = 0;
            }
            GameData.SetInt(GameKey.DailySignDays.ToString(), days);
            sign.GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            sign.GetComponent<UIButton>().isEnabled = false;
        }


        for (int i = 0; i < 15; i++)
        {
            // Markers before the count fade in at full size, and the rest fade out while scaling
            // up.
            if (i < days)
            {
                Show(dailyUI[i]);
            }
            else
            {
                Hide(dailyUI[i]);
            }
        }

        if (days <= 0)
        {
            desc.text = Localization.Get("DailySignNo");
        }
        else
        {
            signDesc = Localization.Get("DailySignNum");
            // The "%" in the localized text becomes the count, wrapped in NGUI color markup so it
            // shows in red.
            desc.text = signDesc.Replace("%", "[FF0000]" + days + "[-]");
        }
    }

    public void AddDays()
    {
        int date = GameData.GetInt(GameKey.DailySignDate.ToString());
        if (date != DateTime.Now.DayOfYear)
        {
            int days = GameData.GetInt(GameKey.DailySignDays.ToString());
            // After Init's reset the count runs from 1 to 15, so days - 1 is a valid marker index.
            days += 1;

            if (days <= 0)
            {
                desc.text = Localization.Get("DailySignNo");
            }
            else
            {
                signDesc = Localization.Get("DailySignNum");
                desc.text = signDesc.Replace("%", "[FF0000]" + days + "[-]");
            }

            Show(dailyUI[days - 1]);

            // Day 1 gives 550 coins and day 15 gives 1250. Every fifth day adds jewels: 50 on days
            // 5 and 10, and 100 on day 15.
            int tempCoins = GetRewardCoins(days);
            if (days % 5 == 0)
            {
                int tempJewelry = 0;
                if (days == 15)
                {
                    tempJewelry = 100;
                }
                else
                {
                    tempJewelry = 50;
                }
                tips.ShowTips(new RewardModel(RewardType.Coins, tempCoins), new RewardModel(RewardType.Jewel, tempJewelry));
                GameDataManger.CurrentPlayerInfo.gold += tempCoins;
                GameDataManger.CurrentPlayerInfo.jewels += tempJewelry;
                GameData.Set(GameKey.PlayerInfo.ToString(), GameDataManger.CurrentPlayerInfo);
            }
            else
            {
                tips.ShowTips(new RewardModel(RewardType.Coins, tempCoins));
                GameDataManger.CurrentPlayerInfo.gold += tempCoins;
                GameData.Set(GameKey.PlayerInfo.ToString(), GameDataManger.CurrentPlayerInfo);
            }
            // The count, the date and the player info set above are all persisted by the single
            // Save that follows.
            GameData.SetInt(GameKey.DailySignDays.ToString(), days);
            GameData.SetInt(GameKey.DailySignDate.ToString(), DateTime.Now.DayOfYear);
            GameData.Save();
            sign.GetComponent<UIButton>().isEnabled = false;
            MissionController.DailySign();
            playerInfo.Refresh();
            homepagePlane.GetComponent<HomePageUI>().RefreshDailyReward();
            // The delay leaves time for the reward tip and the marker animation before the panel
            // closes.
            Invoke("Back", 1.5f);
        }
    }

    void Show(GameObject obj)
    {
        TweenAlpha.Begin(obj, 0.75f, 1);
        TweenScale.Begin(obj, 0.75f, Vector3.one);
    }

    void Hide(GameObject obj)
    {
        TweenAlpha.Begin(obj, 0.5f, 0);
        TweenScale.Begin(obj, 0.5f, Vector3.one * 3);
    }

    private int GetRewardCoins(int day)
    {
        return 500 + 50 * day;
    }
}
