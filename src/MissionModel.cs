/// <summary>
/// Plain data: a mission's status and its current times count.
/// </summary>
public class MissionModel {

    public int missionStatus;
    public int missionCurrentTimes;
}
