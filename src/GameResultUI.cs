/*
 * Fills one row of the multiplayer match history from a MultiPlayerModel and handles that row's
 * replay and delete buttons. InitData must run before any button is pressed. It stores the model
 * and looks up the shared dialog. It also picks the opponent shown, the result text and which
 * buttons are live, and it may schedule coin flights. FlyCoin pays a pending reward, then sets
 * finishStatus to 2 and saves through MultiPlayersGame. MultiPlayersGame also owns the model
 * dictionary that DeleteOK edits. Replay either loads the recorded match at once or first
 * downloads the challenger's file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameResultUI : MonoBehaviour 
{
    public UISprite icon;
    public UILabel resultLabel;
    public UILabel date;
    public UILabel name;

    public UILabel site;
    public UILabel diffculity;
    public UILabel coins;

    public UIButton replay;
    public UIButton delete;

    private MultiPlayerModel multiPlayerModel;
    private DialogUI dialog;
    /// <summary>
    /// Localized result texts split on commas. InitData reads indexes 0 to 5, so the
    /// MultiPlayerResult entry needs at least six comma-separated parts.
    /// </summary>
    private string[] multiplayerResult;

    private void Awake()
    {
        multiplayerResult = Localization.Get("MultiPlayerResult").Split(',');
    }

    private void FlyCoin()
    {
        // Clones the coin counter's parent so the flying copy looks like the row's coin badge. It
        // then moves the copy under the Coins node found three levels above this row's parent, at
        // unit scale and at the badge's world position.
        GameObject newCoin = Instantiate(coins.parent.gameObject) as GameObject;
        Transform coinsRoot = transform.parent.parent.parent.FindChild("Coins");
        newCoin.transform.parent = coinsRoot;
        newCoin.transform.localScale = Vector3.one;
        newCoin.transform.position = coins.transform.parent.position;
        TweenPosition tp = newCoin.AddComponent<TweenPosition>();
        // The tween runs in coinsRoot's local space. It starts at the clone's current local
        // position and ends at the CoinIcon's world position converted into that same space.
        tp.from = newCoin.transform.localPosition;
        tp.to = coinsRoot.InverseTransformPoint(coinsRoot.parent.parent.FindChild("Coins/CoinIcon").position);
        tp.SetOnFinished(delegate {
            Destroy(newCoin);
            // A tie queues one flight and a creator win queues two, and each flight adds the
            // bet, so a tie returns one bet and a win for the creator pays out two.
            if (multiPlayerModel.isCreater)
            {
                if (multiPlayerModel.creater_score <= multiPlayerModel.challenger_score)
                {
                    coinsRoot.parent.parent.GetComponent<GameMessageUI>().AddCoin(multiPlayerModel.bet);
                }
                // Every finished creator flight sets finishStatus to 2 and saves, so the second
                // flight of a win repeats the same write. Once this is saved, later InitData calls
                // see 2 and schedule no flights.
                multiPlayerModel.finishStatus = 2;
                MultiPlayersGame.SaveChange();
            }
        });
    }

    public void InitData(MultiPlayerModel mpm)
    {
        // The shared dialog comes from the GameMessageUI four levels up, so the row must sit at
        // that depth before InitData is called. BtnClick and Replay use this dialog later.
        dialog = transform.parent.parent.parent.parent.GetComponent<GameMessageUI>().dialog;
        multiPlayerModel=mpm;
        // Index 3 is the fallback result, and each branch below sets its own index.
        string result = multiplayerResult[3];
        if (mpm.isCreater)
        {
            // Creator view: only a challenger-finished match has both scores, so only this branch
            // compares them and may pay out. finishStatus 1 marks a result whose reward is still
            // pending, and the replay button's colour tween is switched on for it.
            if (mpm.status == MultiGameStatus.CHALLENGER_FINISHED)
            {
                name.text = mpm.challenger_name + " [sup][00ff00]lv." + mpm.challenger_level + "[-][/sup]";
                icon.spriteName = GameConfig.multiPlayersIcon[mpm.challenger_image];

                if (mpm.finishStatus == 1)
                {
                    replay.gameObject.GetComponent<TweenColor>().enabled = true;
                }
                

                // The lower score wins here. For example, creator 40 against challenger 55 selects
                // index 0 and queues flights at 0.5 s and 0.8 s. Equal scores select index 2 and
                // queue one flight.
                if (mpm.creater_score == mpm.challenger_score)
                {
                    result = multiplayerResult[2];
                    if (mpm.finishStatus == 1)
                    {
                        Invoke("FlyCoin", 0.5f);
                    }
                }
                else if (mpm.creater_score < mpm.challenger_score)
                {
                    result = multiplayerResult[0];
                    if (mpm.finishStatus == 1)
                    {
                        Invoke("FlyCoin", 0.5f);
                        Invoke("FlyCoin", 0.8f);
                    }
                }
                else
                {
                    result = multiplayerResult[1];
                    if (mpm.finishStatus == 1)
                    {
                        // A creator loss gives no coin flight, so the reward state is closed and
                        // saved here straight away.
                        mpm.finishStatus = 2;
                        MultiPlayersGame.SaveChange();
                    }
                }
                delete.isEnabled = true;
            }
            else if (mpm.status == MultiGameStatus.CHALLENGER_JOINED || mpm.status == MultiGameStatus.CHALLENGER_TIMEOUT)
            {
                name.text = mpm.challenger_name + " [sup][00ff00]lv." + mpm.challenger_level + "[-][/sup]";
                icon.spriteName = GameConfig.multiPlayersIcon[mpm.challenger_image];
                result = multiplayerResult[5];
            }
            else if (mpm.status == MultiGameStatus.CREATER_DOING || mpm.status == MultiGameStatus.CREATER_TIMEOUT)
            {
                // No opponent is known yet, so name and icon are cleared.
                name.text = string.Empty;
                icon.spriteName = string.Empty; 
                result = multiplayerResult[4];
            }
            else
            {
                name.text = string.Empty;
                icon.spriteName = string.Empty;
                result = multiplayerResult[3];
            }

            // This assignment decides the delete button for every creator status, replacing the
            // value set above. Delete is off while the creator has finished or the challenger has
            // joined or timed out, and on otherwise.
            delete.isEnabled = !(mpm.status == MultiGameStatus.CREATER_FINISHED || mpm.status == MultiGameStatus.CHALLENGER_JOINED || mpm.status == MultiGameStatus.CHALLENGER_TIMEOUT);
        }
        else
        {
            // Challenger view: the opponent shown is always the creator. Scores are compared from
            // the challenger's side, so index 0 here means the challenger's score is lower, for
            // example creator 60 against challenger 45. No coins are paid in this view.
            icon.spriteName = GameConfig.multiPlayersIcon[mpm.creater_image];
            name.text = mpm.creater_name + " [sup][00ff00]lv." + mpm.creater_level + "[-][/sup]";
            if (mpm.status == MultiGameStatus.CHALLENGER_FINISHED)
            {
                if (mpm.creater_score == mpm.challenger_score)
                {
                    result = multiplayerResult[2];
                }
                else if (mpm.creater_score > mpm.challenger_score)
                {
                    result = multiplayerResult[0];
                }
                else
                {
                    result = multiplayerResult[1];
                }
                replay.isEnabled = true;
                delete.isEnabled = true;
            }
            else if (mpm.status == MultiGameStatus.CHALLENGER_JOINED || mpm.status == MultiGameStatus.CHALLENGER_TIMEOUT)
            {
                result = multiplayerResult[4];
            }
            else
            {
                result = multiplayerResult[3];
            }
            // Delete is always available to the challenger.
            delete.isEnabled = true;
        }

        // Replay is decided last for both sides and is on for these five statuses only.
        // CREATER_DOING and any other status leave it off.
        replay.isEnabled = mpm.status == MultiGameStatus.CREATER_FINISHED 
            || mpm.status == MultiGameStatus.CREATER_TIMEOUT 
            || mpm.status == MultiGameStatus.CHALLENGER_JOINED 
            || mpm.status == MultiGameStatus.CHALLENGER_TIMEOUT 
            || mpm.status == MultiGameStatus.CHALLENGER_FINISHED;
        //assign 
        resultLabel.text = result;
        // create_time is read as DateTime ticks and shown as month, day, hour and minute.
        date.text = new System.DateTime(mpm.create_time).ToString("MM-dd HH:mm");

        // The site index is checked against the table, and the label is left unchanged when it is
        // past the end. The difficulty index is used as is.
        int _site = mpm.GetSiteIndex();
        if (_site < GameConfig.multiplayerSite.Length)
        {
            site.text = Localization.Get(GameConfig.multiplayerSite[_site]);
        }
        diffculity.text = Localization.Get(GameConfig.multiplayerDifficulty[mpm.difficulty]);
        coins.text = mpm.bet.ToString();
    }

    /// <summary>
    /// Dispatches on the clicked GameObject's name, and other names do nothing. Delete only asks
    /// for confirmation, and DeleteOK runs if the player accepts.
    /// </summary>
    public void BtnClick(GameObject obj)
    {
        switch (obj.name)
        {
            case "Replay":
                Replay();
                break;
            case "Delete":
                dialog.ShowDialog(DialogType.Confim, Localization.Get("DialogDelRecordConfim"), null, DeleteOK, null);
                break;
        }
    }

    private void DeleteOK()
    {
        // The row is hidden at once. The record is then removed from the shared dictionary by its
        // game_id string key and the change is saved.
        gameObject.SetActive(false);
        Dictionary<string, MultiPlayerModel> mpms = MultiPlayersGame.MultiPlayerModels;
        if (null != mpms)
        {
            if (mpms.ContainsKey(multiPlayerModel.game_id.ToString()))
            {
                mpms.Remove(multiPlayerModel.game_id.ToString());
                MultiPlayersGame.SaveChange();
                // The creator and challenger files are deleted after the record is saved. Any
                // exception from this step is swallowed, so the row is still removed from the
                // grid.
                try
                {
                    if (!string.IsNullOrEmpty(multiPlayerModel.creater_file) && MultiPlayersGame.FileExists(multiPlayerModel.creater_file))
                    {
                        File.Delete(MultiPlayersGame.GetFilePath(multiPlayerModel.creater_file));
                    }
                    if ((!string.IsNullOrEmpty(multiPlayerModel.challenger_file)) && MultiPlayersGame.FileExists(multiPlayerModel.challenger_file))
                    {
                        File.Delete(MultiPlayersGame.GetFilePath(multiPlayerModel.challenger_file));
                    }
                }
 	            catch {}
            }
        }

        // Detaching from the grid before Reposition lets the grid lay out the other rows without
        // this one, since Destroy only takes effect later in the frame.
        UIGrid uigrid = transform.parent.GetComponent<UIGrid>();
        transform.parent = null;
        uigrid.Reposition();
        uigrid.ConstrainWithinPanel();
        Destroy(gameObject);
    }

    private void Replay()
    {
        // A creator still playing has no file to replay, so nothing happens.
        if (multiPlayerModel.status == MultiGameStatus.CREATER_DOING)
        {
            return;
        }

        // These statuses replay the creator's file, which must already be stored locally.
        if (multiPlayerModel.status == MultiGameStatus.CREATER_TIMEOUT || multiPlayerModel.status == MultiGameStatus.CREATER_FINISHED || multiPlayerModel.status == MultiGameStatus.CHALLENGER_JOINED || multiPlayerModel.status == MultiGameStatus.CHALLENGER_TIMEOUT)
        {
            if(MultiPlayersGame.FileExists(multiPlayerModel.creater_file))
            {
                LoadLevel();
            }
            else
            {
                dialog.ShowDialog(DialogType.Tips, Localization.Get("DialogNotRecord"), null, null, null);
            }
        }
        else if (multiPlayerModel.status == MultiGameStatus.CHALLENGER_FINISHED)
        {
            // For a finished challenge, the challenger's file is replayed and is downloaded first
            // when missing. On a non-zero error code only the wait dialog closes.
            ChallengeModel.FinishChallenger(2);
            if (MultiPlayersGame.FileExists(multiPlayerModel.challenger_file))
            {
                LoadLevel();
            }
            else
            {
                dialog.ShowDialog(DialogType.Wait, Localization.Get("DialogWaitGet"), null,null,null);
                MultiPlayersGame.DownloadFile(multiPlayerModel.challenger_file, (err_code) =>
                {
                    dialog.CloseDialog(DialogType.Wait);
                    if (err_code == 0)
                    {
                        LoadLevel();
                    }
                });
            }
        }
    }

    private void LoadLevel()
    {
        // Level and game id go into GameConfig statics for the gameplay scene to read after the
        // load.
        GameConfig.currentLevel = multiPlayerModel.level_id;
        GameConfig.currMultiGameId = multiPlayerModel.game_id;
        // The replay mode tells the gameplay scene to play back the match set in currMultiGameId.
        SceneManager.gameMode = SceneMode.ReplayNoTouch;
        LoadingSceneManager.LoadGamePlay(0);
    }
}
