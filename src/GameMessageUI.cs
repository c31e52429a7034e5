/*
 * Shows the player's profile and two lists of multiplayer games. Awake turns the parents of the
 * two room templates into list containers. refresh queries MultiPlayersGame behind a wait dialog;
 * when games changed, it rebuilds whichever list is visible and sets hasChanged so that OnDisable
 * saves. UpdateListView1 lists games whose status is CHALLENGER_FINISHED and UpdateListView2 lists
 * the rest. AddCoin credits gold and starts an animation that Update runs up the coin label.
 */
using UnityEngine;

public class GameMessageUI : MonoBehaviour {

	public DialogUI dialog;
	public UISprite playerIcon;
	public GameObject room;
	public GameObject room2;
	public UILabel name;
	public UILabel coins;
	public UILabel level;
	public UISlider exp;

	public UIToggle played;
	public UIToggle notPlayed;

	/// <summary>
	/// The containers are the templates' parents, so each template is one of their children and is
	/// reused as a list row.
	/// </summary>
	private GameObject roomList;
    private GameObject roomList2;

	/// <summary>
	/// Set when a query returned updates; OnDisable saves the games and clears it.
	/// </summary>
	private bool hasChanged = false;
	private bool increaseCoin = false;
	private int realCoinCount = 0;
	/// <summary>
	/// Coin value the label is animating through; realCoinCount is the target and diffCount the gap
	/// when the animation started.
	/// </summary>
	private float currCoinCount = 0.0f;
	private float diffCount = 0;

	void Awake()
	{
		roomList=room.transform.parent.gameObject;
		room.SetActive (false);
        roomList2 = room2.transform.parent.gameObject;
        room2.SetActive(false);
	}

	void Back()
	{
		gameObject.SetActive(false);
	}
	
	void OnEnable()
	{	
		BackKeyEvent.Register (Back);

		// Resetting here drops any unfinished coin animation from an earlier opening.
		currCoinCount = GameDataManger.CurrentPlayerInfo.gold;
		increaseCoin = false;
		name.text=GameDataManger.CurrentPlayerInfo.name;
		coins.text=GameDataManger.CurrentPlayerInfo.gold.ToString();
		level.text="lv."+GameDataManger.CurrentPlayerInfo.level;
		// The float cast gives the slider a fraction; integer division would give 0 until the
		// level is complete.
		exp.value=(float)GameDataManger.CurrentPlayerInfo.exp/GameDataManger.GetPlayerLevelupExp();
		playerIcon.spriteName = "tx_"+GameConfig.playerIndex;
	}

	void OnDisable()
	{
		BackKeyEvent.UnRegister (Back);
		// Closing this panel also hides the gate UI in the parent MultiPlayersUI.
		transform.parent.GetComponent<MultiPlayersUI> ().HideGateUI ();

		if (hasChanged) {
			MultiPlayersGame.SaveChange();
			hasChanged = false;
		}

		PlayerInfoUI.RefreshUI();
	}

	void ShowDialog()
	{
		dialog.ShowDialog (DialogType.Wait, Localization.Get ("DialogWaitMessage"));
	}

	void HideDialog()
	{
		dialog.CloseDialog (DialogType.Wait);
	}

	public void BtnClick(GameObject obj)
	{
		switch (obj.name) {
		case "Back":
		{
			Back();
			break;
		}
		case "Refresh":
		{
			refresh();
			break;
		}
		case "Create":
		{
			CreateGame(obj);
			break;
		}
		case "Played":
		{
			// Rebuilds only when the clicked toggle ends up selected.
			if(played.value)
				UpdateListView1();
			break;
		}
		case "NotPlayed":
		{
			if(notPlayed.value)
				UpdateListView2();
			break;
		}
		}
	}

	private int getSelectedIndex(UIPopupList popupList)
	{
		// Returns the index of the popup's current value, or 0 when the value is not among its
		// items.
		for (int i=0; i<popupList.items.Count; i++) {
			if (popupList.items[i] == popupList.value) {
				return i;
			}			
		}
		return 0;
	}

	private void refresh()
	{		
		ShowDialog();
		MultiPlayersGame.QueryGame ((int err_code,int updateCount)=>{
			if (err_code == 0) {
				HideDialog();				
				if (updateCount > 0) {
					hasChanged = true;
					// Only the visible list is rebuilt; the other one is rebuilt when its toggle
					// is chosen.
					if (roomList.activeInHierarchy) {
						UpdateListView1 ();
					} else if(roomList2.activeInHierarchy){
                        UpdateListView2();
                    }					
				}
			}else{
				HideDialog();
			}
		});		
	}
	
