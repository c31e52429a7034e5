/*
 * Defines a static purchase event and the widget for one motorbike on the selection screen. In
 * Start, SelectMotoItem loads its bike's property by the 0-based index and its status by index +
 * 1. InitUI then shows the locked, owned or trial state, with stats scaled by level. ButtonClick
 * selects the bike or buys it with gold, jewels or badges, saving through GameDataManger. It then
 * notifies the manager, raises the purchase event and redraws the item.
 */
using System;
using UnityEngine;
/// <summary>
/// 购买事件 - 基类
/// </summary>
public class BuyEventOccur : MonoBehaviour
{
    public delegate void BuyInPlayGameScene();
    /// <summary>
    /// BuyInPlayGame invokes every subscriber of this static event.
    /// </summary>
    public static event BuyInPlayGameScene BuyInPlayGameSceneEvent;
    public static void BuyInPlayGame()
    {
        BuyInPlayGameSceneEvent();
    }
}
/// <summary>
/// 选择摩托车界面上的摩托车项
/// </summary>
public class SelectMotoItem : BuyEventOccur
{
    /// <summary>
    /// The index is 0-based. GameConfig.motorbikeIndex and the status lookup use index + 1.
    /// </summary>
    public int index;                     // 摩托车的索引
    public GameObject manager;  // 摩托车管理类
    public UILabel motoName;    // 摩托车名称
    public UISprite CarImg;            //摩托车的图片
    
    public UISprite lockImg;  // 锁住的摩托车
    
    public UISlider jump;    // 摩托车跳跃滑块进度条
    public UILabel jumpProperty;  // 摩托车跳跃属性值
    
    public UISlider speed;       // 摩托车速度进度条
    public UILabel speedProperty; // 摩托车速度属性值
    
    public UISlider skillful;  // 摩托车技巧进度条
    public UILabel skillfulProperty; // 摩托车技巧属性值

    public UILabel remainTime1;  // 剩余时间 第一位
    public UILabel remainTime2; // 剩余时间 第二位
    public UILabel remainTimeUnit;  // 单位
    
    public UIButton btnSelect;  // 选择按钮
    
    public UIButton btnGold;  // 金币购买按钮
    public UILabel goldPrice;  // 金币价格
    
    public UIButton btnJewels; // 宝石购买按钮
    public UILabel jewelsPrice;  // 宝石价格
    public UILabel jewelsTips; // 购买提示 - 限时三天等
    
    public UIButton btnBadge; // 徽章购买按钮
    public UILabel badgePrice;  // 徽章价格
    
    public UISprite Selected; // 选中标记
    public UISprite DoubleJump;   // 多次跳跃标记
    /// <summary>
    /// m_remainTime1, m_remainTime2 and m_remainUnit hold the tens digit, the ones digit and the
    /// unit of the remaining trial time, filled by CalculateRemainTime.
    /// </summary>
    int m_remainTime1;   // 试用时间 第一位
    int m_remainTime2; // 试用时间 第二位
    string m_remainUnit; // 单位
    MotoModel motoStatus;   // 摩托车状态
    MotoProperty motoProperty;  // 摩托车属性
    GUIController sceneManager;
    void Start()
    {
        // 读取对应的摩托车属性
        motoProperty = GameDataManger.GetMotoProperty(index);
        // 读取对应的摩托车状态
        motoStatus = GameDataManger.GetMotoStatus(index + 1);
        // 得到主场景实体
        GameObject obj = GameObject.Find("Scene Manager");
        if (obj != null)
        {
            sceneManager = obj.GetComponent<GUIController>();
        }

        InitUI();
    }

