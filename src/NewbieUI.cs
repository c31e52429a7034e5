/*
 * Runs a tutorial dialogue driven by GameConfig.newbieIndex, which selects both the line from the
 * seven localization keys and the case in NextDialog. OnEnable reads the newbie flag from
 * GameData, defaulting to true. Start then schedules PlayNewbie after 2 s, or after 1 s with the
 * index bumped first when the tutorial was already under way. StartNewbie shows the player's box
 * for indexes 1 and 3 and the NPC's box otherwise. NextDialog either moves to the next line or
 * hands off to a step overlay, the level details or the finish, which saves the flag as false.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class NewbieUI:MonoBehaviour
{
    //对话框
    public GameObject talk;
    //主角对话
    public GameObject player;
    public GameObject playerArrow;
    public GameObject playerNext;
    //npc对话
    public GameObject npc;
    public GameObject npcArrow;
    public GameObject npcNext;

    //新手提示界面
    public GameObject[] step;
    public GameObject playerDesc;
    public GameObject playerName;
    public GameObject npcDesc;

    public SinglePlayerUI singlePlayer;
    public HomePageUI homePage;
    public RewardUI reward;

    //是否是新手

    bool isNewbie;

    //npc对话内容
    private string[] talkDescEn = new string[] {
        "NewbieStep1",
        "NewbieStep2",
        "NewbieStep3",
        "NewbieStep4",
        "NewbieStep5",
        "NewbieStep6",
        "NewbieStep7"
    };
	
	void Start ()
	{
        if (isNewbie)
        {
            if (GameConfig.newbieIndex > 0)
            {
                // When resuming mid-tutorial the index is advanced first; for example, a stored 4
                // starts at the line for 5.
                GameConfig.newbieIndex++;
                Invoke("PlayNewbie", 1);
            }
            else
            {
                Invoke("PlayNewbie", 2);
            }
            
        }
	}
	
	void Update ()
	{
	}

    void OnEnable()
    {
        isNewbie = GameData.GetBool(GameKey.NewbieStatus.ToString(), true);
        if (isNewbie)
        {
            BackKeyEvent.Register(Back);
        }
    }

    void OnDisable()
    {
        BackKeyEvent.UnRegister(Back);
    }

    /// <summary>
    /// The back key is registered only during the tutorial, and this handler does nothing.
    /// </summary>
    void Back()
    {
    }

    /// <summary>
    /// npc对话
    /// </summary>
    void PlayNewbie()
    {
       talk.SetActive(true);
       StartNewbie();
    }

    //根据音调编号决定开启主角还是npc对话框
    public void StartNewbie()
    {
        if (isNewbie)
        {
            if (!talk.activeInHierarchy)
            {
                talk.SetActive(true);
            }
            // Indexes 1 and 3 are the player's lines, which also fill the name label with the
            // player's name.
            if (GameConfig.newbieIndex == 1 || GameConfig.newbieIndex == 3)
            {
                npc.SetActive(false);
                player.SetActive(true);
                StartCoroutine(OpenNewbieDialog(playerDesc, playerArrow, playerNext, playerName));
            }
            else
            {
                player.SetActive(false);
                npc.SetActive(true);
                StartCoroutine(OpenNewbieDialog(npcDesc, npcArrow, npcNext));
            }
        }
    }

    IEnumerator OpenNewbieDialog(GameObject text, GameObject arrow, GameObject next, GameObject name = null)
    {
        arrow.SetActive(false);
        next.SetActive(false);
        if (name != null)
        {
            name.GetComponent<UILabel>().text = GameDataManger.CurrentPlayerInfo.name;
        }
        // The index must be below 7 here, because it selects from talkDescEn.
        text.GetComponent<UILabel>().text = Localization.Get(talkDescEn[GameConfig.newbieIndex]);
        text.GetComponent<TypewriterEffect>().ResetToBeginning();
        // The arrow and next buttons appear only after 0.25 s, as the typewriter restarts.
        yield return new WaitForSeconds(0.25f);
        arrow.SetActive(true);
        next.SetActive(true);
    }

    //点击下一句话或者下一个新手操作
    //在每个点击里，是会出现遮罩的，所以需要向前推一个步骤，这里的代号都为实际ID+1
    public void NextDialog()
    {
        // Indexes of 7 or more are ignored.
        if (GameConfig.newbieIndex < talkDescEn.Length)
        {
            switch (GameConfig.newbieIndex)
            {
                // At index 0 and 4 the index is not advanced here; a step overlay opens instead,
                // and NewbieGoOn can advance the index later. Indexes 1, 2 and 3 fall to default
                // and advance directly.
                case 0:
                    talk.SetActive(false);
                    step[0].SetActive(true);
                    break;
                case 4:
                    talk.SetActive(false);
                    step[1].SetActive(true);
                    break;
                case 5:
                    talk.SetActive(false);
                    new GameObject("Level1");
                    singlePlayer.ShowLvDetail();
                    break;
                case 6:
                    talk.SetActive(false);
                    // Index 6 ends the tutorial: the flag is written to disk as false, the back
                    // handler is removed at once, and the reward checks run.
                    isNewbie = false;
                    GameData.SetBool(GameKey.NewbieStatus.ToString(), isNewbie);
                    GameData.Save(false);
                    BackKeyEvent.UnRegister(Back);
                    homePage.CheckReward();
                    reward.Init();
                    break;
                default:
                    GameConfig.newbieIndex++;
                    StartNewbie();
                    break;
            }
        }
    }

    public void CloseObj(GameObject obj)
    {
        obj.SetActive(false);
    }

    public void NewbieGoOn()
    {
        if (isNewbie)
        {
            StartCoroutine(GoOn());
        }
    }

    IEnumerator GoOn()
    {
        // Waits 0.25 s, then advances the index and shows the next line.
        yield return new WaitForSeconds(0.25f);
        GameConfig.newbieIndex++;
        StartNewbie();
    }
}
