/*
 * Timed free-heart reward. OnEnable sets the claim button from GameConfig.isRewardPower. GetReward
 * adds MaxPower hearts, clears that flag and records when the next claim opens. It then caches the
 * status, refreshes the HeartTimer and closes the dialog after 0.25 s.
 */
using UnityEngine;
using System.Collections;

public class RewardHeart : MonoBehaviour {
	public PlayerInfoUI player;
	public TipsUI tips;
	public TimerTask tt;
	public HeartTimer time;
	public UIButton getReward;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		getReward.isEnabled = GameConfig.isRewardPower;
	}
	public void  GetReward(){
		if (GameDataManger.CurrentPlayerInfo.Power <= GameConfig.LimitPower) {
						//不大于某个值才能领取
						GameDataManger.CurrentPlayerInfo.Power += GameConfig.MaxPower;
						// The grant is capped at LimitPower: with MaxPower 5, LimitPower 10 and
						// Power 7, Power becomes 12 and then 10.
						if (GameDataManger.CurrentPlayerInfo.Power > GameConfig.LimitPower) {
								GameDataManger.CurrentPlayerInfo.Power = GameConfig.LimitPower;
						}
						if (GameDataManger.CurrentPlayerInfo.Power >= GameConfig.MaxPower) {
								tt.StopCountDown ();
								tt.heartTime.text = "MAX";
						}
						var reward = new RewardModel[]{ new RewardModel (RewardType.Heart, GameConfig.MaxPower) };
						tips.ShowTips (reward);
						player.Refresh ();
						StartCoroutine (HideUI ());
						GameConfig.isRewardPower = false;
						// 过了这个时间点，就可以领取了
						if (MultiPlayersGame.TimeNow.Hour >= 12 && MultiPlayersGame.TimeNow.Hour < 14) {
								// A claim between 12:00 and 14:00 stores today's 14:00 as ticks,
								// and a claim between 19:00 and 21:00 stores 21:00; at other hours
								// nothing is stored.
								GameData.Set<long> (GameKey.RewardHeartTime.ToString (), new System.DateTime (MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 14, 0, 0).Ticks);
						} else if (MultiPlayersGame.TimeNow.Hour >= 19 && MultiPlayersGame.TimeNow.Hour < 21) {
								GameData.Set<long> (GameKey.RewardHeartTime.ToString (), new System.DateTime (MultiPlayersGame.TimeNow.Year, MultiPlayersGame.TimeNow.Month, MultiPlayersGame.TimeNow.Day, 21, 0, 0).Ticks);
						}
						// cache	
						GameDataManger.SetRewardHeartStatus (GameConfig.isRewardPower);
						time.RewardRefresh ();
						// Disables the button at once, since isRewardPower is now false.
						getReward.isEnabled = GameConfig.isRewardPower;
				} else {
				}
	}
	
	IEnumerator HideUI()
	{
		yield return new WaitForSeconds (0.25f);
		transform.parent.GetComponent<DialogUI>().Close(gameObject);
	}
}
