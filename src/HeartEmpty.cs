/*
 * Panel shown when hearts run out. OnEnable prices the missing hearts at one jewel each. BtnClick
 * handles three buttons: resuming, switching to the multiplayer screen, or buying hearts. The
 * panel closes through the DialogUI on its parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeartEmpty : MonoBehaviour {
	public UILabel jewelValue;
	public PlayerInfoUI playerInfo;
	public TimerTask tt;
	private int heart;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		if (GameDataManger.CurrentPlayerInfo.Power > 0) {
			// Unlike AddHeart, the price here is not capped at the jewels held, so AddHeartOK can
			// reach the partial-purchase branch.
			heart = GameConfig.MaxPower - GameDataManger.CurrentPlayerInfo.Power;
		} else {
			heart = GameConfig.MaxPower;
		}
		jewelValue.text = heart.ToString ();
	}

	public void BtnClick(GameObject obj)
	{
		switch (obj.name) {
		case "Resume":
		{
			LoadingSceneManager.LoadGamePlay(6);
			break;
		}
			
		case "MultiPlayers":
		{
			transform.parent.GetComponent<DialogUI>().Close(gameObject);
			Transform parent = this.transform.parent.parent.parent;			
			// Set before HomePageUI opens MultiPlayers, so the value is in place when that screen
			// opens.
			MultiPlayersUI.ShowSubUI = 1;			
			parent.GetComponent<HomePageUI>().ButtonClick("MultiPlayers");

			break;
		}
		case "AddHeartOK":
		if (GameDataManger.CurrentPlayerInfo.jewels >= heart) {
						// With Power at 0 or more, the purchase lands exactly on MaxPower (Power 2
						// of 5 buys 3), which is why the timer is stopped without a further check.
						GameDataManger.CurrentPlayerInfo.jewels -= heart;
						GameDataManger.CurrentPlayerInfo.Power += heart;
						if(GameDataManger.CurrentPlayerInfo.Power>GameConfig.MaxPower){
							GameDataManger.CurrentPlayerInfo.Power=GameConfig.MaxPower;
						}
						// stop timer
						tt.StopCountDown();
						tt.heartTime.text = "MAX";
						playerInfo.Refresh();
						Dictionary<string,string> data = new Dictionary<string,string> ();
						data.Add("Cost_on","BuyHeart");
						UmengInterface.TrackEvent(UmengEvent.jewels_cost,data);
				} else if (GameDataManger.CurrentPlayerInfo.jewels == 0) {
						// redirect store
						this.transform.parent.parent.parent.GetComponent<HomePageUI>().ButtonClick("Store");
				} else {
						// With too few jewels, all of them become hearts and the balance drops to
						// zero.
						GameDataManger.CurrentPlayerInfo.Power += GameDataManger.CurrentPlayerInfo.jewels;
						GameDataManger.CurrentPlayerInfo.jewels = 0;
				}
				transform.parent.GetComponent<DialogUI>().Close(gameObject);
				break;
		}
	}
}
