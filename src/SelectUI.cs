/*
 * Drives the garage screen where the rider, motorbike and pet are browsed, chosen, unlocked and
 * upgraded, one category at a time, with chooseStatus picking which. On enable it copies the saved
 * choices from GameConfig into local browse indices and builds the UI for the current category.
 * Every button funnels through BtnClick: the arrows move only the local index, while Select or a
 * purchase writes it back to GameConfig and GameDataManger. RefreshUnlock then redraws the arrows,
 * lock and current-choice markers. Hiding tweens everything out, restores the 3D models to the
 * saved choices and deactivates the object after 0.25 s, which makes OnDisable show the home page.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectUI : MonoBehaviour
{
    public GameObject leftBtn;
    public GameObject rightBtn;
    public GameObject motoInfo;
    public GameObject playerInfo;
    public GameObject petInfo;
    public GameObject lockIcon;
    public GameObject swooshIcon;

    public GameObject selectMotoBtn;
    public GameObject selectPlayerBtn;
    public GameObject selectPetBtn;
    public GameObject backBtn;

    public GameObject player3D;
    public GameObject moto3D;
    public GameObject pet3D;

    public GameObject homepagePlane;
    public GameObject unlockPage;
    public GameObject unlockCarema;

    public PlayerInfoUI playerInfoUi;

    public DialogUI dialog;

    /// <summary>
    /// Browse indices are 1-based, as the config lookups with index - 1 and the end checks in
    /// RefreshUnlock show. They are loaded from GameConfig in OnEnable or on a tab switch, and are
    /// written back only by Select or a successful unlock.
    /// </summary>
    private int motoIndex = 0;
    private int playerIndex = 0;
    private int petIndex = 0;
    

    //selectStatus 0:player 1:moto 2:pet
    private int chooseStatus = 0;

    void Start()
    {

    }

    /// <summary>
    /// isSelect stays true until HideUI or the Back button clears it. The back-key handler
    /// registered here is removed again in OnDisable, so each activation registers it exactly once.
    /// </summary>
    void OnEnable()
    {
        GameConfig.isSelect = true;
        BackKeyEvent.Register(HideUI);  

        motoIndex = GameConfig.motorbikeIndex;
        playerIndex = GameConfig.playerIndex;
		petIndex = GameConfig.petIndex;

        InitUI();
        // Runs after InitUI so that the arrows and icons match the index just loaded from
        // GameConfig.
        RefreshUnlock(chooseStatus); 
	}
	/// <summary>
	/// The home page is shown again every time this screen is deactivated, including by the delayed
	/// HideObject call that HideUI schedules.
	/// </summary>
	void OnDisable()
	{
		BackKeyEvent.UnRegister(HideUI);
        homepagePlane.GetComponent<HomePageUI>().Show(true);
	}

    /// <summary>
    /// All three 3D models are reactivated and reset to the committed GameConfig indices, not the
    /// browse indices, so any item that was only browsed is dropped. The object itself is switched
    /// off through Invoke after 0.25 s, once the scale-out tweens have had time to run.
    /// </summary>
    private void HideUI()
    {
        GameConfig.isSelect = false;
        lockIcon.SetActive(false);

        TweenScale.Begin(leftBtn, 0.25f, Vector3.zero);
        TweenScale.Begin(rightBtn, 0.25f, Vector3.zero);
        TweenScale.Begin(backBtn, 0.25f, Vector3.zero);
        TweenScale.Begin(swooshIcon, 0.25f, Vector3.zero);

        TweenScale.Begin(motoInfo, 0, Vector3.zero);
        TweenScale.Begin(playerInfo,0.25f, Vector3.zero);
        TweenScale.Begin(selectMotoBtn, 0.25f, Vector3.zero);
        TweenScale.Begin(selectPlayerBtn, 0.25f, Vector3.zero);
        TweenScale.Begin(selectPetBtn, 0.25f, Vector3.zero);

        player3D.SetActive(true);
        moto3D.SetActive(true); 
        pet3D.SetActive(true);

        pet3D.GetComponent<Pet3D>().ResetPet(GameConfig.petIndex);
        moto3D.GetComponent<Moto3D>().ResetMoto(GameConfig.motorbikeIndex);
        player3D.GetComponent<Player3D>().ResetPlayer(GameConfig.playerIndex);

        Invoke("HideObject", 0.25f);
    }

    /// <summary>
    /// Shows only the 3D model for the current category. The other info panels collapse instantly
    /// (duration 0) while the current one grows over 0.25 s. The model's buttons are refreshed
    /// through Invoke after that same 0.25 s. The arrows, tab buttons and choice marker are scaled
    /// in for every category.
    /// </summary>
    private void InitUI()
    {
        switch (chooseStatus)
        {
            case 0:
                player3D.SetActive(true);
                moto3D.SetActive(false);
                pet3D.SetActive(false);

                TweenScale.Begin(motoInfo, 0, Vector3.zero);
                TweenScale.Begin(petInfo, 0, Vector3.zero);
                TweenScale.Begin(playerInfo, 0.25f, Vector3.one);

                player3D.GetComponent<Player3D>().MovePlayer();

                Invoke("InitPlayerAttr", 0.25f);
                break;

            case 1:
                player3D.SetActive(false);
                moto3D.SetActive(true);
                pet3D.SetActive(false);

                TweenScale.Begin(motoInfo, 0.25f, Vector3.one);
                TweenScale.Begin(playerInfo, 0, Vector3.zero);
                TweenScale.Begin(petInfo, 0, Vector3.zero);

                moto3D.GetComponent<Moto3D>().MoveMoto();

                Invoke("InitMotoAttr", 0.25f);
                break;

            case 2:
                player3D.SetActive(false);
                moto3D.SetActive(false);
                pet3D.SetActive(true);

                TweenScale.Begin(petInfo, 0.25f, Vector3.one);
                TweenScale.Begin(motoInfo, 0, Vector3.zero);
                TweenScale.Begin(playerInfo, 0, Vector3.zero); 


                Invoke("InitPetAttr", 0.25f);
                break;
        }

        // The tab buttons are activated before they are tweened, so they can scale up even if they
        // were inactive.
        selectMotoBtn.SetActive(true);
        selectPlayerBtn.SetActive(true);
        selectPetBtn.SetActive(true);

        TweenScale.Begin(leftBtn, 0.25f, Vector3.one);
        TweenScale.Begin(rightBtn, 0.25f, Vector3.one);
        TweenScale.Begin(backBtn, 0.25f, Vector3.one);
        TweenScale.Begin(selectMotoBtn, 0.25f, Vector3.one);
        TweenScale.Begin(selectPetBtn, 0.25f, Vector3.one);
        TweenScale.Begin(selectPlayerBtn, 0.25f, Vector3.one);
        TweenScale.Begin(swooshIcon, 0.25f, Vector3.one);
    }

    private void InitMotoAttr()
    {
        moto3D.GetComponent<Moto3D>().RefreshBtn();
    }

    public void InitPlayerAttr()
    {
        player3D.GetComponent<Player3D>().RefreshBtn();
    }

    public void InitPetAttr()
    {
        pet3D.GetComponent<Pet3D>().RefreshBtn();
    }

    private void HideObject()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only stores the category, which OnEnable reads, so it picks the opening tab only if it is
    /// called before the object is activated. Calling it while the screen is open does not rebuild
    /// the UI.
    /// </summary>
    public void SetChoose(int choose)
    {
        chooseStatus = choose;
    }

    /// <summary>
    /// Dispatches on the clicked object's name, so button GameObjects must be named exactly as in
    /// these cases. Every branch that changes the index, the choice or the unlock state ends with
    /// RefreshUnlock, so the arrows and icons follow the change.
    /// </summary>
    public void BtnClick(GameObject obj)
    {
        switch (obj.name)
        {
            // The arrows only move the local browse index and swap the shown model. Nothing is
            // committed to GameConfig or to saved data here.
            case "Left":
                switch (chooseStatus)
                {
                    case 0:
                        playerIndex--;
                        player3D.GetComponent<Player3D>().ChangePlayer(playerIndex);
                        break;
                    case 1:
                        motoIndex--;
                        moto3D.GetComponent<Moto3D>().ChangeMoto(motoIndex);
                        break;
                    case 2:
                        petIndex--;
                        pet3D.GetComponent<Pet3D>().ChangePet(petIndex);
                        break;
                }
                RefreshUnlock(chooseStatus);
                break;
            case "Right":
                switch (chooseStatus)
                {
                    case 0:
                        playerIndex++;
                        player3D.GetComponent<Player3D>().ChangePlayer(playerIndex);
                        break;
                    case 1:
                        motoIndex++;
                        moto3D.GetComponent<Moto3D>().ChangeMoto(motoIndex);
                        break;
                    case 2:
                        petIndex++;
                        pet3D.GetComponent<Pet3D>().ChangePet(petIndex);
                        break;
                }
                RefreshUnlock(chooseStatus);
                break;
            // Commits the browse index for the current category to GameConfig and saves it through
            // GameDataManger. The moto branch calls no pose or RefreshBtn on the model, only
            // InitMotoAttr.
            case "Select":
                
                switch (chooseStatus)
                {
                    case 0:
                        GameConfig.playerIndex = playerIndex;
                        player3D.GetComponent<Player3D>().PlayPose();
                        GameDataManger.SetRiderIndex(GameConfig.playerIndex);
                        player3D.GetComponent<Player3D>().RefreshBtn();
                        InitPlayerAttr();
                        playerInfoUi.Refresh();
                        break;
                    case 1:
                        GameConfig.motorbikeIndex = motoIndex;
                        GameDataManger.SetMotoIndex(GameConfig.motorbikeIndex);
                        InitMotoAttr();
                        break;
                    case 2:
                        GameConfig.petIndex = petIndex;
                        pet3D.GetComponent<Pet3D>().PlayPose();
                        GameDataManger.SetPetIndex(GameConfig.petIndex);
                        pet3D.GetComponent<Pet3D>().RefreshBtn();
                        InitPetAttr();
                        break;
                        
                }
                RefreshUnlock(chooseStatus);
                break;
            // Switching to another category first discards the old browse index by reloading it
            // from GameConfig, so each tab opens on the committed item. Clicking the tab that is
            // already active does nothing.
            case  "SelectMoto":
                if (chooseStatus != 1)
                {
                    chooseStatus = 1;
                    motoIndex = GameConfig.motorbikeIndex;
                    InitUI();
                    moto3D.GetComponent<Moto3D>().Smoke();
                    RefreshUnlock(chooseStatus);
                    moto3D.GetComponent<Moto3D>().RefreshBtn();
                }

                break;
            case "SelectPlayer":
                if (chooseStatus != 0)
                {
                    chooseStatus = 0;
                    playerIndex = GameConfig.playerIndex;
                    InitUI();
                    player3D.GetComponent<Player3D>().Smoke();
                    RefreshUnlock(chooseStatus);
                    player3D.GetComponent<Player3D>().RefreshBtn();
                }
                break;
            case "SelectPet":
                if (chooseStatus != 2)
                {
                    chooseStatus = 2;
                    petIndex = GameConfig.petIndex;
                    InitUI();
                    pet3D.GetComponent<Pet3D>().Smoke();
                    RefreshUnlock(chooseStatus);
                    pet3D.GetComponent<Pet3D>().RefreshBtn();
                }
                break;
            // Clears isSelect before HideUI, which clears it again.
            case "Back":
                GameConfig.isSelect = false;
                HideUI();
                break;
            // MotoPropertys is 0-based while motoIndex is 1-based. The price comes from
            // upgradePriceInc[level - 1]: at level 1 it is element 0, and each upgrade raises the
            // level and so moves to the next price. An upgradeCostType of 0 charges gold and any
            // other value charges jewels. The new level is stored under the enum name plus index,
            // for example "MotorStatus3" for moto 3.
            case "UpCradeMoto":
                MotoProperty property = MotoConfig.MotoPropertys[motoIndex - 1];
                MotoModel status = GameDataManger.GetMotoStatus(motoIndex);
                if (property.upgradeCostType == 0)
                {
                    if (GameDataManger.CurrentPlayerInfo.gold>=property.upgradePriceInc[status.motoLevel - 1])
                    {
                        GameDataManger.CurrentPlayerInfo.gold -= property.upgradePriceInc[status.motoLevel - 1];
                        status.motoLevel++;
                        GameData.Set<MotoModel>(GameKey.MotorStatus.ToString() + motoIndex,status);
                        playerInfoUi.Refresh();
                        moto3D.GetComponent<Moto3D>().moto[motoIndex-1].GetComponent<MotoItemUI>().InitUI();
                        ChallengeModel.FinishFancier();
                        MissionController.UpgrageMoto();
                    }
                    else
                    {
                        // If the player has too little gold, nothing is deducted and the level
                        // stays the same; only this dialog is shown.
                        dialog.ShowDialog(DialogType.NoCoins, null, null, null, null);
                    }
                }
                else
                {
                    if (GameDataManger.CurrentPlayerInfo.jewels >= property.upgradePriceInc[status.motoLevel - 1])
                    {
                        GameDataManger.CurrentPlayerInfo.jewels -= property.upgradePriceInc[status.motoLevel - 1];
                        status.motoLevel++;
                        GameData.Set<MotoModel>(GameKey.MotorStatus.ToString() + motoIndex, status);
                        playerInfoUi.Refresh();
                        moto3D.GetComponent<Moto3D>().moto[motoIndex - 1].GetComponent<MotoItemUI>().InitUI();
                        ChallengeModel.FinishFancier();
                        MissionController.UpgrageMoto();
                        // Only the jewel path records a jewels_cost tracking event, naming where
                        // the jewels went and which moto was upgraded.
                        Dictionary<string, string> UMdic = new Dictionary<string, string>();
                        UMdic.Add("Cost_on", "UpGradeMoto");
                        UMdic.Add("MotoUpgrage", "Moto" + motoIndex);
                        UmengInterface.TrackEvent(UmengEvent.jewels_cost, UMdic);
                    }
                    else
                    {
                        dialog.ShowDialog(DialogType.NoJewels, null, null, null, null);
                    }
                }
                break;
            // Follows the same flow as the moto upgrade: a 1-based petIndex, a price from
            // upgradePriceInc[level - 1], and a record saved under "PetStatus" plus the index. It
            // also plays the pet's Smoke effect and refreshes that pet's item UI.
            case "UpCradePet":
                PetProperty petProperty = PetConfig.PetPropertys[petIndex - 1];
                PetModel petStatus = GameDataManger.GetPetStatus(petIndex);
                if (petProperty.upgradeCostType == 0)
                {
                    if (GameDataManger.CurrentPlayerInfo.gold >= petProperty.upgradePriceInc[petStatus.level - 1])
                    {
                        GameDataManger.CurrentPlayerInfo.gold -= petProperty.upgradePriceInc[petStatus.level - 1];
                        petStatus.level++;
                        GameData.Set<PetModel>(GameKey.PetStatus.ToString() + petIndex, petStatus);
                        playerInfoUi.Refresh();
                        pet3D.GetComponent<Pet3D>().Smoke();
                        pet3D.GetComponent<Pet3D>().pet[petIndex - 1].GetComponent<PetItemUI>().InitUI();
                        MissionController.PetUpgrade();
                    }
                    else
                    {
                        dialog.ShowDialog(DialogType.NoCoins, null, null, null, null);
                    }
                }
                else
                {
                    if (GameDataManger.CurrentPlayerInfo.jewels >= petProperty.upgradePriceInc[petStatus.level - 1])
                    {
                        GameDataManger.CurrentPlayerInfo.jewels -= petProperty.upgradePriceInc[petStatus.level - 1];
                        petStatus.level++;
                        GameData.Set<PetModel>(GameKey.PetStatus.ToString() + petIndex, petStatus);
                        playerInfoUi.Refresh();
                        pet3D.GetComponent<Pet3D>().Smoke();
                        pet3D.GetComponent<Pet3D>().pet[petIndex - 1].GetComponent<PetItemUI>().InitUI();
                        MissionController.PetUpgrade();

                        Dictionary<string, string> UMdic = new Dictionary<string, string>();
                        UMdic.Add("Cost_on", "UpGradePet");
                        UMdic.Add("PetUpgrage", "Pet" + petIndex);
                        UmengInterface.TrackEvent(UmengEvent.jewels_cost, UMdic);
                    }
                    else
                    {
                        dialog.ShowDialog(DialogType.NoJewels, null, null, null, null);
                    }
                }
                break;
            // Closes the unlock page. For the moto it moves the model back to its local origin,
            // undoing the 0.5 lift applied when a moto is unlocked.
            case "OK":
                switch (chooseStatus)
                {
                    case 0:
                        break;
                    case 1:
                        moto3D.transform.localPosition = Vector3.zero;
                        break;
                    case 2:
                        break;
                }
                ShowUnlockPage(false);
                break;
            // The price is read from the text of the clicked button's "UnlcokValue" label.
            // int.Parse throws if that text is not a plain integer. On success the gold is
            // deducted, the unlock page opens, and the item is unlocked and made the current
            // choice in a single step, with the source "Coins" passed along.
            case "CoinslUnLock":
                int needCoins =int.Parse(obj.transform.FindChild("UnlcokValue").GetComponent<UILabel>().text);
                switch (chooseStatus)
                {
                    case 0:
                        if (GameDataManger.CurrentPlayerInfo.gold >= needCoins)
                        {
                            GameDataManger.CurrentPlayerInfo.gold -= needCoins;
                            ShowUnlockPage(true);
                            GameConfig.playerIndex = playerIndex;
                            player3D.GetComponent<Player3D>().PlayPose();
							GameDataManger.UnlockRider(playerIndex,"Coins");
                            GameDataManger.SetRiderIndex(playerIndex);
                            player3D.GetComponent<Player3D>().RefreshBtn();
                            playerInfoUi.Refresh();
                            InitPlayerAttr();
                            AudioClips.Instance.playUnlock();
                        }
                        else
                        {
                            dialog.ShowDialog(DialogType.NoCoins,null,null,null,null);
                        }
                        break;
                    case 1:
                        if (GameDataManger.CurrentPlayerInfo.gold >= needCoins)
                        {
                            GameDataManger.CurrentPlayerInfo.gold -= needCoins;
                            ShowUnlockPage(true);
                            GameConfig.motorbikeIndex = motoIndex;
                            // Lifts the moto model by 0.5 on y while the unlock page is up. The
                            // "OK" case moves it back to zero.
                            moto3D.transform.localPosition = new Vector3(0,0.5f,0);
                            GameDataManger.UnlockMoto(motoIndex, new MotoModel(1, 0L, 1),"Coins");
                            GameDataManger.SetMotoIndex(motoIndex);
                            playerInfoUi.Refresh();
                            InitMotoAttr();
                            AudioClips.Instance.playUnlock();
                        }
                        else
                        {
                            dialog.ShowDialog(DialogType.NoCoins,null,null,null,null);
                        }
                        break;
                    case 2:
                        if (GameDataManger.CurrentPlayerInfo.gold >= needCoins)
                        {
                            GameDataManger.CurrentPlayerInfo.gold -= needCoins;
                            ShowUnlockPage(true);
                            GameConfig.petIndex = petIndex;
                            pet3D.GetComponent<Pet3D>().PlayPose();
                            GameDataManger.UnlockPet(petIndex, new PetModel(1, 1),"Coins");
                            GameDataManger.SetPetIndex(petIndex);
                            playerInfoUi.Refresh();
                            InitPetAttr();
                            ChallengeModel.FinishPetOwner(0);
                            AudioClips.Instance.playUnlock();
                        }
                        else
                        {
                            dialog.ShowDialog(DialogType.NoCoins, null, null, null, null);
                        }
                        break;
                }
                RefreshUnlock(chooseStatus);
                break;
            // Mirrors the coin unlock but spends jewels and passes "Jewel" as the source.
            case "JewelUnLock":
               int needJewels = int.Parse(obj.transform.FindChild("UnlcokValue").GetComponent<UILabel>().text);
                switch (chooseStatus)
                {
                    case 0:
                        if (GameDataManger.CurrentPlayerInfo.jewels >= needJewels)
                        {
                            GameDataManger.CurrentPlayerInfo.jewels -= needJewels;
                            ShowUnlockPage(true);
                            GameConfig.playerIndex = playerIndex;
                            player3D.GetComponent<Player3D>().PlayPose();
							GameDataManger.UnlockRider(playerIndex,"Jewel");
                            GameDataManger.SetRiderIndex(playerIndex);
                            player3D.GetComponent<Player3D>().RefreshBtn();
                            playerInfoUi.Refresh();
                            InitPlayerAttr();
                            AudioClips.Instance.playUnlock();
                           
                        }
                        else
                        {
                            dialog.ShowDialog(DialogType.NoJewels,null,null,null,null);
                        }
                        break;
                    case 1:
                        if (GameDataManger.CurrentPlayerInfo.jewels >= needJewels)
                        {
                            GameDataManger.CurrentPlayerInfo.jewels -= needJewels;
                            ShowUnlockPage(true);
                            moto3D.transform.localPosition = new Vector3(0, 0.5f, 0);
                            MotoProperty prop = MotoConfig.MotoPropertys[motoIndex - 1]; 
                            GameConfig.motorbikeIndex = motoIndex;
                            // When CanTryOut is 2, the moto model is built with status 2 and a
                            // tick count set GameConfig.tryOutTime hours from now. Otherwise it
                            // gets status 1 and 0. RefreshUnlock treats both status 1 and 2 as
                            // unlocked.
                            if (prop.CanTryOut == 2)
                            {
                                GameDataManger.UnlockMoto(motoIndex, new MotoModel(2, System.DateTime.Now.AddHours(GameConfig.tryOutTime).Ticks, 1),"Jewel");
                            }
                            else
                            {
                                GameDataManger.UnlockMoto(motoIndex,new MotoModel(1,0L,1),"Jewel");
                            }
                            GameDataManger.SetMotoIndex(motoIndex);
                            playerInfoUi.Refresh();
                            InitMotoAttr();
                            AudioClips.Instance.playUnlock();
                            
                        }
                        else
                        {
                            dialog.ShowDialog(DialogType.NoJewels,null,null,null,null);
                        }
                        break;
                    case 2:
                        if (GameDataManger.CurrentPlayerInfo.jewels >= needJewels)
                        {
                            GameDataManger.CurrentPlayerInfo.jewels -= needJewels;
                            ShowUnlockPage(true);
                            pet3D.GetComponent<Pet3D>().PlayPose();
                            GameConfig.petIndex = petIndex;
                            GameDataManger.UnlockPet(petIndex, new PetModel(1, 1),"Jewel");
                            GameDataManger.SetPetIndex(petIndex);
                            playerInfoUi.Refresh();
                            InitPetAttr();
                            ChallengeModel.FinishPetOwner(0);
                            AudioClips.Instance.playUnlock();
                           
                        }
                        else
                        {
                            dialog.ShowDialog(DialogType.NoJewels,null,null,null,null);
                        }
                        break;
                }
                RefreshUnlock(chooseStatus);
                break;
        }
    }

    /// <summary>
    /// Shows or hides the unlock page together with its camera. The "Item" child is hidden in both
    /// cases. The Title sprite name is looked up through Localization, so each language can use its
    /// own title image.
    /// </summary>
    void ShowUnlockPage(bool isShow)
    {
        unlockPage.SetActive(isShow);
        unlockCarema.SetActive(isShow);
        unlockPage.transform.FindChild("Item").gameObject.SetActive(false);
        switch (chooseStatus)
        {
            case 0:
                unlockPage.transform.FindChild("Title").GetComponent<UISprite>().spriteName = Localization.Get("UnlockPlayer");
                break;
            case 1:
                unlockPage.transform.FindChild("Title").GetComponent<UISprite>().spriteName = Localization.Get("UnlockMoto");
                break;
            case 2:
                unlockPage.transform.FindChild("Title").GetComponent<UISprite>().spriteName = Localization.Get("UnlockPet");
                break;
        }
    }

    /// <summary>
    /// Collapses the left arrow at the first index (1) and the right arrow at the last index: 9 for
    /// players, 10 for motos and 7 for pets. Any other index shows both arrows. The lock icon shows
    /// for any status that does not count as unlocked. The swoosh marker appears only when the
    /// browsed item is unlocked and is also the committed GameConfig choice.
    /// </summary>
    private void RefreshUnlock(int choose)
    {
        switch (choose)
        {
            case 0:
                switch(playerIndex)
                {
                    case 1:
                        TweenScale.Begin(leftBtn, 0, Vector3.zero);
                        break;
                    case 9:
                        TweenScale.Begin(rightBtn, 0, Vector3.zero);
                        break;
                    default:
                        TweenScale.Begin(leftBtn, 0, Vector3.one);
                        TweenScale.Begin(rightBtn, 0, Vector3.one);
                        break;
                }
                DisplayAnim(true, false, false);
                int playerStatus = GetPlayerStatus(playerIndex);
                if (playerStatus == 1)
                {
                    lockIcon.SetActive(false);
                    if (GameConfig.playerIndex == playerIndex)
                    {
                        swooshIcon.SetActive(true);
                    }
                    else
                    {
                        swooshIcon.SetActive(false);
                    }
                }
                else
                {
                    lockIcon.SetActive(true);
                    swooshIcon.SetActive(false);
                }
                break;
            case 1:
                switch (motoIndex)
                {
                    case 1:
                        TweenScale.Begin(leftBtn, 0, Vector3.zero);
                        break;
                    case 10:
                        TweenScale.Begin(rightBtn, 0, Vector3.zero);
                        break;
                    default:
                        TweenScale.Begin(leftBtn, 0, Vector3.one);
                        TweenScale.Begin(rightBtn, 0, Vector3.one);
                        break;
                }
                DisplayAnim(false, true, false);
                int motoStatus = GetMotoStatus(motoIndex);
                // Motos use status 0 for locked and either 1 or 2 for unlocked. Any other value
                // leaves both icons as they were.
                switch (motoStatus)
                {
                    case 0:
                        lockIcon.SetActive(true);
                        swooshIcon.SetActive(false);
                        break;
                    case 1:
                        lockIcon.SetActive(false);
                        if (GameConfig.motorbikeIndex == motoIndex)
                        {
                            swooshIcon.SetActive(true);
                        }
                        else
                        {
                            swooshIcon.SetActive(false);
                        }
                        break;
                    case 2:
                        lockIcon.SetActive(false);
                        if (GameConfig.motorbikeIndex == motoIndex)
                        {
                            swooshIcon.SetActive(true);
                        }
                        else
                        {
                            swooshIcon.SetActive(false);
                        }
                        break;
                }
                break;
            case 2:
                switch (petIndex)
                {
                    case 1:
                        TweenScale.Begin(leftBtn, 0, Vector3.zero);
                        break;
                    case 7:
                        TweenScale.Begin(rightBtn, 0, Vector3.zero);
                        break;
                    default:
                        TweenScale.Begin(leftBtn, 0, Vector3.one);
                        TweenScale.Begin(rightBtn, 0, Vector3.one);
                        break;
                }
                DisplayAnim(false, false, true);
                int petStatus = GetPetStatus(petIndex);
                if (petStatus == 1)
                {
                    lockIcon.SetActive(false);
                    if (GameConfig.petIndex == petIndex)
                    {
                        swooshIcon.SetActive(true);
                    }
                    else
                    {
                        swooshIcon.SetActive(false);
                    }
                }
                else
                {
                    lockIcon.SetActive(true);
                    swooshIcon.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Turns on the "Block" child only under the active category's tab button, marking which tab is
    /// open.
    /// </summary>
    void DisplayAnim(bool isChar,bool isMoto,bool isPet)
    {
        selectPlayerBtn.transform.FindChild("Block").gameObject.SetActive(isChar);
        selectMotoBtn.transform.FindChild("Block").gameObject.SetActive(isMoto);
        selectPetBtn.transform.FindChild("Block").gameObject.SetActive(isPet);
        
    }

    /// <summary>
    /// Each of these status getters reads a single field from the GameDataManger record for the
    /// given 1-based index.
    /// </summary>
    int GetPlayerStatus(int index)
    {
        return GameDataManger.GetRiderStatus(index).status;
    }

    int GetMotoStatus(int index)
    {
        return GameDataManger.GetMotoStatus(index).motoStatus;
    }

    int GetPetStatus(int index)
    {
        return GameDataManger.GetPetStatus(index).status;
    }
}
