/*
 * Moves the player's stored ranking by random steps drawn from GameConfig.rankingData: upward
 * after a result with stars, and downward after more than 12 hours between enables. GetUpRanking
 * draws the step into the shared GameConfig.playerUpRanking, and the caller picks a RankingType.
 * SetRanking then applies the step to the stored ranking and mirrors the result into
 * GameConfig.currentPlayerRanking, so the three must run in that order.
 */
using UnityEngine;

public class Ranking : MonoBehaviour
{

	public Ranking ()
	{
	}

	
	void OnEnable ()
	{
		// This always sets the network flag to true, so the decline check below runs on every
		// enable.
		CheckNetWorkConnected ();
		if (GameConfig.isNetWork) {
			CheckDownRanking ();
		}
		
		
	}
	
	public int CheckUpRankingForStar (int starCount)
	{
		//追加分数
		GameConfig.currentPlayerScore = GameDataManger.GetPlayerScore();
		if (starCount == 4) {
			GameConfig.currentPlayerScore += GameConfig.defaultStarForScore [0];
		} else if (starCount == 3) {
			GameConfig.currentPlayerScore += GameConfig.defaultStarForScore [1];
		} else if (starCount == 2) {
			GameConfig.currentPlayerScore += GameConfig.defaultStarForScore [2];
		}
		GameDataManger.SetPlayerScore(GameConfig.currentPlayerScore);
		
		//上升随机排名以及计算
		int currentPlayerRanking = GameDataManger.GetPlayRanking();
		GetUpRanking (currentPlayerRanking);
		// A step of 0 or less sets the type to Null, so SetRanking leaves the ranking alone.
		if (GameConfig.playerUpRanking > 0) {
			GameConfig.currentRankingType = RankingType.Up;
		} else {
			GameConfig.currentRankingType = RankingType.Null;
		}
		SetRanking ();
		
		return GameConfig.playerUpRanking;
	}
	
	public int CheckDownRanking ()
	{
		
		
		// DateTime.Parse throws FormatException if the stored text is not a date.
		System.DateTime lastNetWorkTime = System.DateTime.Parse( GameDataManger.GetNetWorkDateTime ());
		System.DateTime currentNetWorkTime = System.DateTime.Now;
		
		System.TimeSpan diff = currentNetWorkTime - lastNetWorkTime;
		Debug.Log("上次进入游戏时间" + lastNetWorkTime.ToString() + "   间隔：" + diff.TotalHours);
		
		// Within 12 hours of the last recorded time nothing moves; the time is still saved below,
		// so each enable restarts the 12-hour window.
		if (diff.TotalHours > 12) {
			//是否第一次进入游戏
			if(lastNetWorkTime.Equals(System.DateTime.MinValue)){
				Debug.Log("首次进入游戏");
				GameConfig.currentRankingType = RankingType.Null;
				int ranking =  GetUpRanking(GameConfig.currentPlayerRanking);
				Debug.Log("首次排名：" + ranking);
				GameDataManger.SetPlayRanking(ranking);
			}else{
				int currentPlayerRanking = GameDataManger.GetPlayRanking();
				GetUpRanking (currentPlayerRanking);
				// Here the drawn step is how far the ranking falls; SetRanking adds it.
				if (GameConfig.playerUpRanking > 0) {
					GameConfig.currentRankingType = RankingType.Down;
				} else {
					GameConfig.currentRankingType = RankingType.Null;
					
				}
				SetRanking ();
				Debug.Log(" 之前排名：" + currentPlayerRanking + " 名次下降：" + GameConfig.playerUpRanking 
						  + " 现在排名：" + GameDataManger.GetPlayRanking () + " 排名类型" + GameConfig.currentRankingType);
			}
		} else {
			GameConfig.currentRankingType = RankingType.Null;
		}
		
		GameDataManger.SetNetWorkDateTime(System.DateTime.Now.ToString());
		
		return GameConfig.playerUpRanking;
	}
	
	private void SetRanking ()
	{
		int playerCurrentRanking = GameDataManger.GetPlayRanking();
		
		switch (GameConfig.currentRankingType) {
		case RankingType.Up:
			// Rises stop at rank 1: rank 5 up by 8 gives -3, so 1 is stored, while rank 100 up by
			// 30 gives 70.
			if (playerCurrentRanking - GameConfig.playerUpRanking > 0) {
				GameDataManger.SetPlayRanking(playerCurrentRanking - GameConfig.playerUpRanking);
			} else {
				GameDataManger.SetPlayRanking(1);
				
			}
			
			break;
		case RankingType.Down:
			GameDataManger.SetPlayRanking(playerCurrentRanking + GameConfig.playerUpRanking);
			break;
		case RankingType.Null:
			break;
		}
		GameConfig.currentPlayerRanking = GameDataManger.GetPlayRanking();
	}
	
