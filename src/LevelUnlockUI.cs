/*
 * Popup for a locked level that offers an unlock for 200 jewels and a jump to the next level.
 * isClose decides what happens when the panel is disabled: it is true after OnEnable and Close,
 * and false only after a successful purchase, in which case disabling opens LevelDetailUI for the
 * same level. Back is blocked while the newbie flag is set; otherwise the panel scales out and
 * disables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelUnlockUI : MonoBehaviour
{
    public GameObject levelDetail;
    public PlayerInfoUI playerInfo;
    public DialogUI dialog;
    public UILabel level;
    public GameObject black;
    public UIButton next;
    public int levelValue;
    public LevelModel model;
	public LevelUI levelUi;
	private bool isClose;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnEnable()
    {
        BackKeyEvent.Register(Back);
        isClose = true;
        black.SetActive(true);
        TweenScale.Begin(gameObject, 0.25f, Vector3.one);
        InitUI();
    }

    void OnDisable()
    {
        BackKeyEvent.UnRegister(Back);
        black.SetActive(false);
        // Closing after purchase opens the detail panel for this level; OnEnable and Close set
        // isClose to suppress that.
        if (!isClose)
        {
            ShowDetail();
        }
    }

    void ShowDetail()
    {
        levelDetail.GetComponent<LevelDetailUI>().model = GameData.Get<LevelModel>(GameKey.Level.ToString() + levelValue);
        levelDetail.GetComponent<LevelDetailUI>().levelValue = levelValue;
        levelDetail.SetActive(true);
    }

    void InitUI()
    {
        int page = levelValue / GameConfig.levelCountInScene + 1;

        if (levelValue % 10 == 0)
        {
            level.text = Localization.Get("PlayResultBossStage");
        }
        else
        {
            level.text = Localization.Get("PlayResultLevelText") + " " + page + "-" + (levelValue - GameConfig.levelCountInScene * (page - 1));
        }
        LevelModel nextModel = GameDataManger.GetCurrentLevel(levelValue + 1);
        // Depends on enum order: any status at or above NOSTAR counts as playable and enables the
        // Next button.
        if (nextModel.lvStar >= LevelStatus.NOSTAR)
        {
            next.isEnabled = true;
        }
        else
        {
            next.isEnabled = false;
        }
    }

    public void UnlockLevel()
    {
        if (GameDataManger.CurrentPlayerInfo.jewels >= 200)
        {
            // Jewels are deducted, the level is unlocked and the data saved before the UI
            // refreshes; isClose is cleared just before Back so that OnDisable shows the detail
            // panel.
            GameDataManger.CurrentPlayerInfo.jewels -= 200;
            GameDataManger.UnlockLevel(levelValue);
            GameDataManger.SavePlayerInfo();
			Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add ("Cost_on", "UnlockLevel");
			int page = levelValue/GameConfig.levelCountInScene+1;
            // The analytics label uses the same page-position form as the title, such as
            // "Level:2-5".
            dict.Add ("Cost_Level", "Level:" + page + "-" + (levelValue - GameConfig.levelCountInScene*(page-1)));
            UmengInterface.TrackEvent(UmengEvent.jewels_cost, dict);
			
            playerInfo.Refresh();
			levelUi.RefreshLevel();
			isClose = false;
            Back();
        }
		else
        {
        	dialog.ShowDialog(DialogType.NoJewels);
        }
    }

    public void NextLevel()
    {
        // Moves the map forward, then closes without showing the detail panel.
        transform.parent.GetComponent<SinglePlayerUI>().MoveNext();
        Close();
    }

    public void Close()
    {
        isClose = true;
        Back();
    }

    void Back()
    {
        if (GameData.GetBool(GameKey.NewbieStatus.ToString(), true))
        {
            return;
        }
        StartCoroutine(HideUI());
    }


    IEnumerator HideUI()
    {
        TweenScale.Begin(gameObject, 0.25f, Vector3.zero);
        yield return new WaitForSeconds(0.25f);
        gameObject.SetActive(false);
    }
}
