/*
 * Handles the multiplayer game-creation panel: the player picks a difficulty with three toggles, a
 * bet with a stepped slider, and then a world button. CreateGame checks that the player can afford
 * the bet, shows a wait dialog and registers the player with MultiPlayersGame if needed.
 * requestCreateGame then picks a random level for that world and difficulty and asks
 * MultiPlayersGame to create the game. The bet is deducted and the gameplay scene loaded only
 * after creation succeeds.
 */
using System;
using UnityEngine;

public class CreateGameUI : MonoBehaviour
{
    [Serializable]
    public class SiteLevel
    {
        public int[] easyLevels;
        public int[] normalLevels;
        public int[] hardLevels;
    }

    public enum Difficulty
    {
        Easy,
        Normal,
        Hard
    }

    [Serializable]
    public class DifficultyConfig
    {
        public Difficulty difficulty;
        public int minValue;
        public int maxValue;
        public int stepNumber;
        public int initStep;
    }

    /// <summary>
    /// Indexed by (int)Difficulty, so the entries must be ordered Easy, Normal, Hard. The
    /// difficulty field inside each entry is not consulted.
    /// </summary>
    public DifficultyConfig[] difficultyConfig = new DifficultyConfig[3];

    public UISlider moneySlider;
    public UISprite playerIcon;
    public DialogUI dialog;
    public UILabel minBetLabel;
    public UILabel maxBetLabel;
    public UILabel betLabel;
    public UILabel name;
    public UILabel coins;
    public UILabel level;
    public UISlider exp;

    /// <summary>
    /// Starts as Easy, the enum's zero value, until a toggle selects another difficulty.
    /// </summary>
    private Difficulty difficulty;

    private void Awake()
    {
        // The toggle objects' names must be exactly Easy, Normal and Hard, because BtnClick
        // switches on obj.name.
        UIEventListener.Get(transform.FindChild("Difficulty/Easy").gameObject).onClick = BtnClick;
        UIEventListener.Get(transform.FindChild("Difficulty/Normal").gameObject).onClick = BtnClick;
        UIEventListener.Get(transform.FindChild("Difficulty/Hard").gameObject).onClick = BtnClick;

        EventDelegate.Set(moneySlider.onChange, OnMoneyChange);
    }

    private void OnEnable()
    {
        BackKeyEvent.Register(Back);
        name.text = GameDataManger.CurrentPlayerInfo.name;
        coins.text = GameDataManger.CurrentPlayerInfo.gold.ToString();
        level.text = "lv." + GameDataManger.CurrentPlayerInfo.level;
        // The float cast avoids integer division, which would leave the bar empty until the
        // level-up threshold is reached.
        exp.value = (float)GameDataManger.CurrentPlayerInfo.exp / GameDataManger.GetPlayerLevelupExp();

        playerIcon.spriteName = "tx_" + GameConfig.playerIndex;
    }

    private void OnDisable()
    {
        BackKeyEvent.UnRegister(Back);
        // Requires the parent object to carry a MultiPlayersUI component.
        transform.parent.GetComponent<MultiPlayersUI>().HideGateUI();
    }

    void Back()
    {
        gameObject.SetActive(false);
    }

    void ShowDialog()
    {
        dialog.ShowDialog(DialogType.Wait, Localization.Get("DialogWaitCreate"));
    }

    void HideDialog()
    {
        dialog.CloseDialog(DialogType.Wait);
    }

    public void BtnClick(GameObject obj)
    {
        switch (obj.name)
        {
            case "Back":
                Back();
                break;
            case "Easy":
                // Acts only when the clicked toggle is now on, so deselecting a toggle leaves the
                // current difficulty alone.
                if (obj.GetComponent<UIToggle>().value)
                {
                    ChangeDiff(Difficulty.Easy);
                }
                break;
            case "Normal":
                if (obj.GetComponent<UIToggle>().value)
                {
                    ChangeDiff(Difficulty.Normal);
                }
                break;
            case "Hard":
                if (obj.GetComponent<UIToggle>().value)
                {
                    ChangeDiff(Difficulty.Hard);
                }
                break;
            case "World1":
                CreateGame(0);
                break;
            case "World2":
                CreateGame(1);
                break;
            case "Join":
                Back();
                // Closes this panel, then forwards the same Join object to the parent
                // MultiPlayersUI.
                transform.parent.GetComponent<MultiPlayersUI>().ButtonClick(obj);
                break;
        }
    }

    void ShowStore()
    {
        transform.parent.parent.GetComponent<HomePageUI>().ButtonClick("Store");
    }

