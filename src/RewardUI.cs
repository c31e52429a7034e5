/*
 * Drives a bonus button that offers a rewarded video ad from the home-page ad zone. Start enables
 * it through Init only once the newbie flag stored in GameData is false. Init and
 * OnAvailabilityChange turn the button on and start a looping sprite animation when an ad is
 * available. VideoRefresh turns it off once the stored play count for that zone reaches 20.
 * Clicking opens a VideoAD dialog whose GetReward plays the ad or shows a warning. A separate
 * per-second countdown, driven by StartCountDown, re-enables the button when it runs out.
 */
using UnityEngine;

public class RewardUI : MonoBehaviour
{
	//计时器
	public UILabel cdTime;
	//背景图片
	public UISprite btnBg;

	public DialogUI dialog;
	/// <summary>
	/// Frames for the ping-pong animation in BtnAnim; its index runs from 0 to 3 and back.
	/// </summary>
	private string[] bgSprite = new string[]{"bonus_db_1","bonus_db_2","bonus_db_3","bonus_db_4"};
	//cd时间
	private long cd = 40;
	//fixed time
	private long fixedTime;
	//振幅进度
	private long nowTime;
	//百分比进度
	private float progress;
	//动图下标
	private int animIndex;
	//振幅反向
	private bool isReversing;

	void Start ()
	{
		// The newbie flag defaults to true, so a player with no saved value gets a disabled, empty
		// button.
		if (!GameData.GetBool( GameKey.NewbieStatus.ToString(), true)) 
		{
			Init();
		} 
		else 
		{
			btnBg.fillAmount = 0;
			btnBg.spriteName = bgSprite[0];
			cdTime.applyGradient = false;
			btnBg.transform.parent.GetComponent<UIButton> ().isEnabled = false;
		}
	}	

	//开启动画
	public void StartAnim(){
		CancelInvoke ("BtnAnim");
		// Cancelling first keeps repeated StartAnim calls from stacking several repeating invokes.
		InvokeRepeating ("BtnAnim",0,0.12f);
	}

	//关闭动画
	public void StopAnim(){
		CancelInvoke ("BtnAnim");
	}

	public void Init(){
		if (Localization.language != "Chinese") 
		{
			// Outside Chinese localization, availability changes are pushed to
			// OnAvailabilityChange; OnDestroy removes the handler.
			ADCAdManager.AddOnAdAvailabilityChangeMethod (OnAvailabilityChange);
		}
		//判断是否到第二天了
		int dif = GameData.GetInt (GameKey.LastTimeForWatchAds.ToString (), 0);
		// With a known clock, the button is only refreshed on a new day of the year. On that day
		// both zone counters are reset to zero and saved. On the same day nothing changes here.
		if (MultiPlayersGame.TimeNow != System.DateTime.MinValue) 
		{
			if (dif != MultiPlayersGame.TimeNow.DayOfYear) 
			{
				if (!ADCAdManager.IsVideoAvailableByZoneKey (ADCAdManager.HomePageAdZone)) 
				{
					btnBg.fillAmount = 0;
					btnBg.spriteName = bgSprite [0];
					cdTime.applyGradient = false;
					btnBg.transform.parent.GetComponent<UIButton> ().isEnabled = false;
				}
				else
				{
					cdTime.applyGradient = true;
					btnBg.fillAmount = 1;
					btnBg.transform.parent.GetComponent<UIButton> ().isEnabled = true;
					StartAnim ();
				}
				GameData.SetInt (ADCAdManager.HomePageAdZone, 0);
				GameData.SetInt (ADCAdManager.PlaySceneAdZone, 0);
				GameData.Save(false);
			}
		} 
		else 
		{
			// Without a known clock, the daily limit of 20 plays in the home-page zone decides
			// instead.
			if (GameData.GetInt (ADCAdManager.HomePageAdZone, 0) < 20) 
			{
				if (!ADCAdManager.IsVideoAvailableByZoneKey (ADCAdManager.HomePageAdZone)) 
				{
					btnBg.fillAmount = 0;
					btnBg.spriteName = bgSprite [0];
					cdTime.applyGradient = false;
					btnBg.transform.parent.GetComponent<UIButton> ().isEnabled = false;
				}
				else
				{
					cdTime.applyGradient = true;
					btnBg.fillAmount = 1;
					btnBg.transform.parent.GetComponent<UIButton> ().isEnabled = true;
					StartAnim ();
				}
			}
		}
	}