	private int GetUpRanking (int ranking)
	{
		// Each row holds bounds in columns 0 and 1 and a draw range in columns 2 and 3, with the
		// upper end excluded by Random.Range. Row 0 is special: this exact ranking draws from
		// columns 0 and 1, and any ranking at or above column 0 draws from columns 2 and 3. Rows 1
		// to 10 use half-open bands.
		if (ranking == 25000) {
			GameConfig.playerUpRanking = Random.Range (GameConfig.rankingData [0, 0], GameConfig.rankingData [0, 1]);
		} else if (ranking >= GameConfig.rankingData [0, 0]) {
			GameConfig.playerUpRanking = Random.Range (GameConfig.rankingData [0, 2], GameConfig.rankingData [0, 3]);
		} else if (ranking >= GameConfig.rankingData [1, 0] && ranking < GameConfig.rankingData [1, 1]) {
			GameConfig.playerUpRanking = Random.Range (GameConfig.rankingData [1, 2], GameConfig.rankingData [1, 3]);
		} else if (ranking >= GameConfig.rankingData [2, 0] && ranking < GameConfig.rankingData [2, 1]) {
			GameConfig.playerUpRanking = Random.Range (GameConfig.rankingData [2, 2], GameConfig.rankingData [2, 3]);
		} else if (ranking >= GameConfig.rankingData [3, 0] && ranking < GameConfig.rankingData [3, 1]) {
			GameConfig.playerUpRanking = Random.Range (GameConfig.rankingData [3, 2], GameConfig.rankingData [3, 3]);
		} else if (ranking >= GameConfig.rankingData [4, 0] && ranking < GameConfig.rankingData [4, 1]) {
			GameConfig.playerUpRanking = Random.Range (GameConfig.rankingData [4, 2], GameConfig.rankingData [4, 3]);
		} else if (ranking >= GameConfig.rankingData [5, 0] && ranking < GameConfig.rankingData [5, 1]) {
			GameConfig.playerUpRanking = Random.Range (GameConfig.rankingData [5, 2], GameConfig.rankingData [5, 3]);
		} else if (ranking >= GameConfig.rankingData [6, 0] && ranking < GameConfig.rankingData [6, 1]) {
			GameConfig.playerUpRanking = Random.Range (GameConfig.rankingData [6, 2], GameConfig.rankingData [6, 3]);
		} else if (ranking >= GameConfig.rankingData [7, 0] && ranking < GameConfig.rankingData [7, 1]) {
			GameConfig.playerUpRanking = Random.Range (GameConfig.rankingData [7, 2], GameConfig.rankingData [7, 3]);
		} else if (ranking >= GameConfig.rankingData [8, 0] && ranking < GameConfig.rankingData [8, 1]) {
			GameConfig.playerUpRanking = Random.Range (GameConfig.rankingData [8, 2], GameConfig.rankingData [8, 3]);
		} else if (ranking >= GameConfig.rankingData [9, 0] && ranking < GameConfig.rankingData [9, 1]) {
			GameConfig.playerUpRanking = Random.Range (GameConfig.rankingData [9, 2], GameConfig.rankingData [9, 3]);
		} else if (ranking >= GameConfig.rankingData [10, 0] && ranking < GameConfig.rankingData [10, 1]) {
			// Random.Range(1, 1000) yields 1 to 999, so rank 500 moves by one with chance 499/999,
			// and a rank above 999 always moves.
			if (Random.Range (1, 1000) < ranking) {
				GameConfig.playerUpRanking = 1;
			} else {
				GameConfig.playerUpRanking = 0;
			}
		}

		// If no row matched, the previous shared value is returned unchanged.
		return GameConfig.playerUpRanking;
	}
	
	public void CheckNetWorkConnected ()
	{
		GameConfig.isNetWork = true;
	}
	
	void callback (bool isOk)
	{
		GameConfig.isNetWork = isOk;
		if (isOk) {
			Debug.Log("网络连接正常");
		} else {
			Debug.Log("您的网络未链接，请稍候再试。");
		}
	}
}