    /// <summary>
    /// motoStatus.time holds the expiry as DateTime ticks, written by the badge purchase. The
    /// remaining time is taken in the largest unit that exceeds 1, then rounded up.
    /// </summary>
    void CalculateRemainTime()
    {
        float tempTime = 0;
        DateTime unLockTime = new DateTime(motoStatus.time);  // 摩托车解除锁定并带有过期时间
        TimeSpan remainTime = unLockTime - DateTime.Now;     // 剩余的时间
        string value;
        // 剩余时间大于1小时显示小时，大于1分钟显示分钟，否则显示秒
        if (remainTime.TotalHours > 1)
        {
            value = remainTime.TotalHours.ToString();
            m_remainUnit = "HOURS";
        }
        else if (remainTime.TotalMinutes > 1)
        {
            value = remainTime.TotalMinutes.ToString();
            m_remainUnit = "MINUTES";
        }
        else
        {
            value = remainTime.TotalSeconds.ToString();
            m_remainUnit = "SECONDS";
        }
        float.TryParse(value, out tempTime);  // 将字符串转化为数字

        // Splits the rounded value into digits. Example: 26.3 hours rounds up to 27, giving 2 and
        // 7. Values of 100 or more leave a tens value above 9, so 123 gives 12 and 3.
        int temp = Mathf.CeilToInt(tempTime);
        m_remainTime2 = temp % 10;
        m_remainTime1 = (temp - m_remainTime2) / 10;
    }

