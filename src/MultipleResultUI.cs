/*
 * Shows a two-player match result from GameConfig.curMultipleResult and credits the bet winnings
 * once per match id. The player's own value is challenger_score and the opponent's is
 * creater_score, and a larger opponent value counts as a win. Every enable rebuilds the panel, but
 * gold is added only when currMultiGameId differs from the last credited id.
 */
using UnityEngine;

public class MultipleResultUI : MonoBehaviour
{
	//0  win  1  lose 2  draw
	private int result;
	public UILabel youscore;
	public UILabel opponetscore;
	public UILabel youNotFinish;
	public UILabel opponetNotFinish;
	public UILabel gold;
	
	public GameObject BGWIN;
	public GameObject BGLOSE;
	public GameObject BGDRAW;
	
	private GUIController sceneManager;
	// The match whose result was credited, so showing the panel again pays nothing more.
	private int paidGameId;
	
	void Start()
	{
		GameObject manager = GameObject.Find("Scene Manager");
		if (manager != null)
		{
			sceneManager = manager.GetComponent<GUIController>();
		}
	}
	
	void OnEnable()
	{
		InitUI();
	}
	
	private void InitUI()
	{
		string symbol = string.Empty;
		// This is read before paidGameId is overwritten, so the comparison is against the previous
		// match id.
		bool pay = paidGameId != GameConfig.currMultiGameId;
		paidGameId = GameConfig.currMultiGameId;
		
		if (GameConfig.curMultipleResult.creater_score > GameConfig.curMultipleResult.challenger_score)
		{
			result = 0;
			symbol = "+";
			if (pay) {
            // With a bet of 50, a win adds 100 and a draw adds 50, while a loss adds nothing. The
            // label then reads "+50", "-50" or "50".
            GameDataManger.CurrentPlayerInfo.gold += GameConfig.curMultipleResult.bet * 2;
			GameDataManger.SavePlayerInfo();
			}
		}
		else if (GameConfig.curMultipleResult.creater_score < GameConfig.curMultipleResult.challenger_score)
		{
			result = 1;
			symbol = "-";
		}
		else if (GameConfig.curMultipleResult.creater_score == GameConfig.curMultipleResult.challenger_score)
		{
			result = 2;
			if (pay) {
			GameDataManger.CurrentPlayerInfo.gold += GameConfig.curMultipleResult.bet;
			GameDataManger.SavePlayerInfo();
			}
		}
		
		BGWIN.SetActive(false);
		BGLOSE.SetActive(false);
		BGDRAW.SetActive(false);
		
		switch (result)
		{
		case 0:
			BGWIN.SetActive(true);
			break;
		case 1:
			BGLOSE.SetActive(true);
			break;
		case 2:
			BGDRAW.SetActive(true);
			break;
		default:
			break;
		}
		
		// A side whose score equals GameConfig.NOT_FINISH shows its not-finished label instead of
		// the formatted time.
		if (GameConfig.curMultipleResult.challenger_score == GameConfig.NOT_FINISH)
		{
			youNotFinish.gameObject.SetActive(true);
			youscore.gameObject.SetActive(false);
		}
		else
		{
			youNotFinish.gameObject.SetActive(false);
			youscore.gameObject.SetActive(true);
			youscore.text = CommonMethod.SecondToFormatTime(GameConfig.curMultipleResult.challenger_score);
		}
		
		if (GameConfig.curMultipleResult.creater_score == GameConfig.NOT_FINISH)
		{
			opponetNotFinish.gameObject.SetActive(true);
			opponetscore.gameObject.SetActive(false);
		}
		else
		{
			opponetNotFinish.gameObject.SetActive(false);
			opponetscore.gameObject.SetActive(true);
			opponetscore.text = CommonMethod.SecondToFormatTime(GameConfig.curMultipleResult.creater_score);
		}
		
		gold.text = symbol + GameConfig.curMultipleResult.bet.ToString();
	}
}