	private void CreateGame(GameObject obj)
	{
		// Closes this panel first, then forwards the clicked button to MultiPlayersUI.
		Back ();
		transform.parent.GetComponent<MultiPlayersUI>().ButtonClick(obj);
	}

	private void UpdateListView1()
	{
		var gameModels = MultiPlayersGame.MultiPlayerModels;
		if (gameModels == null) {
			return;
		}
		int realSize = 0;
		foreach (var item in gameModels.Values) {
			// filter canceled game
			if(item.status== MultiGameStatus.CHALLENGER_FINISHED){
				realSize++;
			}
		}		
		// Adds copies of the template until there is one row per game; existing rows, the template
		// included, are reused.
		for (int i = roomList.transform.childCount; i<realSize; ++i) {
			GameObject listItem = Instantiate(room) as GameObject;
			listItem.transform.parent = roomList.transform;
			// Setting transform.parent keeps world scale, so local scale is reset to one
			// afterwards.
			listItem.transform.localScale = Vector3.one;
		}
		int j = 0;
		foreach (var item in gameModels.Values) {
			// filter canceled game
			if(item.status== MultiGameStatus.CHALLENGER_FINISHED){
				var game = roomList.transform.GetChild(j++);
				// Names count down from realSize-1: with 3 games the rows become item002, item001
				// and item000.
				game.name=string.Format("item{0:D3}",realSize-j);
				game.gameObject.SetActive(true);
				game.GetComponent<GameResultUI>().InitData(item);
			}
		}
		// Rows left over from a longer earlier list are hidden rather than destroyed.
		for (int i=j; i<roomList.transform.childCount; i++) {
			roomList.transform.GetChild(i).gameObject.SetActive(false);
		}
	
		roomList.GetComponent<UIGrid> ().Reposition ();
		roomList.GetComponent<UIGrid> ().ConstrainWithinPanel ();
	}

    private void UpdateListView2()
    {
        var gameModels = MultiPlayersGame.MultiPlayerModels;
        if (gameModels == null) {
			return;
		}
		int realSize = 0;
		foreach (var item in gameModels.Values) {
			// filter challenger_finished info.
			if(item.status!= MultiGameStatus.CHALLENGER_FINISHED){
				realSize++;
			}
		}
		// Same row reuse as in UpdateListView1, applied to the second container.
		for (int i = roomList2.transform.childCount; i<realSize; ++i) {
			GameObject listItem = Instantiate(room2) as GameObject;
			listItem.transform.parent = roomList2.transform;
			listItem.transform.localScale = Vector3.one;
		}
		int j = 0;
		foreach (var item in gameModels.Values) {
			// filter challenger_finished info
			if(item.status != MultiGameStatus.CHALLENGER_FINISHED){
				var game = roomList2.transform.GetChild(j++);
				game.name=string.Format("item{0:D3}",realSize-j);
				game.gameObject.SetActive(true);
				game.GetComponent<GameResultUI>().InitData(item);
			}
		}
		for (int i=j; i<roomList2.transform.childCount; i++) {
			roomList2.transform.GetChild(i).gameObject.SetActive(false);
		}
       
        roomList2.GetComponent<UIGrid>().Reposition();
        roomList2.GetComponent<UIGrid>().ConstrainWithinPanel();
    }
	
	public void AddCoin(int coinNum)
	{
		GameDataManger.CurrentPlayerInfo.gold += coinNum;
		GameDataManger.SavePlayerInfo ();		
		realCoinCount = GameDataManger.CurrentPlayerInfo.gold;
		int current = int.Parse (coins.text);		
		if (current > currCoinCount) { // fix bug there has two value of coin, one is from local, while another one is from online
			currCoinCount = current;
		}
		// Animates only when the target is above the starting value; otherwise the label is left
		// as it is.
		if (currCoinCount < realCoinCount) {			
			diffCount = realCoinCount - currCoinCount;
			increaseCoin = true;
		}
		AudioClips.Instance.playGold ();
	}
	
	void Update()
	{
		if (increaseCoin) {
			// Advances by half the starting gap per second, so any gain takes about two seconds:
			// from 100 to 300 the gap is 200 and the counter climbs 100 per second.
			currCoinCount += diffCount * Time.deltaTime * 0.5f;
			if(currCoinCount>=realCoinCount)
			{
				// Snaps to the exact target so the last frame's overshoot is never shown.
				coins.text=realCoinCount.ToString();
				increaseCoin=false;
			}
			else
			{
				coins.text=((int)currCoinCount).ToString();
			}
		}							
	}
}
