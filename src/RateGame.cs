/*
 * Opens the rating page and rewards the visit. The first time grants 2 × saveCost coins and sets a
 * flag; later times raise the rate prompt counter instead.
 */
using UnityEngine;

public class RateGame : MonoBehaviour
{
	public GameObject bonusPrompt;				//提示面板
	
	public void SetBonusPrompt(bool show)
	{
		bonusPrompt.SetActive(show);			//显示或隐藏评价提示的面板
	}
	
	
	public void OpenRateURL()
	{
		Debug.Log ("Opening: " + GameConfig.rateURL); 
		Application.OpenURL(GameConfig.rateURL);
		
		if (!GameDataManger.GetBonusReceivedFlag())
		{
			Debug.Log("TalkingData 评价奖励" + 2*GameConfig.saveCost);
			GameDataManger.SetBonusReceivedFlag();
			GameDataManger.IncreaseCurrencyAmount(2*GameConfig.saveCost);		//增加金币
		} else {
			// Integer division: a count of 12 adds 10 + 2 = 12.
			int frequency = GameDataManger.GetRateUICounter();
			GameDataManger.IncRateUICounter(10 + frequency / 5);		//设置为上次的值 + 10 + 当前的次数/5  每检查一次，累加1，当达到这个值（上次的值 + 10 + 当前的次数/5）时， 再次弹出提示 
		}
	}
}
