/// <summary>
/// Pairs a video reward kind with its amount.
/// </summary>
public class VideoRewardModel
{
	public VideoReward reward { get; set; }
	
	public int value { get; set; }

	public VideoRewardModel (VideoReward reward, int value)
	{
		this.reward = reward;
		this.value = value;
	}
}
