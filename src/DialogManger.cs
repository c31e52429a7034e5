/*
 * Routes home-screen button clicks, by GameObject name, to DialogUI.ShowDialog.
 */
using UnityEngine;

public class DialogManger : MonoBehaviour {
	public DialogUI dialog;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void BtnClick(GameObject obj){
		switch (obj.name) {
		case "Name":
			dialog.ShowDialog(DialogType.UpdateName);
			break;
		case "AddHp":
			// A full heart bar only shows a tip; otherwise players with jewels get the NoHeart
			// panel and those without get NoJewels.
			if(GameDataManger.CurrentPlayerInfo.Power>=GameConfig.MaxPower){
				dialog.ShowDialog(DialogType.Tips,Localization.Get("DialogHeartFull"));
			}else{
				if(GameDataManger.CurrentPlayerInfo.jewels>0){
					dialog.ShowDialog(DialogType.NoHeart);
				}else{
					dialog.ShowDialog(DialogType.NoJewels);
				}
				
			}
			break;
		case "Addbadge":
			break;
		}
	}
}
