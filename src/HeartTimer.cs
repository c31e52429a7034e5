/*
 * Drives a heart sprite's fill as a progress bar toward the next daily reward window (12:00–14:00
 * or 19:00–21:00 in MultiPlayersGame.TimeNow), and shows tx when a reward can be claimed. Init
 * uses the saved claim flag and the last claim tick to decide whether a reward is open now or a
 * countdown must run. RewardRefresh starts a fresh countdown. Both set time and totalTime in
 * seconds and then call StartCountDown, which runs CountDown once a second until time reaches
 * totalTime. At that point GameConfig.isRewardPower is set and saved.
 */
using UnityEngine;
using System;


public class HeartTimer : MonoBehaviour {

	public UISprite heart;
	public GameObject tx;
	/// <summary>
	/// Seconds. It is first computed as the seconds left until the next window opens, then
	/// rewritten as seconds elapsed of totalTime, so CountDown can count up.
	/// </summary>
	private long time;
	/// <summary>
	/// Length in seconds of the span the bar covers: midnight to 12:00 (43200) before noon,
	/// otherwise 14:00 to 19:00 (18000).
	/// </summary>
	private long totalTime;

	void Start()
	{
		Init();
    }

	public void Init()
	{
		// DateTime.MinValue means no current time is known yet, so the bar is just emptied.
		if(MultiPlayersGame.TimeNow!=DateTime.MinValue)
		{
			// Ticks of the last recorded claim, with 0 passed as the default, compared below
			// against TimeNow.Ticks.
			long lastRewardTime = GameData.Get<long>(GameKey.RewardHeartTime.ToString(), 0);
			GameConfig.isRewardPower=GameDataManger.GetRewardHeartStatus();
			if (!GameConfig.isRewardPower)
			{
			// The first four branches need the current time to be later than the last claim. At
			// 10:00 this branch gives 7200 seconds left, while inside 12–14 or 19–21 time is set
			// to 0.
			if (MultiPlayersGame.TimeNow.Ticks > lastRewardTime && MultiPlayersGame.TimeNow.Hour < 12)
			{
				time = (new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 12, 0, 0).Ticks - MultiPlayersGame.TimeNow.Ticks) / TimeSpan.TicksPerSecond;
			}else if(MultiPlayersGame.TimeNow.Ticks > lastRewardTime && MultiPlayersGame.TimeNow.Hour >= 12 && MultiPlayersGame.TimeNow.Hour < 14)
			{
				time=0;
			}else if(MultiPlayersGame.TimeNow.Ticks > lastRewardTime && MultiPlayersGame.TimeNow.Hour >= 14 && MultiPlayersGame.TimeNow.Hour < 19)
			{
				time = (new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 19, 0, 0).Ticks - MultiPlayersGame.TimeNow.Ticks) / TimeSpan.TicksPerSecond;
			}else if(MultiPlayersGame.TimeNow.Ticks > lastRewardTime && MultiPlayersGame.TimeNow.Hour >= 19 && MultiPlayersGame.TimeNow.Hour < 21)
			{
				time=0;
			}else
			{
				// Claimed in the noon window: the evening window is next; after 19:00 it is the next day's noon.
				time = ((MultiPlayersGame.TimeNow.Hour < 19 ? new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 19, 0, 0) : new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 12, 0, 0).AddDays(1)).Ticks - MultiPlayersGame.TimeNow.Ticks) / TimeSpan.TicksPerSecond;
			}
			
			// A value from 0 down to just above -7200 (two hours) counts as an open window. The
			// flag is set and saved and tx is shown, with no countdown.
			if(time<=0&&time>-7200)
			{
				GameConfig.isRewardPower=true;
				GameDataManger.SetRewardHeartStatus(GameConfig.isRewardPower);
				totalTime=0;
				tx.SetActive(true);
			}else
			{
				if(MultiPlayersGame.TimeNow.Hour<12)
				{
					totalTime = (new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 12, 0, 0).Ticks - new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond;
				}else
				{
					totalTime = (new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 19, 0, 0).Ticks - new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 14, 0, 0).Ticks) / TimeSpan.TicksPerSecond;
				}
				// Turns seconds left into seconds elapsed: at 10:00, 43200 - 7200 = 36000, so the
				// bar starts at 36000/43200 ≈ 0.83 full.
				time=totalTime-time;
				StartCountDown();
				tx.SetActive(false);
			}
			}else
			{
				// The saved flag already says a reward is claimable, so no countdown runs and tx
				// stays visible.
				time=0;
				totalTime=0;
				
				tx.SetActive(true);
			}
		}else
		{
			heart.fillAmount=0;
		}
    }

	//奖励领取后的倒计时
	public void RewardRefresh()
	{
		if(MultiPlayersGame.TimeNow.Hour<12)
		{
			time = (new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 12, 0, 0).Ticks - MultiPlayersGame.TimeNow.Ticks) / TimeSpan.TicksPerSecond;
		}else if(MultiPlayersGame.TimeNow.Hour>=12&&MultiPlayersGame.TimeNow.Hour<19)
		{
			time = (new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 19, 0, 0).Ticks - MultiPlayersGame.TimeNow.Ticks) / TimeSpan.TicksPerSecond;
		}else
		{
			// After the evening window the next one is the next day's noon.
			time = (new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 12, 0, 0).AddDays(1).Ticks - MultiPlayersGame.TimeNow.Ticks) / TimeSpan.TicksPerSecond;
		}

		if(MultiPlayersGame.TimeNow.Hour<12)
		{
			totalTime = (new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 12, 0, 0).Ticks - new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 0, 0, 0).Ticks) / TimeSpan.TicksPerSecond;
		}else
		{
			totalTime = (new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 19, 0, 0).Ticks - new DateTime(MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 14, 0, 0).Ticks) / TimeSpan.TicksPerSecond;
		}
		// Same conversion as in Init: at 15:00, 14400 seconds left of 18000 gives 3600 elapsed and
		// a bar 0.2 full.
		time=totalTime-time;
		StartCountDown();
		tx.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
	}
	
	void CountDown()
	{
		// Once elapsed seconds reach the span, the reward becomes claimable. The flag is saved,
		// both counters are cleared, tx is shown and the repeat is cancelled.
		if(time>=totalTime){
			
			GameConfig.isRewardPower=true;
			GameDataManger.SetRewardHeartStatus(GameConfig.isRewardPower);
			time=0;
			totalTime=0;
			
			tx.SetActive(true);
			
			StopCountDown();
			
		}
		time++;
		// Each call adds 1/totalTime to the fill.
		heart.fillAmount=(float)time/totalTime;
	}
	public void StartCountDown()
	{
		// Calls CountDown by name at once and then every second, so renaming that method means
		// changing this string too.
		InvokeRepeating("CountDown", 0f, 1.0f);
	}
	
	public void StopCountDown()
	{
		// Cancels every pending CountDown invocation on this component.
		CancelInvoke("CountDown");
	}
}
