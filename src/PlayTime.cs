/*
 * Runs the level clock and pause state. The static ts holds the played time and counts up by frame
 * time. If SetCountdown is called before Start, it counts down from the given seconds instead, and
 * reaching zero reports failure to GUIController. Pausing sets Time.timeScale and the audio pause
 * and shows the pause UI; it is refused once Finished or Failed has raised its flag. Escape and
 * app backgrounding drive pausing, except in replay modes while nothing is replaying.
 */
using UnityEngine;
using System;

public class PlayTime : MonoBehaviour
{
    /// <summary>
    /// Static, so the time outlives this object; SetPlayedTime and GetPlayedTime write and read it.
    /// </summary>
    public static TimeSpan ts = TimeSpan.Zero;
    public static bool isCountingTime = true;
    public UILabel timeLabel;
    public GameObject pauseInterface;
    private bool paused;
    private bool isCountdown;
    private double countdownTime;

    public void PausePressed()
    {
        if (Finished.finishFlag || Failed.failedFlag) return;
        paused = !paused;
        SetPauseInterface(paused);

    }

    void SetCountingTime(bool val)
    {
        isCountingTime = val;
    }

    void SetPauseInterface(bool isPaused)
    {
        if (Finished.finishFlag || Failed.failedFlag) return;
        paused = isPaused;
        Time.timeScale = isPaused ? 0 : 1f;
        isCountingTime = !isPaused;
        pauseInterface.SetActive(isPaused);
        if (Time.timeScale <= 0.001f)
        {
            AudioListener.pause = true;
        }
        else
        {
            AudioListener.pause = false;
        }
    }
    //主要是回放的时候不能自动调整 timescale
    public void SetPauseEx(bool isPaused)
    {
        // Unlike SetPauseInterface, this ignores the finish and fail flags and leaves the pause UI
        // and audio untouched.
        paused = isPaused;
        Time.timeScale = isPaused ? 0 : 1f;
        isCountingTime = !isPaused;
    }

    public void SetCountTime(bool flag)
    {
        isCountingTime = flag;
    }

    public void SetPlayedTime(TimeSpan val)
    {
        ts = val;
    }

    public void GetPlayedTime(out TimeSpan val)
    {
        val = ts;
    }

    public void SetCountdown(double timeInSeconds)
    {
        isCountdown = true;
        countdownTime = timeInSeconds;
    }

    void Start()
    {
        // SetCountdown must run before Start, or the countdown never seeds ts.
        if (isCountdown)
        {
            ts = TimeSpan.FromSeconds(countdownTime);
        }
        // The clock stays stopped until SetCountTime(true) or an unpause turns counting on.
        isCountingTime = false;
        paused = false;
        pauseInterface.SetActive(false);
        if (SceneManager.gameMode == SceneMode.HighScoreSingle || SceneManager.gameMode == SceneMode.CommonSingle)
        {
            timeLabel.text = CommonMethod.TimeSpanToFormatTime(ts);
        }
        else
        {
            timeLabel.text = "00:00.000";
        }
    }

    void Update()
    {
        if (isCountingTime)
        {
            if (isCountdown)
            {
                // Frame time is scaled, so the countdown stops while timeScale is 0.
                ts -= TimeSpan.FromSeconds(Time.deltaTime);
                if (ts.CompareTo(TimeSpan.Zero) <= 0)
                {
                    timeLabel.text = "00:00.000";
                    // Called on every counting frame while ts stays at or below zero.
                    gameObject.GetComponent<GUIController>().Failed();//游戏结束
                }
                else
                {
                    timeLabel.text = CommonMethod.TimeSpanToFormatTime(ts);

                }
            }
            else
            {
                ts += TimeSpan.FromSeconds(Time.deltaTime);
                // Time keeps running after the finish, but the label stops updating.
                if (GUIController.GameStatus == GuiStatus.NOT_FINISH)
                {
                    timeLabel.text = CommonMethod.TimeSpanToFormatTime(ts);
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GUIController.GameStatus == GuiStatus.NOT_FINISH)
            {
                if (SceneManager.gameMode == SceneMode.Rollback || SceneManager.gameMode == SceneMode.ReplayNoTouch)
                {
                    if (!gameObject.GetComponent<SceneManager>().isReplaying)
                    {
                        return;
                    }
                }
                PausePressed();
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (SceneManager.gameMode == SceneMode.Rollback || SceneManager.gameMode == SceneMode.ReplayNoTouch)
        {
            if (!gameObject.GetComponent<SceneManager>().isReplaying)
            {
                return;
            }
        }
        // Going to the background pauses only if not already paused; coming back always unpauses,
        // which also clears a manual pause.
        if (pauseStatus && !paused)
        {
            SetPauseInterface(true);
        }
        else if (!pauseStatus)
        {
            SetPauseInterface(false);
        }
    }
}
