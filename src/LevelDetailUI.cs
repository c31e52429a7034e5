/*
 * Popup that shows one level's title, best time and star rating. The opener sets levelValue and
 * model before enabling it. Enabling registers the back key, shows the dark backdrop, scales the
 * panel in and fills the labels. Closing is blocked while the newbie status flag is set; otherwise
 * a scale-out coroutine disables the panel. "Go" calls the static PlayLevel, and if that fails a
 * heart-empty dialog is shown.
 */
using UnityEngine;
using System.Collections;

public class LevelDetailUI : MonoBehaviour
{
    public UISprite star1;
    public UISprite star2;
    public UISprite star3;
    public GameObject black;
    public UILabel level;
    public UILabel time;
    public int levelValue;
    public LevelModel model;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnEnable()
    {
        BackKeyEvent.Register(Back);
        black.SetActive(true);
        TweenScale.Begin(gameObject, 0.25f, Vector3.one);
        InitUI();
    }

    void OnDisable()
    {
        BackKeyEvent.UnRegister(Back);
        black.SetActive(false);
    }



    void InitUI()
    {
        // Splits the global level number into a page and a position; with levelCountInScene = 20,
        // level 25 gives page 2 and the title "2-5".
        int page = levelValue / GameConfig.levelCountInScene + 1;

        // Every multiple of 10 is titled as a boss stage instead of page-position.
        if (levelValue % 10 == 0)
        {
            level.text = Localization.Get("PlayResultBossStage");
        }
        else
        {
            level.text = Localization.Get("PlayResultLevelText") + " " + page + "-" + (levelValue - GameConfig.levelCountInScene * (page - 1));
        }
        // lvTime is in milliseconds and is shown as mm:ss:fff; for example, 83456 becomes
        // "01:23:456".
        time.text = (model.lvTime / 1000 / 60).ToString("00") + ":" + (model.lvTime / 1000 % 60).ToString("00") + ":" + (model.lvTime % 1000).ToString("000");

        // LOCK and NOSTAR both grey out every star; statuses with no case here leave the star
        // colours as they were.
        switch (model.lvStar)
        {
            case LevelStatus.LOCK:
                InitStatus(false, false, false);
                break;
            case LevelStatus.NOSTAR:
                InitStatus(false, false, false);
                break;
            case LevelStatus.ONESTAR:
                InitStatus(true, false, false);
                break;
            case LevelStatus.TWOSTAR:
                InitStatus(true, true, false);
                break;
            case LevelStatus.THREESTAR:
                InitStatus(true, true, true);
                break;
        }
    }

    public void BtnClick(GameObject obj)
    {
        switch (obj.name)
        {
            case "Back":
                // The stored flag defaults to true, so with no saved value Back is ignored.
                if (!GameData.GetBool(GameKey.NewbieStatus.ToString(), true))
                {
                    Back();
                }
                break;
            case "Go":
				if(!PlayLevel(levelValue)){
					 transform.parent.parent.GetComponent<DialogManger>().dialog.ShowDialog(DialogType.HeartEmpty);
				}
                break;
        }
    }

	void Back()
	{
		if (GameData.GetBool(GameKey.NewbieStatus.ToString(), true))
		{
			return;
		}
		StartCoroutine(HideUI());
    }
	
	public static bool PlayLevel(int lvNum)
	{
		// When power is short it returns false and changes nothing. Otherwise it deducts and saves
		// the power, records the level both in memory and in saved data, sets single-player
		// high-score mode and loads the gameplay scene.
		if(GameDataManger.CurrentPlayerInfo.Power >= GameConfig.powerCostForPerSingleGame){
			
			GameDataManger.CurrentPlayerInfo.Power -= GameConfig.powerCostForPerSingleGame;
            GameDataManger.SavePlayerInfo();
				
			GameConfig.currentLevel = lvNum;
			SceneManager.gameMode = SceneMode.HighScoreSingle;
			GameData.Set<int>(GameKey.LevelIndex.ToString(), GameConfig.currentLevel);
			GameData.Save(false);
			LoadingSceneManager.LoadGamePlay(0);
			
			return true;
		}else{
			return false;
		}
	}

    void InitStatus(bool isStar1, bool isStar2, bool isStar3)
    {
        if (isStar1)
        {
            star1.color = Color.white;
        }
        else
        {
            star1.color = Color.gray;
        }
        if (isStar2)
        {
            star2.color = Color.white;
        }
        else
        {
            star2.color = Color.gray;
        }
        if (isStar3)
        {
            star3.color = Color.white;
        }
        else
        {
            star3.color = Color.gray;
        }
    }

    IEnumerator HideUI()
    {
        TweenScale.Begin(gameObject, 0.25f, Vector3.zero);
        // The wait matches the 0.25 s tween, so the panel disables only after it has shrunk.
        yield return new WaitForSeconds(0.25f);
        gameObject.SetActive(false);
    }
}
