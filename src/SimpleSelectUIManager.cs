/*
 * Hosts the moto, rider and pet selection managers on one GameObject. It routes UI clicks to
 * whichever manager is current and broadcasts that manager's mode through RefreshUIEvent, so each
 * manager shows or hides its own list. It also keeps the jewel, gold and badge labels in step with
 * the player's info.
 */
using UnityEngine;

public class SimpleSelectUIManager : MonoBehaviour
{
    public UILabel jewelsNumber, goldNumber, badgeNumber;

	[HideInInspector]
    public System.Action InitRiderIcon;				//初始化左上角骑手图标

	[HideInInspector]
    public SelectManager curSelectManager;

    public delegate void RefreshUI(int mode);

    public event RefreshUI RefreshUIEvent;

	/// <summary>
	/// Subscribes all three managers before OnEnable raises RefreshUIEvent.
	/// </summary>
	void Awake()
	{
		gameObject.GetComponent<SelectRiderManager>().RegisterRefreshUIEvent();
		gameObject.GetComponent<SelectPetManager>().RegisterRefreshUIEvent();
		gameObject.GetComponent<SelectMotoManager>().RegisterRefreshUIEvent();
		// The event is static, so OnDestroy removes the handler to stop calls into a destroyed
		// object.
		BuyEventOccur.BuyInPlayGameSceneEvent += RefreshPlayerInfo;
	}

	void OnDestroy()
	{
		BuyEventOccur.BuyInPlayGameSceneEvent -= RefreshPlayerInfo;
	}

    /// <summary>
    /// curSelectManager must already be assigned and RefreshUIEvent must have handlers, or this
    /// call throws.
    /// </summary>
    void OnEnable()
    {
        RefreshPlayerInfo();
        RefreshUIEvent(curSelectManager.mode);
    }

    public void RefreshPlayerInfo()
    {
        jewelsNumber.text = GameDataManger.CurrentPlayerInfo.jewels.ToString();
        goldNumber.text = GameDataManger.CurrentPlayerInfo.gold.ToString();
		badgeNumber.text = GameDataManger.CurrentPlayerInfo.badge.ToString();
    }

    public void NotifySelectedItem()
    {
        curSelectManager.NotifySelectedItem();
    }

    public void BtnClick(GameObject obj)
    {       
		if(obj.name == "btnClose")
		{
			MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClose);
		}
		else
		{
			MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClick);
		}
        switch(obj.name)
        {
            // Each mode button switches the current manager, then broadcasts its mode so only that
            // manager's list shows.
            case "motoMode":
				curSelectManager = GetComponent<SelectMotoManager>();
				RefreshUIEvent(curSelectManager.mode);
                break;
			case "riderMode":
				curSelectManager = GetComponent<SelectRiderManager>();
				RefreshUIEvent(curSelectManager.mode);
				break;
			case "petMode":
				curSelectManager = GetComponent<SelectPetManager>();
				RefreshUIEvent(curSelectManager.mode);
				break;
            // Arrow clicks go only to the current manager.
            case "btnNext":
                curSelectManager.NextButtonClick();
                break;
            case "btnPre":
                curSelectManager.PreButtonClick();
                break;
            case "AddCoins":
            case "AddJewel":
                GUIController.Instance.OpenStore();
                break;
            case "btnClose":
                // InitRiderIcon must have been assigned by another component before close is
                // clicked.
                InitRiderIcon();                                                    //左上角显示骑手
                gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }
}
