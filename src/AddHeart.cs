/*
 * Sells missing hearts (Power) for jewels, one jewel per heart. OnEnable works out the price and
 * the label text each time the panel opens. RecoveryHeart then spends the jewels and caps Power at
 * GameConfig.MaxPower, stopping the refill countdown once the bar is full. Finally it refreshes
 * the player panel, saves and closes itself through the DialogUI on its parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddHeart : MonoBehaviour {

	public UILabel jewelValue;
	public UILabel desc;
	public PlayerInfoUI playerInfo;
	public TimerTask tt;
	/// <summary>
	/// Number of hearts to buy and also the jewel cost; set by OnEnable and spent by RecoveryHeart.
	/// </summary>
	private int heart;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void RecoveryHeart(){
		if (GameDataManger.CurrentPlayerInfo.jewels > 0 && GameDataManger.CurrentPlayerInfo.jewels >= heart) {
			GameDataManger.CurrentPlayerInfo.jewels -= heart;
			GameDataManger.CurrentPlayerInfo.Power += heart;
			if(GameDataManger.CurrentPlayerInfo.Power>GameConfig.MaxPower){
				GameDataManger.CurrentPlayerInfo.Power=GameConfig.MaxPower;
			}
			Dictionary<string,string> data = new Dictionary<string,string> ();
			data.Add("Cost_on","BuyHeart");
			UmengInterface.TrackEvent(UmengEvent.jewels_cost,data);
			// stop timer once Power is full
			if(GameDataManger.CurrentPlayerInfo.Power>=GameConfig.MaxPower){
				tt.StopCountDown();
				tt.heartTime.text = "MAX";
			}
		}else if(GameDataManger.CurrentPlayerInfo.jewels == 0){
			// redirect store
			this.transform.parent.parent.parent.GetComponent<HomePageUI>().ButtonClick("Store"); 
		}else{
			// With fewer jewels than the price, every remaining jewel becomes one heart and the
			// balance drops to zero.
			GameDataManger.CurrentPlayerInfo.Power += GameDataManger.CurrentPlayerInfo.jewels;
			GameDataManger.CurrentPlayerInfo.jewels=0;
		}
		// Refresh, save and close run on every branch, including after the store redirect.
		playerInfo.Refresh();
		GameDataManger.SavePlayerInfo();
		transform.parent.GetComponent<DialogUI>().Close(gameObject);
	}

	void OnEnable () {
		if (GameDataManger.CurrentPlayerInfo.Power > 0) {
			// The price is the shortfall to MaxPower, capped at the jewels held: with MaxPower 5,
			// Power 2 and 1 jewel, heart is 3 and then 1.
			heart = GameConfig.MaxPower - GameDataManger.CurrentPlayerInfo.Power;
			if(heart>GameDataManger.CurrentPlayerInfo.jewels){
				heart = GameDataManger.CurrentPlayerInfo.jewels;
			}
		} else {
			// At zero or less Power the full MaxPower is priced, without the jewel cap.
			heart = GameConfig.MaxPower;
		}
		if(GameDataManger.CurrentPlayerInfo.jewels>0){
			desc.text=Localization.Get("DialogEmptyHeart");
		}else{
			desc.text=Localization.Get("DialogEmptyJewelExchangeHeart");
		}
		jewelValue.text = heart.ToString ();
	}
}