	void OnEnable(){
	}

	void OnDestroy(){
		ADCAdManager.RemoveOnAdAvailabilityChangeMethod (OnAvailabilityChange);
	}

	void Update(){
	}	

	public void StartModel(){
	}

	//每秒low cd计时器
	private void CountDown(){
		// fixedTime starts at zero, so the first tick after StartCountDown takes this branch at
		// once. That enables the button and arms cd (40) for the next run.
		if (fixedTime <= 0) 
		{
			GameConfig.isAdReward = true;
			btnBg.transform.parent.GetComponent<UIButton> ().isEnabled = true;
			cdTime.applyGradient = true;
			cdTime.text = Localization.Get ("VideoBouns");
			btnBg.fillAmount = 1;
			StopCountDown ();
			StartAnim ();
			fixedTime = cd;
			return;
		}
		fixedTime--;
		// Shows minutes and seconds, e.g. fixedTime 39 gives "00:39".
		cdTime.text = (fixedTime/60%60).ToString ("00") + ":" + (fixedTime%60).ToString ("00");
	}

	//btnbg 动画播放
	private void BtnAnim(){
		btnBg.spriteName = bgSprite [animIndex];
		// Each frame is shown before the index moves, giving 0,1,2,3,2,1,0,1… at 0.12s each, or
		// 0.72s per cycle.
		if (!isReversing) {
			animIndex++;
			if (animIndex >= 3) {
				animIndex = 3;
				isReversing = true;
			}
		} else {
			animIndex--;
			if (animIndex <= 0) {
				animIndex = 0;
				isReversing = false;
			}
		}
	}

	public void BtnClick( GameObject obj){
		switch (obj.name) 
		{
		case "Bonus":
			dialog.ShowDialog (DialogType.VideoAD, null, null, null, null);
			break;
		}
	}

	public void GetReward(){
		//播放视频广告
		if (ADCAdManager.IsVideoAvailableByZoneKey (ADCAdManager.HomePageAdZone)) 
		{
			ADCAdManager.ShowVideoAdByZoneKey (ADCAdManager.HomePageAdZone, false);
		} 
		else 
		{
			dialog.ShowDialog (DialogType.Tips,Localization.Get("DialogAdWarning"),null,null,null);
		}
		// The VideoAD dialog is closed whether the ad played or the warning was shown.
		dialog.CloseDialog (DialogType.VideoAD);
	}

	//每日获取新视频刷新按钮
	public void VideoRefresh(){
		if (GameData.GetInt (ADCAdManager.HomePageAdZone, 0) >= 20)
		{
			btnBg.fillAmount = 0;
			btnBg.spriteName = bgSprite [0];
			cdTime.applyGradient = false;
			btnBg.transform.parent.GetComponent<UIButton> ().isEnabled = false;
			StopAnim();
		}
	}

	//视频是否可以播放回调
	public void OnAvailabilityChange (bool availability, string zoneId)
	{
		// Only turns the button on; an unavailable zone or Chinese localization leaves its state
		// as it is.
		if (ADCAdManager.GetZoneIdByKey (ADCAdManager.HomePageAdZone) == zoneId && availability && Localization.language!="Chinese") 
		{
			cdTime.applyGradient = true;
			btnBg.fillAmount = 1;
			btnBg.transform.parent.GetComponent<UIButton> ().isEnabled = true;
			StartAnim ();
		}
	}

	public void StartCountDown(){
		InvokeRepeating ("CountDown",0,1);
	}

	public void StopCountDown(){
		CancelInvoke ("CountDown");
	}
}
