/*
 * Shows the player's ranking in a label, updated through GameDataManger.RankingChangeEvent from
 * Start until the object is destroyed.
 */
using UnityEngine;

public class RankingLabelUI : MonoBehaviour {
	public UILabel RankingLabel;
	GameDataManger.RankingChangeEventHandler rce;
	public void SetRankingLabel(int ranking)
	{
		Debug.Log(ranking);
		if( RankingLabel != null) {
            // Without network the label shows dashes instead of the number.
            if( GameConfig.isNetWork){
                RankingLabel.text = ranking.ToString();
            } else {
                Debug.Log("没网络:" + ranking);
                RankingLabel.text = "------";
            }
		}
	}
	
	// Use this for initialization
	void Start () {
		// The delegate is kept so OnDestroy can remove the same handler.
		rce = new GameDataManger.RankingChangeEventHandler(SetRankingLabel);
		GameDataManger.RankingChangeEvent += rce;
		Debug.Log(GameConfig.isNetWork);

		// Runs after the handler is attached, so any change event it raises reaches this label.
		GameDataManger.IncreaseRanking();
	}
	
	void OnDestroy(){
		GameDataManger.RankingChangeEvent -= rce;
	}
}
