/*
 * Fills one bike card each time it is enabled, using MotoConfig.MotoPropertys[index] for the
 * bike's data and GameDataManger.GetMotoStatus(index + 1) for its saved state. A motoStatus of 0
 * shows unlock buttons chosen by CanTryOut, along with the base stats. A motoStatus of 1 shows the
 * select button, stats that grow by 1.1× per level above 1, and an upgrade cost until the level
 * passes the price table. A motoStatus of 2 shows the select button and a countdown. Stat bars
 * fill against the fixed maxima of 800 speed, 40 jump and 100 skill.
 */
using System;
using UnityEngine;

public class MotoItemUI : MonoBehaviour
{
    /// <summary>
    /// Zero-based position in MotoPropertys. Saved status and the current bike id use index + 1.
    /// </summary>
    public int index;
	public GameObject selectBtn;  //使用
	public GameObject jewelUnlockBtn; //宝石解锁
	public GameObject coinsUnlockBtn;  //金币解锁
	public GameObject doubleJump;    //双级跳
	public GameObject badgelUnLockBtn;  //勋章解锁
    public GameObject upGradeBtn;       //点击升级按钮
    public GameObject upGradeInfo;      //升级信息
    public GameObject time;				//限时车 倒计时

    public UILabel name;                //名字
	public UILabel jumpText;  //跳跃
	public UILabel speedText;    //速度
	public UILabel skillText;    //技巧

	public UISprite jumpValue;      //跳跃值
	public UISprite jumpUpValue;    //跳跃增量
	public UISprite speedValue;     //速度值
	public UISprite speedUpValue;   //速度增量
	public UISprite skillValue;     //技巧值
	public UISprite skillUpValue;   //技巧增量

	private MotoModel motoStatus;
    private MotoProperty motoProperty;
    /// <summary>
    /// Stats are divided by these maxima to get the fill amount; for example, a displaySpeed of 400
    /// gives 0.5.
    /// </summary>
    private readonly float speedMax = 800f;
    private readonly float jumpMax = 40f;
    private readonly float skillMax = 100f;
    
    // Use this for initialization
    void Start()
    {
    }
    
    void OnEnable()
    {
        InitUI();
    }

    // Update is called once per frame
    void Update()
    {

    }
    
