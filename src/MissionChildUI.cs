using UnityEngine;

/// <summary>
/// One daily-mission row. It shows the reward and a progress bar, and it swaps the play button for
/// a completed marker once MissionController's finish count reaches totalTime.
/// </summary>
public class MissionChildUI : MonoBehaviour
{
    public GameObject completed;
    public GameObject playBtn;
    public DailyMissionID missionId;
    public int activitiesValue;
    public int totalTime;
    public UILabel activities;
    public UIProgressBar missionPro;

    void Awake()
    {
    }

    void OnEnable()
    {
        Init();
    }

    void Init()
    {
        activities.text = "+" + activitiesValue;
        int times = MissionController.MissionFinishTimes[(int)missionId];
        if (times >= totalTime)
        {
            // This runs each time the row is enabled while the mission is complete, adding
            // activitiesValue to the global total again and asking MissionUI to refresh.
            GameConfig.dailyMissionActivities += activitiesValue;
            transform.parent.parent.parent.GetComponent<MissionUI>().RefreshActivities();
        }
        // The float cast keeps fractions; 2 of 3 finishes gives about 0.67.
        missionPro.value = (float)times / totalTime;
        if (times < totalTime)
        {
            completed.SetActive(false);
            playBtn.SetActive(true);
        }
        else
        {
            completed.SetActive(true);
            playBtn.SetActive(false);
        }
    }
}
