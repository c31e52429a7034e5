/*
 * Runs the store panel, which is shared by the home page and gameplay scenes, where jewels are
 * exchanged for coins and jewel packs are bought. Opening the panel scales it up, and Update shows
 * the two scroll lists on a later frame. Closing scales it down, and Update deactivates it after
 * 0.25 s. Clicks arrive in BtnClick by GameObject name. The arrow buttons start a timed scroll
 * that Update advances. Purchase buttons go to Buy, which either starts a product payment ending
 * in BuySuccessCallback or runs a jewel-to-coin exchange priced through jewelNum. Each balance
 * change is saved and the labels are refreshed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreUI : BuyEventOccur {
    public GameObject coinsUp;
    public GameObject coinsDown;
    public GameObject jewelUp;
    public GameObject jewelDown;
    public GameObject homepagePlane;
    public GUIController guiControllerl;
    public GameObject blockBg;
    public GameObject GiftBgInPlayGame;
    private Vector3 secondPage=new Vector3(-162,319,0);
    public UIScrollView coinsList;
    public UIScrollView jewelList;
    public UILabel playerCoins;
    public UILabel playerJewels;
    public PlayerInfoUI playerInfo;
    public DialogUI dialog;
    public TipsUI tips;
    /// <summary>
    /// The jewel amount for the current exchange or pack. Buy sets it before JewelExchangeCoin
    /// reads it as the cost.
    /// </summary>
    private int jewelNum;

    /// <summary>
    /// OnEnable sets these. Update shows the lists only once more than 0.01 s of unscaled time has
    /// passed, so they appear after the frame in which the panel was enabled.
    /// </summary>
    private float startTime;
    private bool isStart;

    /// <summary>
    /// HideUI sets these. After 0.25 s, the length of the shrink tween, Update hides the blocker
    /// and this panel.
    /// </summary>
    private bool isClose;
    private float closeTime;

    private int coins;
    private int jewels;

    /// <summary>
    /// Distance covered so far by a button-driven scroll. The scroll stops once this reaches 350.
    /// </summary>
    private float coinsMoveOffset;
    private int coinsMoveDirection;//1向下 -1 向上 0 不动

    private float jewelMoveOffset;
    private int jewelMoveDirection;//1向下 -1 向上 0 不动

    private void Awake() {
        // Momentum moves from manual drags also re-run checkPosition, so the arrow buttons follow
        // the list however it moves.
        coinsList.onMomentumMove += checkPosition;
        jewelList.onMomentumMove += checkPosition;
    }

    private void Update() {
        // Unscaled time is used so that opening, closing and scrolling still work while
        // Time.timeScale is 0.
        if(Time.unscaledTime - startTime > 0.01f && isStart) {
            ShowList();
            isStart = false;
        }

        if(Time.unscaledTime - closeTime > 0.25f && isClose) {
            blockBg.SetActive(false);
            gameObject.SetActive(false);
            isClose = false;
        }

        // A button-driven scroll moves the list 1000 units per second. At 60 fps each frame moves
        // about 16.7 units, so the move ends after about 21 frames, once the offset passes 350.
        // Press(false) then ends the press that BtnClick began with Press(true), and checkPosition
        // updates the arrows.
        if(coinsMoveDirection != 0) {
            coinsList.MoveRelative(new Vector3(0f, Time.unscaledDeltaTime * (coinsMoveDirection < 0 ? -1000 : 1000), 0f));
            coinsMoveOffset += Time.unscaledDeltaTime * 1000f;
            if(coinsMoveOffset >= 350f) {
                coinsMoveDirection = 0;
                coinsList.Press(false);
                checkPosition();
            }


        }
        if(jewelMoveDirection != 0) {
            jewelList.MoveRelative(new Vector3(0f, Time.unscaledDeltaTime * (jewelMoveDirection < 0 ? -1000 : 1000), 0f));
            jewelMoveOffset += Time.unscaledDeltaTime * 1000f;
            if(jewelMoveOffset >= 350f) {
                jewelMoveDirection = 0;
                jewelList.Press(false);
                checkPosition();
            }
        }
    }


    void Back() {
        HideUI();
    }

    void OnEnable() {
        // The back key closes the store only while the panel is enabled, because OnDisable
        // unregisters it.
        BackKeyEvent.Register(Back);

        blockBg.SetActive(true);
        RefreshMoney();

        TweenScale.Begin(this.gameObject,0.25f,Vector3.one);

        startTime = Time.unscaledTime;
        isStart = true;

    }

    public void RefreshMoney() {
        playerCoins.text = GameDataManger.CurrentPlayerInfo.gold.ToString();
        playerJewels.text = GameDataManger.CurrentPlayerInfo.jewels.ToString();
    }

    void OnDisable() {
        BackKeyEvent.UnRegister(Back);
    }

    /// <summary>
    /// The lists are hidden at once while the panel shrinks. The final deactivation is left to
    /// Update through closeTime and isClose.
    /// </summary>
    void HideUI() {
        TweenScale.Begin(gameObject,0.25f,Vector3.zero);
        coinsList.gameObject.SetActive(false);
        jewelList.gameObject.SetActive(false);
        closeTime = Time.unscaledTime;
        isClose = true;

    }
    void ShowList() {
        coinsList.gameObject.SetActive(true);
        jewelList.gameObject.SetActive(true);
        // ResetPosition returns each list to its start before checkPosition picks the arrow states
        // for that position.
        coinsList.ResetPosition();
        jewelList.ResetPosition();
        checkPosition();
    }

    void checkPosition() {

        // Thresholds apply to the list's local y. Above 290 only the up arrow shows, and below 0
        // only the down arrow shows. Between 0 and 290 the arrows keep their last state. For
        // example, y = 300 gives CoinsBtnStatus(true,false).
        if(coinsList.transform.localPosition.y > 290) {
            CoinsBtnStatus(true,false);
        }
        else if(coinsList.transform.localPosition.y < 0) {
            CoinsBtnStatus(false,true);
        }

        if(jewelList.transform.localPosition.y > 290) {
            JewelBtnStatus(true,false);
        }
        else if(jewelList.transform.localPosition.y < 0) {
            JewelBtnStatus(false,true);
        }
    }

    public void BtnClick(GameObject obj) {
        // Dispatches by the clicked object's name. A scroll button is ignored while that list is
        // still moving, so a second tap cannot reset the offset mid-move.
        switch(obj.name) {
            case "Back":
                Back();
                break;
            case "CoinsDown":
                if(coinsMoveDirection == 0) {
                    coinsList.Press(true);
                    coinsMoveOffset = 0f;
                    coinsMoveDirection = 1;
                }
                break;
            case "CoinsUp":
                if(coinsMoveDirection == 0) {
                    coinsList.Press(true);
                    coinsMoveOffset = 0f;
                    coinsMoveDirection = -1;
                }
                break;
            case "JewelDown":
                if(jewelMoveDirection == 0) {
                    jewelList.Press(true);
                    jewelMoveOffset = 0f;
                    jewelMoveDirection = 1;
                }
                break;
            case "JewelUp":
                if(jewelMoveDirection == 0) {
                    jewelList.Press(true);
                    jewelMoveOffset = 0f;
                    jewelMoveDirection = -1;
                }
                break;
            case "GiftCode":
                // Gift code entry depends on the scene: the home page uses DialogUI and gameplay
                // uses the GUIController dialog. Other scenes do nothing.
                switch(Application.loadedLevelName) {
                    case "HomePage":
                        dialog.ShowDialog(DialogType.GiftCode,null,null,null,null);
                        break;
                    case "GamePlay":
                        guiControllerl.DialogShow(PlayGameDialogType.GiftCode,Localization.Get("DialogNoExchange"),0.25f);
                        break;
                }
                break;
            case "btnOK":
                // The dialog closed is the parent of the pressed button.
                CloseGamePlayDialog(obj.transform.parent.gameObject);
                break;
			
            case "pay1":
            case "pay2":
                Buy(obj);
                break;
        }
    }

    /// <summary>
    /// Spends jewelNum jewels for the given coins only when the balance covers it. For example,
    /// CoinsGet2 sets jewelNum to 500 with 20000 coins, so a balance of 600 jewels drops to 100 and
    /// gold rises by 20000. On success it saves, refreshes the labels, shows a coin tip and tracks
    /// the spend. Otherwise it shows the scene's not-enough dialog.
    /// </summary>
    void JewelExchangeCoin(int coins) {
        if(GameDataManger.CurrentPlayerInfo.jewels >= jewelNum) {
            GameDataManger.CurrentPlayerInfo.jewels -= jewelNum;
            GameDataManger.CurrentPlayerInfo.gold += coins;
            GameDataManger.SavePlayerInfo();

            RefreshMoney();

            tips.ShowTips(new RewardModel[] { new RewardModel(RewardType.Coins,coins),   });

            Dictionary<string,string> trackDict = new Dictionary<string,string>();
            trackDict.Add("Cost_on","ExchangeCoins");
					
            UmengInterface.TrackEvent(UmengEvent.jewels_cost,trackDict);
					
            if(playerInfo!=null){
                playerInfo.Refresh();
            }
            // When this challenge call returns true on the home page, the home panel re-checks its
            // missions.
            bool isFinishRich = ChallengeModel.FinishRichBoy(1);
            if(isFinishRich && Application.loadedLevelName == "HomePage") {
                homepagePlane.GetComponent<HomePageUI>().CheckMission();
            }
        }else {
            switch(Application.loadedLevelName){
                case "HomePage":
                    dialog.ShowDialog(DialogType.Tips,Localization.Get("DialogNoExchange"),null,null,null);
                    break;
                case "GamePlay":
                    guiControllerl.DialogShow(PlayGameDialogType.PayFailed,Localization.Get("DialogNoExchange"),0.25f);
                    break;
            }

        }

    }

    public void CloseGamePlayDialog(GameObject obj) {
        StartCoroutine(CloseWait(obj));
    }

    /// <summary>
    /// Shrinks the dialog over 0.25 s and waits the same time before hiding it and the gameplay
    /// gift background.
    /// </summary>
    IEnumerator CloseWait(GameObject obj) {
        TweenScale.Begin(obj,0.25f,Vector3.zero);
        yield return new WaitForSeconds(0.25f);
        obj.SetActive(false);
        GiftBgInPlayGame.SetActive(false);
        BackKeyEvent.UnRegister(null);
    }

    /// <summary>
    /// Passed to the product's Pay as the success callback. The jewel count comes from the
    /// product's ProductConfig entry and is credited through AddGoldJewels before the jewel tip is
    /// shown.
    /// </summary>
    void BuySuccessCallback(ProductName productName) 
    {
        int gotJewelNum = ProductConfig.Products[productName].JewelNum;
        AddGoldJewels(0,gotJewelNum);

        bool isFinishRich = ChallengeModel.FinishRichBoy(0);
        tips.ShowTips(new RewardModel[] { new RewardModel(RewardType.Jewel,gotJewelNum),    });
        if(isFinishRich && Application.loadedLevelName == "HomePage") {
            homepagePlane.GetComponent<HomePageUI>().CheckMission();
        }
    }

    /// <summary>
    /// Both amounts are added, saved and shown in the store labels and, if present, the player
    /// panel. In the gameplay scene BuyInPlayGame is called as well.
    /// </summary>
    public void AddGoldJewels(int gold,int jewels) {
        GameDataManger.CurrentPlayerInfo.gold += gold;
        GameDataManger.CurrentPlayerInfo.jewels += jewels;
        GameDataManger.SavePlayerInfo();
        RefreshMoney();

        if(playerInfo!=null){
            playerInfo.Refresh();
        }
        if(Application.loadedLevelName == "GamePlay") {
            BuyInPlayGame();
        }
    }

    public void Buy(GameObject obj) {
        // A name that matches a ProductName value starts a payment for that product and returns.
        // Any other name falls through to the fixed table below.
        if(System.Enum.IsDefined(typeof(ProductName) , obj.name)) 
        {
            ProductName productName = (ProductName)(int) System.Enum.Parse(typeof(ProductName) , obj.name);
            ProductConfig.Products[productName].Pay(BuySuccessCallback,null,null);

            return;
        }

        // Each coin exchange gives 40 coins per jewel, from 100 for 4000 up to 8000 for 320000.
        // The JewelGet cases open the pay dialog and record the pack size in jewelNum.
        switch(obj.name) {
            case "CoinsGet1":
                jewelNum = 100;
                JewelExchangeCoin(4000);
                break;
            case "CoinsGet2":
                jewelNum = 500;
                JewelExchangeCoin(20000);
                break;
            case "CoinsGet3":
                jewelNum = 1000;
                JewelExchangeCoin(40000);
                break;
            case "CoinsGet4":
                jewelNum = 2000;
                JewelExchangeCoin(80000);
                break;
            case "CoinsGet5":
                jewelNum = 4000;
                JewelExchangeCoin(160000);
                break;
            case "CoinsGet6":
                jewelNum = 8000;
                JewelExchangeCoin(320000);
                break;
            case "JewelGet1":
                ShowPayDialog();
                jewelNum = 200;
                break;
            case "JewelGet2":
                ShowPayDialog();
                jewelNum = 520;
                break;
            case "JewelGet3":
                ShowPayDialog();
                jewelNum = 1400;
                break;
            case "JewelGet4":
                ShowPayDialog();
                jewelNum = 2700;
                break;
            case "JewelGet5":
                ShowPayDialog();
                jewelNum = 6800;
                break;
            case "JewelGet6":
                ShowPayDialog();
                jewelNum = 14000;
                break;
        }


    }

    /// <summary>
    /// Only the HomePage and GamePlay scenes show a pay dialog.
    /// </summary>
    void ShowPayDialog() {
        switch(Application.loadedLevelName) {
            case "HomePage":
                dialog.ShowDialog(DialogType.Pay,null,null,null,null);
                break;
            case "GamePlay":
                guiControllerl.DialogShow(PlayGameDialogType.Pay,Localization.Get("DialogNoExchange"),0.25f);
                break;
        }
    }

    /// <summary>
    /// Activates an arrow only when it is inactive and deactivates it otherwise. JewelBtnStatus
    /// below does the same for the jewel arrows.
    /// </summary>
    void CoinsBtnStatus(bool isUp,bool isDown) {
        if(isUp == true) {
            if(coinsUp.activeSelf == false) {
                coinsUp.SetActive(true);
            }

        }else {
            coinsUp.SetActive(false);
        }

        if(isDown == true) {
            if(coinsDown.activeSelf == false) {
                coinsDown.SetActive(true);
            }


        }else {
            coinsDown.SetActive(false);
        }

    }

    void JewelBtnStatus(bool isUp,bool isDown) {
        if(isUp == true) {
            if(jewelUp.activeSelf == false) {
                jewelUp.SetActive(true);
            }


        }else {
            jewelUp.SetActive(false);
        }

        if(isDown == true) {
            if(jewelDown.activeSelf == false) {
                jewelDown.SetActive(true);
            }

        }else {
            jewelDown.SetActive(false);
        }
    }
}