    /// <summary>
    /// 初始化UI
    /// </summary>
    public void InitUI()
    {
        // If the config is not loaded yet, the method returns before changing anything, and the
        // card keeps what it showed last.
        if (MotoConfig.MotoPropertys == null || MotoConfig.MotoPropertys.Count <= 0)
            return;

        motoProperty = MotoConfig.MotoPropertys[index];
        motoStatus = GameDataManger.GetMotoStatus(index + 1);
        // The id of the bike in use, one-based, which is compared with index + 1 below.
        int current = GameDataManger.GetMotoIndex();
        name.text = Localization.Get(motoProperty.Name);
        //双级跳
        if (motoProperty.jumpRestriction > 1)
        {
            // The double-jump marker shows only when jumpRestriction is above 1.
            doubleJump.SetActive(true);
        }
        else
        {
            doubleJump.SetActive(false);
        }

        // A motoStatus other than 0, 1 or 2 leaves every button as it was.
        switch (motoStatus.motoStatus)
        {
            case 0:
                //可解锁摩托车
                switch (motoProperty.CanTryOut)
                {
                    // CanTryOut 0 shows only the coin price. Values 1 and 2 share one layout, with
                    // the jewel button at x = −125 beside the badge button. Value 3 centres the
                    // jewel button at x = 0 on its own. Any other value leaves the unlock buttons
                    // unchanged.
                    case 0:
                        coinsUnlockBtn.SetActive(true);
                        jewelUnlockBtn.SetActive(false);
                        badgelUnLockBtn.SetActive(false);
                        // Each unlock button must have a child named UnlcokValue carrying a
                        // UILabel for the price.
                        coinsUnlockBtn.transform.FindChild("UnlcokValue").GetComponent<UILabel>().text = motoProperty.GoldPrice.ToString();
                        break;
                    case 1:
                        coinsUnlockBtn.SetActive(false);
                        jewelUnlockBtn.SetActive(true);
                        jewelUnlockBtn.transform.localPosition = new Vector3(-125, -185, 0);
                        jewelUnlockBtn.transform.FindChild("UnlcokValue").GetComponent<UILabel>().text = motoProperty.JewelsPrice.ToString();
                        badgelUnLockBtn.SetActive(true);
                        badgelUnLockBtn.transform.FindChild("UnlcokValue").GetComponent<UILabel>().text = motoProperty.BadgePrice.ToString();
                        break;
                    case 2:
                        coinsUnlockBtn.SetActive(false);
                        jewelUnlockBtn.SetActive(true);
                        jewelUnlockBtn.transform.localPosition = new Vector3(-125, -185, 0);
                        jewelUnlockBtn.transform.FindChild("UnlcokValue").GetComponent<UILabel>().text = motoProperty.JewelsPrice.ToString();
                        badgelUnLockBtn.SetActive(true);
                        badgelUnLockBtn.transform.FindChild("UnlcokValue").GetComponent<UILabel>().text = motoProperty.BadgePrice.ToString();
                        break;
                    case 3:
                        coinsUnlockBtn.SetActive(false);
                        badgelUnLockBtn.SetActive(false);
                        jewelUnlockBtn.SetActive(true);
                        jewelUnlockBtn.transform.localPosition = new Vector3(0, -185, 0);
                        jewelUnlockBtn.transform.FindChild("UnlcokValue").GetComponent<UILabel>().text = motoProperty.JewelsPrice.ToString();
                        break;
                }
                
                if (motoStatus != null)
                {
                    // Locked bikes show their base display stats with no upgrade preview; for
                    // example, a displayJump of 20 fills the jump bar to 0.5.
                    jumpText.text = "+" + motoProperty.displayJump;
                    speedText.text = "+" + motoProperty.displaySpeed;
                    skillText.text = "+" + motoProperty.displaySkill;
                    jumpValue.fillAmount = motoProperty.displayJump / jumpMax;
                    jumpUpValue.fillAmount = 0;
                    speedValue.fillAmount = motoProperty.displaySpeed / speedMax;
                    speedUpValue.fillAmount = 0;
                    skillValue.fillAmount = motoProperty.displaySkill / skillMax;
                    skillUpValue.fillAmount = 0;
                }
				// Locked cards hide the select button, the upgrade controls and the countdown.
				selectBtn.SetActive(false);
				upGradeBtn.SetActive(false);
                upGradeInfo.SetActive(false);
				time.SetActive(false);
                break;
            case 1:
                //可点击车
                coinsUnlockBtn.SetActive(false);
                jewelUnlockBtn.SetActive(false);
                badgelUnLockBtn.SetActive(false);
                // The select button is hidden only for the bike already in use.
                if (index + 1 != current)
                {
					selectBtn.SetActive(true);
                }
				else
				{
					selectBtn.SetActive(false);
				}
                
                // Levels above 2 show MAX. Otherwise each stat is base × 1.1^(level − 1) rounded
                // up; for example, a displaySpeed of 205 at level 2 gives 225.5, shown as "+226".
                if (motoStatus.motoLevel > 2)
                {
                    jumpText.text = "MAX";
                    speedText.text = "MAX";
                    skillText.text = "MAX";
                }
                else
                {
                    int jump = Mathf.CeilToInt(motoProperty.displayJump * Mathf.Pow(1.1f, motoStatus.motoLevel - 1));
                    int speed = Mathf.CeilToInt(motoProperty.displaySpeed * Mathf.Pow(1.1f, motoStatus.motoLevel - 1));
                    int skill = Mathf.CeilToInt(motoProperty.displaySkill * Mathf.Pow(1.1f, motoStatus.motoLevel - 1));
                    jumpText.text = "+" + jump;
                    speedText.text = "+" + speed;
                    skillText.text = "+" + skill;
                }
                
                // Upgrading is offered while the level is at most upgradePriceInc.Length, and the
                // cost at level L is upgradePriceInc[L − 1]. For example, with three prices, level
                // 3 shows price index 2 and level 4 hides the upgrade controls.
                if (motoStatus.motoLevel > motoProperty.upgradePriceInc.Length)
                {
                    jumpValue.fillAmount = (motoProperty.displayJump * Mathf.Pow(1.1f, motoStatus.motoLevel - 1)) / jumpMax;
                    jumpUpValue.fillAmount = 0;
                    speedValue.fillAmount = (motoProperty.displaySpeed * Mathf.Pow(1.1f, motoStatus.motoLevel - 1)) / speedMax;
                    speedUpValue.fillAmount = 0;
                    skillValue.fillAmount = (motoProperty.displaySkill * Mathf.Pow(1.1f, motoStatus.motoLevel - 1)) / skillMax;
                    skillUpValue.fillAmount = 0;
                    upGradeBtn.SetActive(false);
                    upGradeInfo.SetActive(false);
                    
                }
                else
                {
                    // The base bars show the current level and the up bars show the next level
                    // (power motoLevel). For example, displayJump 20 at level 1 gives 20/40 = 0.5
                    // and 22/40 = 0.55.
                    jumpValue.fillAmount = (motoProperty.displayJump * Mathf.Pow(1.1f, motoStatus.motoLevel - 1)) / jumpMax;
                    jumpUpValue.fillAmount = (motoProperty.displayJump * Mathf.Pow(1.1f, motoStatus.motoLevel)) / jumpMax;
                    speedValue.fillAmount = (motoProperty.displaySpeed * Mathf.Pow(1.1f, motoStatus.motoLevel - 1)) / speedMax;
                    speedUpValue.fillAmount = (motoProperty.displaySpeed * Mathf.Pow(1.1f, motoStatus.motoLevel)) / speedMax;
                    skillValue.fillAmount = (motoProperty.displaySkill * Mathf.Pow(1.1f, motoStatus.motoLevel - 1)) / skillMax;
                    skillUpValue.fillAmount = (motoProperty.displaySkill * Mathf.Pow(1.1f, motoStatus.motoLevel)) / skillMax;
                    upGradeBtn.SetActive(true);
                    upGradeInfo.SetActive(true);
                    // An upgradeCostType of 0 shows the coin icon; any other value shows the
                    // diamond icon.
                    upGradeInfo.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = motoProperty.upgradeCostType == 0 ? "coin" : "diamond";
                    upGradeInfo.transform.FindChild("Value").GetComponent<UILabel>().text = string.Empty + motoProperty.upgradePriceInc[motoStatus.motoLevel - 1];
                }
                
                break;
            case 2:
                //限时车
                coinsUnlockBtn.SetActive(false);
                jewelUnlockBtn.SetActive(false);
                badgelUnLockBtn.SetActive(false);
                // The select button shows unless this is the current bike.
                if (index + 1 != current)
                {
                    selectBtn.SetActive(true);
                }
                else
                {
                    selectBtn.SetActive(false);
                }
                // Timed bikes show the countdown. This branch does not touch the stat labels or
                // bars, so they keep whatever was set before.
                time.SetActive(true);
                upGradeBtn.SetActive(false);
                upGradeInfo.SetActive(false);
                break;
        }
    }
}
