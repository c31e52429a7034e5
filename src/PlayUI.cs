/*
 * Runs the in-race HUD for the single-player modes: a progress bar with a rider marker and
 * record-point icons, a panel that tracks the level's single-mode task, and the jump and pause
 * buttons. Start hands this object to the moto through SendMessage, subscribes to
 * SingleModeTask.ConditionOccurHandle and calls Init. Init sets up record points and the task
 * panel only in HighScoreSingle or CommonSingle, and in other modes it hides them. The task
 * counter and completion flags are static, so they outlive this component, and Init reads them to
 * redraw the panel. Update moves the rider marker and polls the height and countdown tasks,
 * feeding them into the same handler that the task events use. OnDestroy removes the subscription.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PlayUI : MonoBehaviour
{
    /// <summary>
    /// World Z of each child of "RecordPoints", in child order. InitRecordPointUI clears and
    /// refills it on every run.
    /// </summary>
    public static List<float> RecordPointZ = new List<float>();
    /// <summary>
    /// Maps each record point's Z to its Y, so the moto can be placed at the point's height.
    /// Dictionary.Add throws if two record points share the same Z.
    /// </summary>
    public static Dictionary<float, float> RecordPointZY = new Dictionary<float, float>();
    public GameObject btnPause;
    public Transform riderSprite;
    public Transform end; 
    public UISlider ProgressSlider;
    public SceneManager sceneManager;
    /// <summary>
    /// startPositionZ, endPositionZ and distance turn the moto's Z into a 0..1 fraction of the
    /// track for the slider and the markers.
    /// </summary>
    private float startPositionZ;
    private float endPositionZ;
    private float distance;
    private Vector3 riderSpriteStartPosition;

    public UISprite TaskIcon;
    public UILabel progressLabel;
    public UISprite TaskStatus;
    public UISprite TaskStatusEnd;

    /// <summary>
    /// Running count toward the current target: pickups, flips or deaths, depending on the task. It
    /// is static and is not reset anywhere in this class.
    /// </summary>
    public static int taskItemCount = 0;
    /// <summary>
    /// Becomes true once the pickup, flip or height target is reached. After that, the handler
    /// ignores further events of those kinds.
    /// </summary>
    public static bool isSingleTaskCompleted = false;
    /// <summary>
    /// Starts true and becomes false when the death-count or countdown task fails. For those two
    /// tasks, true means "not failed yet".
    /// </summary>
    public static bool isSingleTaskCompletedFor56 = true;
    public GameObject winFlashImg;
    public GameObject failedFlashImg;

    private LevelConfig config;
    private TimeSpan countingDown = TimeSpan.Zero;

    /// <summary>
    /// Height text frozen when the height goal is reached, so InitSingleTaskUI can show it again
    /// later.
    /// </summary>
    public static string finalHeight;

    public GameObject btnJump;
    GameObject btnJumpBG;

    private Transform motoBody;
    public GameObject RecordLine;

    /// <summary>
    /// Width of the progress bar in UI units. Icon and marker positions are this width times the
    /// track fraction.
    /// </summary>
    private readonly float progressBarDistance = 400;

    /// <summary>
    /// Indexed by config.ConditionIndex, the same index used for config.Conditions. One entry is
    /// empty.
    /// </summary>
    private readonly string[] taskIconName = new[] { "rw_star", "rw_up", "rw_qkf", "rw_hkf", string.Empty, "rw_sc", "rw_time" };
    private readonly string taskNotComplete = "tb_tishi";
    private readonly string taskComplete = "suggest_dh";
    public GameObject VideoPrice;
    void Start()
    {
        // SendMessage calls SetPlayUI on every component of the moto that has that method.
        SceneManager.moto.SendMessage("SetPlayUI",this);
        SingleModeTask.ConditionOccurHandle += SingleModeTask_ConditionOccurHandle;
        motoBody = SceneManager.moto.transform.FindChild("MotoBody");
        Init();

      
    }
 
    void OnDestroy()
    {
        SingleModeTask.ConditionOccurHandle -= SingleModeTask_ConditionOccurHandle;
    }

    /// <summary>
    /// Handles a task event by updating the count, the label and the status sprites. It does
    /// nothing until InitSingleTaskUI has set config, which only happens in the single modes.
    /// </summary>
    void SingleModeTask_ConditionOccurHandle(SingleModeTaskType type, int count)
    {
        if (config == null)
        {
            return;
        }
        // Target value of the active task. It is a count, a height in metres or a number of
        // seconds, depending on the task.
        int conditionResult = config.Conditions[config.ConditionIndex];
        switch (type)
        {
            case SingleModeTaskType.GetItem:
            case SingleModeTaskType.Frontflip:
            case SingleModeTaskType.Backflip:
                {
                    if (isSingleTaskCompleted)
                        return;
                    // With a pet equipped, each pickup is multiplied by the pet ability's GetTime
                    // + 1. Pet index and level are 1-based, hence the -1. Example: a target of 10
                    // and GetTime 1 means each pickup adds 2, so five pickups complete the task.
                    if (type == SingleModeTaskType.GetItem && GameConfig.petIndex > 0)
                    {
                        taskItemCount += count * (PetConfig.PetPropertys[GameConfig.petIndex - 1].ability[GameDataManger.GetPetStatus(GameConfig.petIndex).level - 1].GetTime + 1);
                    }
                    else
                    {
                        taskItemCount += count;
                    }
                    progressLabel.text = taskItemCount + " / " + conditionResult;
                    // Reaching or passing the target completes the task once: a sound plays, the
                    // win flash shows and the status sprite animates.
                    if (taskItemCount >= conditionResult)
                    {
                        isSingleTaskCompleted = true;
                        sceneManager.soundManager.PlaySceneSound(SoundType.SingleTaskComplete);
                        winFlashImg.SetActive(true);
                        SetTaskStatusEndEnable(true, null);
                    }
                    break;
                }
            case SingleModeTaskType.Height:
                {
                    if (isSingleTaskCompleted)
                        return;
                    // Update only raises this case after the height is reached, so it completes
                    // immediately without any counting.
                    isSingleTaskCompleted = true;
                    sceneManager.soundManager.PlaySceneSound(SoundType.SingleTaskComplete);
                    winFlashImg.SetActive(true);
                    SetTaskStatusEndEnable(true, null);
                    break;
                }
            case SingleModeTaskType.Racing:
                break;
            // The death count is an upper limit. The task stays passed while the count is at most
            // the target and fails on the first death beyond it. Example: with a target of 3,
            // deaths 1 to 3 keep the tick, and the fourth death fails the task. Any later events
            // are ignored.
            case SingleModeTaskType.DeathCount:
                if (!isSingleTaskCompletedFor56) return;
                taskItemCount += count;
                progressLabel.text = taskItemCount + " / " + conditionResult;
                if (taskItemCount <= conditionResult)
                {
                    isSingleTaskCompletedFor56 = true;
                    TaskStatus.spriteName = taskComplete;
                }
                else
                {
                    isSingleTaskCompletedFor56 = false;
                    failedFlashImg.SetActive(true);
                    sceneManager.soundManager.PlaySceneSound(SoundType.SingleTaskFailed);
                    SetTaskStatusEndEnable(true, null);
                }
                break;
            // Update raises this case when the remaining time reaches zero. The task fails once
            // and the label is pinned at zero.
            case SingleModeTaskType.CountingDown:
                if (!isSingleTaskCompletedFor56)
                    return;
                failedFlashImg.SetActive(true);
                sceneManager.soundManager.PlaySceneSound(SoundType.SingleTaskFailed);
                isSingleTaskCompletedFor56 = false;
                progressLabel.text = CommonMethod.SecondToFormatTime(0);
                progressLabel.color = new Color(1, 0, 0, 255);
                SetTaskStatusEndEnable(true, null);
                break;
        }
    }

    public void  FlashOver(){
        winFlashImg.SetActive(false);
        failedFlashImg.SetActive(false);
    }

    /// <summary>
    /// The jump button gets one of two sprites, depending on whether the chosen bike's
    /// jumpRestriction is 2. motorbikeIndex is 1-based, hence the -1. The BG child starts hidden,
    /// and StartJump shows it later.
    /// </summary>
    private void InitDoubleJumpUI()
    {
        if (GameDataManger.GetMotoProperty(GameConfig.motorbikeIndex - 1).jumpRestriction == 2)
        {
           btnJump.transform.FindChild("jump").GetComponent<UISprite>().spriteName = "an_edt";
        }
        else
        {
            
           btnJump.transform.FindChild("jump").GetComponent<UISprite>().spriteName = "an_up";
        }
         btnJumpBG = btnJump.transform.FindChild("BG").gameObject;
        if (btnJumpBG!=null)
        {
            btnJumpBG.SetActive(false);
        }
    }
    /// <summary>
    /// Reads the track ends, places one icon per record point along the slider, and, after a death,
    /// moves the moto back to the last record point it had passed.
    /// </summary>
    private void InitRecordPointUI()
    {
        RecordPointZ.Clear();
        RecordPointZY.Clear();
        // The scene must contain "scene1-start" and "scene2-end", or reading .position throws.
        startPositionZ = sceneManager.scene.transform.FindChild("scene1-start").position.z;
        endPositionZ = sceneManager.scene.transform.FindChild("scene2-end").position.z;
        distance = endPositionZ - startPositionZ;
        riderSpriteStartPosition = riderSprite.localPosition;
        ProgressSlider.value = 0;
        float scale = 1;
        Transform recordPoints = sceneManager.scene.transform.FindChild("RecordPoints");
        if (recordPoints != null)
        {
            foreach (Transform rp in recordPoints)
            {
                GameObject icon = (GameObject)Instantiate(Resources.Load("others/RecordPointIcon"));
                icon.transform.parent = ProgressSlider.transform;
                icon.transform.localScale = Vector3.one;
                // x = fraction of the track * 400 + 22.5. Example: with start 0, end 1000 and a
                // point at 250, the icon lands at 0.25*400 + 22.5 = 122.5.
                icon.transform.localPosition = new Vector3(Mathf.Abs(rp.position.z - startPositionZ) / distance * progressBarDistance + 22.5f, 5, 0);
                RecordPointZ.Add(rp.position.z);
                RecordPointZY.Add(rp.position.z, rp.position.y);
                // scale keeps the Z scale of the last point visited and widens the reach by
                // 20*scale. Example: if the last death was at Z 300 and scale is 1, every point
                // below Z 320 gets its material changed.
                scale = rp.lossyScale.z;
                if(rp.position.z < SceneManager.LastDeadPostionZ + 20*scale)
                    rp.GetComponent<RecordPoint>().ChangeMaterial();
            }
        }
        // Restores the elapsed time at the last death, so the countdown continues rather than
        // restarting.
        PlayTime.ts = SceneManager.LastDeadTimeSpan;
        #region 记录点放置摩托车
        // The moto returns to the last listed point whose Z is at or below the death Z + 20*scale.
        // If no point matches, FindLast returns 0, and the x > 0 test leaves the moto where it is.
        if (SceneManager.LastDeadPostionZ > 0)
        {
            float x = RecordPointZ.FindLast(z => z <= (SceneManager.LastDeadPostionZ + 20 * scale));
            float y = -1f;
            RecordPointZY.TryGetValue(x, out y);
            if (x > 0)
            {
                SceneManager.moto.transform.position = new Vector3(SceneManager.moto.transform.position.x, y, (x == 0 ? SceneManager.moto.transform.position.z : x));
            }
        }
        #endregion
    }

    /// <summary>
    /// Rebuilds the task panel from config and the static counters and flags, so a run that starts
    /// after an earlier attempt shows the progress carried over.
    /// </summary>
    private void InitSingleTaskUI()
    {
        config = sceneManager.scene.GetComponent<LevelConfig>();
        TaskIcon.spriteName = taskIconName[config.ConditionIndex];
        TaskStatus.gameObject.SetActive(true);
        progressLabel.gameObject.SetActive(true);
        progressLabel.color = new Color(255, 255, 255, 255);
        string str = config.Conditions[config.ConditionIndex].ToString();
        switch (config.ConditionIndex)
        {
            case (int)SingleModeTaskType.GetItem:
            case (int)SingleModeTaskType.Frontflip:
            case (int)SingleModeTaskType.Backflip:
                {
                    if (isSingleTaskCompleted)
                    {
                        SetTaskStatusEndEnable(false, taskComplete);
                        progressLabel.text = str + " / " + str;
                    }
                    else
                    {
                        TaskStatus.spriteName = taskNotComplete;
                        TaskStatusEnd.spriteName = taskComplete;
                        progressLabel.text = taskItemCount + " / " + str;
                    }
                    break;
                }
            case (int)SingleModeTaskType.Height:
                {
                    if (isSingleTaskCompleted)
                    {
                        SetTaskStatusEndEnable(false, taskComplete);
                        progressLabel.text = finalHeight + " / " + str + "m";
                    }
                    else
                    {
                        TaskStatus.spriteName = taskNotComplete;
                        TaskStatusEnd.spriteName = taskComplete;
                        progressLabel.text = "0 / " + str + "m";
                    }
                    break;
                }
            case (int)SingleModeTaskType.Racing:
                {
                    // The racing task has no panel, so the whole group under TaskIcon's parent is
                    // hidden.
                    TaskIcon.transform.parent.gameObject.SetActive(false);
                    break;
                }
            case (int)SingleModeTaskType.DeathCount:
                {
                    if (isSingleTaskCompletedFor56)
                    {
                        TaskStatus.spriteName = taskComplete;
                        TaskStatusEnd.spriteName = taskNotComplete;
                        progressLabel.text = taskItemCount + " / " + str;
                    }
                    else
                    {
                        SetTaskStatusEndEnable(false, taskNotComplete);
                        progressLabel.text = taskItemCount + " / " + str;
                    }
                    break;
                }
            case (int)SingleModeTaskType.CountingDown:
                {
                    if (isSingleTaskCompletedFor56)
                    {
                        // Remaining time = target seconds converted to milliseconds, minus the
                        // elapsed PlayTime.ts. Example: a 60-second target with 45 seconds elapsed
                        // shows 15 seconds.
                        progressLabel.text = CommonMethod.TimeSpanToFormatTime(TimeSpan.FromMilliseconds(config.Conditions[config.ConditionIndex] * 1000) - PlayTime.ts);
                        progressLabel.color = new Color(0.01f, 1f, 0.20392157f);
                        TaskStatus.spriteName = taskComplete;
                        TaskStatusEnd.spriteName = taskNotComplete;
                    }
                    else
                    {
                        SetTaskStatusEndEnable(false, taskNotComplete);
                        progressLabel.color = new Color(1, 0, 0, 255);
                        progressLabel.text = CommonMethod.SecondToFormatTime(0);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Hides VideoPrice for levels up to 10. It hides the pause button while NewbieStatus is true,
    /// which is the default when the key has not been stored.
    /// </summary>
    void Init()
    {
        if (GameConfig.currentLevel <=10)
        {
            VideoPrice.SetActive(false);
        }
        if (GameData.GetBool(GameKey.NewbieStatus.ToString(),true))
        {
            btnPause.SetActive(false);
        }
        InitDoubleJumpUI();
        // In every other mode, the task panel and record points are hidden and the method returns
        // early. config then stays null, which keeps the handler and Update from touching the
        // task.
        if (SceneManager.gameMode != SceneMode.HighScoreSingle&&SceneManager.gameMode!=SceneMode.CommonSingle)
        {
            TaskIcon.gameObject.transform.parent.gameObject.SetActive(false);
            Transform recordPoints = sceneManager.scene.transform.FindChild("RecordPoints");
            if (recordPoints == null)
                return;
            recordPoints.gameObject.SetActive(false);          
            return;
        }
        InitRecordPointUI();
        InitSingleTaskUI();
    }

    /// <summary>
    /// Swaps the status sprite for the end sprite. Animated completions turn on its alpha and scale
    /// tweens, while redrawn states get a fixed 0.8 scale. A null or empty name keeps the current
    /// sprite.
    /// </summary>
    private void SetTaskStatusEndEnable(bool isAnimationEnable, string SpriteName)
    {
        TaskStatus.gameObject.SetActive(false);
        TaskStatusEnd.gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(SpriteName))
        {
            TaskStatusEnd.spriteName = SpriteName;
        }
        if (isAnimationEnable)
        {
            TaskStatusEnd.GetComponent<TweenAlpha>().enabled = true;
            TaskStatusEnd.GetComponent<TweenScale>().enabled = true;
        }
        else
        {
            TaskStatusEnd.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    /// <summary>
    /// In the single modes, updates the height readout, ticks the countdown and moves the progress
    /// marker, in that order.
    /// </summary>
    void Update()
    {  
        if (SceneManager.gameMode != SceneMode.HighScoreSingle&&SceneManager.gameMode!=SceneMode.CommonSingle)
        {
            return;
        }
        if (motoBody == null)
            return;
        if (config != null && config.ConditionIndex == (int)SingleModeTaskType.Height && !isSingleTaskCompleted)
        {
            float currentHeight = motoBody.position.y;
            progressLabel.text = currentHeight.ToString("0.00") + " / " + config.Conditions[config.ConditionIndex] + "m";
            if (currentHeight >= config.Conditions[config.ConditionIndex])
            {
                finalHeight = currentHeight.ToString("0.00");
                // Passing a count of 0 routes completion through the handler. Its flag then stops
                // this block from running again.
                SingleModeTask_ConditionOccurHandle(SingleModeTaskType.Height, 0);
            }
        }
        // The countdown runs only while time is counting, the task is not yet failed and
        // GameStatus is NOT_FINISH.
        if (config != null && config.ConditionIndex == (int)SingleModeTaskType.CountingDown && PlayTime.isCountingTime && isSingleTaskCompletedFor56 && GUIController.GameStatus == GuiStatus.NOT_FINISH)
        {
            // When the remaining time is at or below zero, the handler fails the task. The cleared
            // flag stops this block on the following frames.
            if ((TimeSpan.FromMilliseconds(config.Conditions[config.ConditionIndex] * 1000) - PlayTime.ts).TotalMilliseconds <= 0)
            {
                SingleModeTask_ConditionOccurHandle(SingleModeTaskType.CountingDown, 0);
            }
            else
            {
                countingDown = TimeSpan.FromMilliseconds(config.Conditions[config.ConditionIndex] * 1000) - PlayTime.ts;
                progressLabel.text = CommonMethod.TimeSpanToFormatTime(countingDown);
            }
        }
        // The marker is not moved while the moto is behind the start, or once the marker has
        // reached the x of `end`.
        if (motoBody.position.z < startPositionZ || end.localPosition.x <= riderSprite.localPosition.x)
        {
            return;
        }
        // Example: with start 0, distance 1000 and the moto at 500, progress is 0.5 and the marker
        // moves 200 units right of its start.
        float progress = (Mathf.Abs(motoBody.position.z - startPositionZ) / distance);
        ProgressSlider.value = progress;
        riderSprite.localPosition = new Vector3(riderSpriteStartPosition.x + (progressBarDistance * progress), riderSpriteStartPosition.y, riderSpriteStartPosition.z);
    }

    /// <summary>
    /// btnJumpBG is assigned in InitDoubleJumpUI during Start. Calling this earlier dereferences
    /// null.
    /// </summary>
    public bool GetBtnJumpBGStatus()
    {
        return btnJumpBG.activeSelf;
    }
    /// <summary>
    /// Only bikes with jumpRestriction 2 use the BG highlight, shown while isAir is true.
    /// </summary>
    public void StartJump(bool isAir)
    {
        if (GameDataManger.GetMotoProperty(GameConfig.motorbikeIndex - 1).jumpRestriction != 2)
        {
            return;
        }
        if (btnJumpBG != null)
        {
            btnJumpBG.SetActive(isAir);
        }
    }

    /// <summary>
    /// Ignored unless GameStatus is NOT_FINISH, so it does nothing on top of another menu.
    /// </summary>
    public void PausePressed()
    {
        if (GUIController.GameStatus != GuiStatus.NOT_FINISH)
            return;
        MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClick);
        // The pause itself is handled by the PlayTime component on the same object as
        // sceneManager.
        sceneManager.GetComponent<PlayTime>().PausePressed();
    }

    public void PlayReadyGo()
    {
        MotoSoundManager.Instance.PlaySceneSound(SoundType.ReadyGo);
    }
}