    /// <summary>
    /// Status 0 means locked. Status 1 means permanently owned, set by the gold and jewel
    /// purchases. Status 2 means a timed trial, set by the badge purchase, and also shows the
    /// remaining time. The Selected mark shows when GameConfig.motorbikeIndex equals index + 1.
    /// </summary>
    public void InitUI()
    {
        switch (motoStatus.motoStatus)
        {
            case 0:
                UnLockUI();
                break;
            case 1:
            case 2:  // 已解锁
                lockImg.gameObject.SetActive(false);
                CarImg.color = Color.white;
                btnGold.gameObject.SetActive(false);
                btnJewels.gameObject.SetActive(false);
                btnBadge.gameObject.SetActive(false);
                if (GameConfig.motorbikeIndex == index + 1)
                {
                    Selected.gameObject.SetActive(true);
                    btnSelect.gameObject.SetActive(false);
                }
                else
                {
                    Selected.gameObject.SetActive(false);
                    btnSelect.gameObject.SetActive(true);
                }
                if (motoStatus.motoStatus == 1)
                {
                    remainTime1.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    remainTime1.transform.parent.gameObject.SetActive(true);
                    CalculateRemainTime();
                    remainTime1.text = m_remainTime1.ToString();
                    remainTime2.text = m_remainTime2.ToString();
                    remainTimeUnit.text = m_remainUnit;
                }
                break;
        }
        motoName.text = Localization.Get( motoProperty.Name);
        // 显示摩托车的属性
        int tempJump = Mathf.CeilToInt(motoProperty.displayJump * Mathf.Pow(1.1f, motoStatus.motoLevel - 1));
        jump.value = (float)tempJump / 40f;
        jumpProperty.text = "+" + tempJump;

        int tempSpeed = Mathf.CeilToInt(motoProperty.displaySpeed * Mathf.Pow(1.1f, motoStatus.motoLevel - 1));
        speed.value = (float)tempSpeed / 800f; 
        speedProperty.text = "+" + tempSpeed;

        int tempSkill = Mathf.CeilToInt(motoProperty.displaySkill * Mathf.Pow(1.1f, motoStatus.motoLevel - 1));
        skillful.value = (float)tempSkill / 100;
        skillfulProperty.text = "+" + tempSkill;

        // A jumpRestriction of 2 marks the bike as multi-jump. PlayUI checks the same value.
        if (motoProperty.jumpRestriction == 2)
        {
            DoubleJump.gameObject.SetActive(true);
        }
        else
        {
            DoubleJump.gameObject.SetActive(false);
        }

    }
    // 解锁界面
    void UnLockUI()
    {
        lockImg.gameObject.SetActive(true);
        remainTime1.transform.parent.gameObject.SetActive(false);
        Selected.gameObject.SetActive(false);
        btnSelect.gameObject.SetActive(false);
        goldPrice.text = motoProperty.GoldPrice.ToString();
        jewelsPrice.text =  motoProperty.JewelsPrice.ToString();
        badgePrice.text = motoProperty.BadgePrice.ToString();
        // CanTryOut picks the purchase buttons. 0 shows gold only. 1 and 2 show jewels and badge,
        // with different tip text. 3 shows jewels only, moved to the gold button's spot with the
        // tips hidden. Other values leave the buttons untouched.
        switch (motoProperty.CanTryOut)
        {
            case 0:
                btnGold.gameObject.SetActive(true);
                btnJewels.gameObject.SetActive(false);
                btnBadge.gameObject.SetActive(false);
                break;
            case 1:
                btnGold.gameObject.SetActive(false);
                btnJewels.gameObject.SetActive(true);
                jewelsTips.text = "永久获得";
                btnBadge.gameObject.SetActive(true);
                break;
            case 2:
                btnGold.gameObject.SetActive(false);
                btnJewels.gameObject.SetActive(true);
                jewelsTips.text = "试用3天";
                btnBadge.gameObject.SetActive(true);
                break;
            case 3:
                btnGold.gameObject.SetActive(false);
                btnJewels.gameObject.SetActive(true);
                btnJewels.gameObject.transform.position = btnGold.transform.position;
                jewelsTips.transform.parent.gameObject.SetActive(false);
                btnBadge.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Names are matched exactly, including "BtnGold" with a capital B. When funds are short, the
    /// store opens and the method returns before the event is raised.
    /// </summary>
    public void ButtonClick(GameObject obj) 
    {
        MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClick);
        bool isNeedInit = false;
        // 选择 解锁
        switch (obj.name)
        {
            case "btnSelect":  // 选择
                GameConfig.motorbikeIndex = index + 1;
                GameDataManger.SetMotoIndex(GameConfig.motorbikeIndex);
                // Selecting notifies the SimpleSelectUIManager on the manager object, while
                // purchases notify its SelectMotoManager.
                manager.GetComponent<SimpleSelectUIManager>().NotifySelectedItem();
                isNeedInit = true;
                break;
            case "BtnGold":
                if (motoProperty.GoldPrice > GameDataManger.CurrentPlayerInfo.gold)
                {
                    // 打开商店界面
                    sceneManager.OpenStore();
                    return;
                }
                // The currency is deducted and saved before the bike becomes current and is
                // unlocked with status 1 and the currency tag.
                GameDataManger.CurrentPlayerInfo.gold -= motoProperty.GoldPrice;
                GameDataManger.SavePlayerInfo();
                GameConfig.motorbikeIndex = index + 1;
                GameDataManger.SetMotoIndex(GameConfig.motorbikeIndex);
                motoStatus.motoStatus = 1;
                GameDataManger.UnlockMoto(index + 1, motoStatus,"Coins");
                manager.GetComponent<SelectMotoManager>().NotifySelectedItem();
                isNeedInit = true;
                break;

            case "btnJewels":
                if (motoProperty.JewelsPrice > GameDataManger.CurrentPlayerInfo.jewels)
                {
                    // 打开商店界面
                    sceneManager.OpenStore();
                    return;
                }
                GameDataManger.CurrentPlayerInfo.jewels -= motoProperty.JewelsPrice;
                GameDataManger.SavePlayerInfo();
                GameConfig.motorbikeIndex = index + 1;
                GameDataManger.SetMotoIndex(GameConfig.motorbikeIndex);
                motoStatus.motoStatus = 1;
                GameDataManger.UnlockMoto(index + 1, motoStatus,"Jewel");
                manager.GetComponent<SelectMotoManager>().NotifySelectedItem();
                isNeedInit = true;
                break;
            case "btnBadge":
                // 徽章购买试用：得到过期时间并修改摩托车的解锁状态为已解锁并带有过期时间
                if (motoProperty.BadgePrice > GameDataManger.CurrentPlayerInfo.badge)
                {
                    // 打开商店界面
                    sceneManager.OpenStore();
                    return;
                }
                GameDataManger.CurrentPlayerInfo.badge -= motoProperty.BadgePrice;
                GameDataManger.SavePlayerInfo();
                GameConfig.motorbikeIndex = index + 1;
                // The trial expiry is now plus GameConfig.tryOutTime hours, stored in ticks, and
                // CalculateRemainTime reads it back.
                motoStatus.time = DateTime.Now.AddHours((double)GameConfig.tryOutTime).Ticks;    // 过期时间
                motoStatus.motoStatus = 2;
                GameDataManger.UnlockMoto(index + 1, motoStatus,"badge");
                manager.GetComponent<SelectMotoManager>().NotifySelectedItem();
                isNeedInit = true;
                break;
        }

        // The event is raised for every click that gets this far, including selection and names
        // that match no case.
        BuyInPlayGame();
        if (isNeedInit)
        {
            InitUI();
        }
    }
}