    private void ChangeDiff(Difficulty diff)
    {
        difficulty = diff;
        // Slider positions count both ends, hence stepNumber + 1. With stepNumber 10 and initStep
        // 3, the value is 0.3 and the slider has 11 positions.
        moneySlider.value = (float)difficultyConfig[(int)difficulty].initStep / difficultyConfig[(int)difficulty].stepNumber;
        moneySlider.numberOfSteps = difficultyConfig[(int)difficulty].stepNumber + 1;

        minBetLabel.text = difficultyConfig[(int)difficulty].minValue.ToString();
        maxBetLabel.text = difficultyConfig[(int)difficulty].maxValue.ToString();

        OnMoneyChange();
    }

    private void OnMoneyChange()
    {
        // Writes the slider position back as a step count, so 0.3 times 10 steps gives 3.
        difficultyConfig[(int)difficulty].initStep = (int)(difficultyConfig[(int)difficulty].stepNumber * moneySlider.value);
        // The bet is interpolated between min and max, truncated, then rounded to the nearest 10
        // with halves going up. With min 100, max 1000 and value 0.35, this gives 100 + 315 = 415,
        // which becomes 420.
        int tempBet = difficultyConfig[(int)difficulty].minValue + (int)((difficultyConfig[(int)difficulty].maxValue - difficultyConfig[(int)difficulty].minValue) * moneySlider.value);
        tempBet = (tempBet + 5) / 10 * 10;
        betLabel.text = tempBet.ToString();
    }

    private int getSelectedIndex(UIPopupList popupList)
    {
        // Returns the index of the first item equal to the popup's value, or 0 when none matches.
        for (int i = 0; i < popupList.items.Count; ++i)
        {
            if (popupList.items[i] == popupList.value)
            {
                return i;
            }
        }
        return 0;
    }

    ////////////////////// Create Game //////////////////////
    void CreateGame(int sceneId)
    {
        // The bet is read back from the label that OnMoneyChange writes, so that label must always
        // hold an integer.
        int tempBet = int.Parse(betLabel.text);
        if (GameDataManger.CurrentPlayerInfo.gold < tempBet)
        {
            dialog.ShowDialog(DialogType.Confim, Localization.Get("DialogGoldNotEnough"), null, ShowStore, null);
            return;
        }

        ShowDialog();
        if (MultiPlayersGame.HasRegisted() == false)
        {
            // An err_code of 0 means registration succeeded and creation continues. Any other code
            // only closes the wait dialog.
            MultiPlayersGame.RegPlayer((err_code) =>
            {
                if (err_code == 0)
                {
                    requestCreateGame(sceneId);
                }
                else
                {
                    HideDialog();
                }
            });
        }
        else
        {
            requestCreateGame(sceneId);
        }
    }

    private void requestCreateGame(int sceneId)
    {
        int level_id = 0;
        if (difficulty == Difficulty.Easy)
        {
            // Picks a random level id from the chosen world's list for the current difficulty. The
            // integer Random.Range excludes its maximum, so every index in the list can be picked.
            level_id = MultiGameConfig.SiteLevels[sceneId].easyLevels[UnityEngine.Random.Range(0, MultiGameConfig.SiteLevels[sceneId].easyLevels.Length)];
        }
        else if (difficulty == Difficulty.Normal)
        {
            level_id = MultiGameConfig.SiteLevels[sceneId].normalLevels[UnityEngine.Random.Range(0, MultiGameConfig.SiteLevels[sceneId].normalLevels.Length)];
        }
        else
        {
            level_id = MultiGameConfig.SiteLevels[sceneId].hardLevels[UnityEngine.Random.Range(0, MultiGameConfig.SiteLevels[sceneId].hardLevels.Length)];
        }

        int diff = (int)difficulty;
        int bet = int.Parse(betLabel.text);

        int level_version = 0;
        // Level ids are 1-based into levelVersion, so id 3 reads levelVersion[2]. Ids past the end
        // of the array send version 0.
        if (level_id <= MultiGameConfig.Instance.levelVersion.Length)
        {
            level_version = MultiGameConfig.Instance.levelVersion[level_id - 1];
        }
        MultiPlayersGame.CreateGame(diff, sceneId, level_id, level_version.ToString(), bet, (err_code, game_id) =>
        {
            HideDialog();
            if (err_code != 0)
            {
                dialog.ShowDialog(DialogType.Tips, Localization.Get("DialogCreateFailed"));
            }
            else
            {
                // Gold is deducted only after creation succeeds. A failure shows a tip and charges
                // nothing.
                GameDataManger.CurrentPlayerInfo.gold -= bet;
                GameDataManger.SavePlayerInfo();

                MissionController.CreateMultiGame();

                // Sets the global game id, mode and level before loading the gameplay scene, which
                // reads them.
                GameConfig.currMultiGameId = game_id;
                SceneManager.gameMode = SceneMode.CreatGame;
                GameConfig.currentLevel = level_id;
                LoadingSceneManager.LoadGamePlay(0);
            }
        });
    }
}
