/*
 * Shows the player's profile summary and a list of joinable multiplayer games, filtered by a site
 * popup and a difficulty popup. Each time the panel is enabled it fills the header and calls
 * refresh. refresh clears the old rows, shows a wait dialog, registers the player first if needed,
 * and then requests the game list. The list callback hides the dialog and builds one row per
 * usable game, or offers a confirm dialog that retries refresh. The loadData flag, set by the
 * "Open" button, lets the next popup change trigger one refresh, and it is reset on disable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class JoinGameUI : MonoBehaviour
{
    const int bet = -1;     //随机

    /// <summary>
    /// Passed to GetGameList as its count argument on every request.
    /// </summary>
    const int count = 10;

    public UIPopupList difficulty;

    public UIPopupList site;

    public DialogUI dialog;
	
	public UISprite playerIcon;
	
	public GameObject roomList;
	
	public GameObject room;
	
	public UILabel name;
	
	public UILabel coins;
	
	public UILabel level;
	
	public UISlider exp;
	
	/// <summary>
	/// Holds the rows built by gameListResponse; ClearList destroys them before each refresh so old
	/// rows do not pile up.
	/// </summary>
	private List<GameObject> roomTempList = new List<GameObject>();

    void Back()
    {
        gameObject.SetActive(false);
    }

    void Start()
    {
		
		// Overwrites existing popup entries by index, so the site list needs at least 3 items and
		// the difficulty list at least 4; entry 0 is the "random" choice, which requestGameList
		// turns into -1.
		site.items[0] = Localization.Get("JoinPlayerRandom");
		site.items[1] = Localization.Get("MultiPlayerWorld1");
		site.items[2] = Localization.Get("MultiPlayerWorld2");
		
		difficulty.items[0] = Localization.Get("JoinPlayerRandom");
		difficulty.items[1] = Localization.Get("JoinPlayerEasy");
		difficulty.items[2] = Localization.Get("JoinPlayerNormal");
		difficulty.items[3] = Localization.Get("JoinPlayerHard");
		
    }

    void OnEnable()
    {
        BackKeyEvent.Register(Back);
		
		name.text = GameDataManger.CurrentPlayerInfo.name;
		coins.text = GameDataManger.CurrentPlayerInfo.gold.ToString();
		level.text = "lv." + GameDataManger.CurrentPlayerInfo.level;
		// The float cast avoids integer division; for example, 50 exp against 200 needed gives a
		// slider value of 0.25.
		exp.value = (float)GameDataManger.CurrentPlayerInfo.exp / GameDataManger.GetPlayerLevelupExp();
		playerIcon.spriteName = "tx_" + GameConfig.playerIndex;
		
        refresh();
    }
	
	bool loadData = false;
	
	void OnDisable()
    {
        BackKeyEvent.UnRegister(Back);
		
		loadData = false;
		
		// Closing this panel also hides MultiPlayersUI's gate UI.
		transform.parent.GetComponent<MultiPlayersUI>().HideGateUI();
    }

    
    void ShowDialog()
    {
        dialog.ShowDialog(DialogType.Wait, Localization.Get("DialogWaitGet"));
    }


    void HideDialog()
    {
        dialog.CloseDialog(DialogType.Wait);
    }

    public void BtnClick(GameObject obj)
    {
		switch(obj.name){
		case "Back":
			Back();
			break;
		case "Refresh":
            refresh();
            break;
		case "Open":
            // Only arms loadData; the list reloads on the next popup change, not here.
            loadData = true;
            break;
        case "Create":
            // Hides this panel first, then forwards the same button to MultiPlayersUI to handle
            // creation.
            Back();
            transform.parent.GetComponent<MultiPlayersUI>().ButtonClick(obj);
            break;
		}
    }

    public void OnPopChange(GameObject obj)
    {
		// Both popups trigger the same refresh; the flag is cleared after any one change, so only
		// the first change after "Open" reloads.
		if(loadData){
			switch(obj.name){
			case "SitePop":
				refresh();
				break;
			case "DifficultyPop":
				refresh();
				break;
			}
			loadData = false;
		}
    }

    /// <summary>
    /// Matches by display text; returns 0 when nothing matches, which has the same effect as
    /// choosing "random".
    /// </summary>
    int getSelectedIndex(UIPopupList popupList)
    {
        for (int i = 0; i < popupList.items.Count; i++)
        {
            if (popupList.items[i] == popupList.value)
            {
                return i;
            }
        }

        return 0;
    }

    void refresh()
    {
        ClearList();
        ShowDialog();
        // Registers only once; on a registration error the wait dialog closes and the list stays
        // empty.
        if (!MultiPlayersGame.HasRegisted())
        {
            MultiPlayersGame.RegPlayer((int err_code) =>
            {
                if (err_code == 0)
                {
                    requestGameList();
                }
                else
                {
                    HideDialog();
                }
            });
        }
        else
        {
            requestGameList();
        }
    }

    private void requestGameList()
    {
        // Shifts indexes down by one: index 0 ("random") becomes -1, index 1 becomes 0, and so on.
        int difficultValue = getSelectedIndex(difficulty) - 1;

        int siteValue = getSelectedIndex(site) - 1;

        MultiPlayersGame.GetGameList(difficultValue, siteValue, bet, -1, count, (err_code, gameList) =>
        {
            HideDialog();
            if (err_code == 0)
            {
                gameListResponse(gameList);
            }
            else
            {
                // The confirm action calls refresh again, so the user can retry as often as the
                // request fails.
                dialog.ShowDialog(DialogType.Confim, Localization.Get("DialogWaitListFailed"), null, () => refresh());
            }
        });
    }

    void gameListResponse(List<GameList> gameList)
    {
        for (int i = 0; i < gameList.Count; i++)
        {
            int id = gameList[i].level_id;
            // Entries with a level id of 0 or below are skipped and get no row.
            if (id <= 0)
            {
                continue;
            }
            bool isVersionHigher = false;

            try
            {
                int lvVersion = 0;
                // levelVersion is indexed by id - 1; an id past the end of the array leaves the
                // local version at 0.
                if (id <= MultiGameConfig.Instance.levelVersion.Length) {
                    lvVersion = MultiGameConfig.Instance.levelVersion[id - 1];
                }
                // The game's version is the first comma field of level_info; with a local version
                // of 2, "3,..." marks the row as higher and "1,..." skips it. A parse error is
                // swallowed, and the row is still shown without the version flag.
                int versionInfo = int.Parse(gameList[i].level_info.Split(',')[0]);
                if (versionInfo < lvVersion)
                {
                    continue;
                }

                if (versionInfo > lvVersion)
                {
                    isVersionHigher = true;
                }
            }
            catch (Exception)
            {

            }

            // Ids beyond the local motorbike, rider, pet or level tables also set the flag, just
            // as a newer level version does.
            if (gameList[i].creater_info.moto_id > MotoConfig.MotoPropertys.Count ||
                gameList[i].creater_info.rider_id > RiderConfig.RiderPropertys.Count ||
                gameList[i].creater_info.pet_id > PetConfig.PetPropertys.Count ||
                gameList[i].level_id > GameConfig.maxLevel)
            {
                isVersionHigher = true;
            }

            GameObject go = Instantiate(room) as GameObject;
            // After reparenting, scale and position are reset so the row takes its layout from the
            // grid.
            go.transform.parent = roomList.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.GetComponent<RoomUI>().InitData(gameList[i], isVersionHigher);
            roomTempList.Add(go);
        }

        // Runs once, after all rows are added, so the grid arranges them together.
        roomList.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Destroys the rows and empties the list.
    /// </summary>
    void ClearList()
    {
        for (int i = 0; i < roomTempList.Count; i++)
        {
            Destroy(roomTempList[i]);
        }
        roomTempList.Clear();
    }
}
