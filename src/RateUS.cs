/*
 * Rewards rating the game. RateUs grants 200 jewels with a tip, refreshes the player panel and
 * closes the dialog. It then stores RateUsStatus as false and saves before opening
 * GameConfig.rateURL.
 */
using UnityEngine;
using System.Collections;

public class RateUS : MonoBehaviour {

	public TipsUI tips;
	public PlayerInfoUI player;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void RateUs(){
		var reward = new RewardModel[]{ new RewardModel(RewardType.Jewel,200)};
		tips.ShowTips(reward);
		
		GameDataManger.CurrentPlayerInfo.jewels += 200;
		player.Refresh ();
		transform.parent.GetComponent<DialogUI>().Close(gameObject);
		GameData.SetBool (GameKey.RateUsStatus.ToString (), false);
		// The save happens before OpenURL, which can send the app to the background.
		GameData.Save (false);
		Application.OpenURL (GameConfig.rateURL);
	}

	IEnumerator HideUI()
	{		
		yield return new WaitForSeconds (0.25f);
		transform.parent.GetComponent<DialogUI>().CloseDialog(DialogType.RateUs);
		yield return new WaitForSeconds (0.25f);
		TweenScale.Begin (gameObject, 0.25f, Vector3.zero);
		yield return new WaitForSeconds (0.25f);
		gameObject.SetActive (false);
		transform.parent.GetComponent<DialogUI>().CloseDialog(DialogType.RateUs);
	}
}
