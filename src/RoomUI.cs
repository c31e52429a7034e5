/*
 * Shows one joinable multiplayer game in a room list and handles its Challenge button. InitData
 * copies the game, scene and level ids from a GameList entry, fills the labels, and finds the
 * dialog and home page by climbing fixed numbers of parents. Challenge checks the version flag,
 * gold and power in turn. It then chains JoinGame, DownloadFile and ConfirmJoin callbacks, and
 * charges the player and loads gameplay only after all three succeed.
 */
using UnityEngine;

public class RoomUI : MonoBehaviour {

	public UISprite icon;
	public UILabel name;
	public UILabel level;
	public UILabel site;
	public UILabel diffculity;
	public UILabel coins;

	private int game_id;
	private int scene_id;
	private int level_id;
	private DialogUI dialog;
	private HomePageUI homePageUI;
	private bool isNewVersion;

	public void InitData(GameList gameItem, bool isNewVersion)
	{
		this.game_id = gameItem.game_id;
		this.scene_id = gameItem.scene_id;
		this.level_id = gameItem.level_id;
		this.isNewVersion = isNewVersion;

		// An out-of-range creator icon index is replaced with 0 in the passed entry itself, so the
		// sprite lookup stays in bounds.
		if (gameItem.creater_image < 0 || gameItem.creater_image >= GameConfig.multiPlayersIcon.Length)
			gameItem.creater_image = 0;
		icon.spriteName = GameConfig.multiPlayersIcon[gameItem.creater_image];
		name.text = gameItem.creater_name;
		level.text = "lv." + gameItem.creater_level;
		// When scene_id has no site entry, the site label keeps whatever text it had.
		if (gameItem.scene_id < GameConfig.multiplayerSite.Length)
			site.text = Localization.Get(GameConfig.multiplayerSite[gameItem.scene_id]);
		diffculity.text = Localization.Get(GameConfig.multiplayerDifficulty[gameItem.difficulty]);
		coins.text = gameItem.bet.ToString();
		
		
		// The button's normal sprite name is taken from a localization key, so each language can
		// supply its own sprite.
		transform.FindChild("Challenge").GetComponent<UIButton>().normalSprite = Localization.Get("MessageChallenge");
		
		// These fixed parent depths tie the row to the list's hierarchy; reparenting the row
		// breaks both lookups.
		dialog = transform.parent.parent.parent.parent.GetComponent<JoinGameUI>().dialog;
		homePageUI = transform.parent.parent.parent.parent.parent.parent.GetComponent<HomePageUI>();
	
	}

	public void BtnClick(GameObject obj){
		switch (obj.name) 
		{
			case "Challenge":
				Challenge(obj);
				break;
		}
	}

	private void ShowStore(){
		homePageUI.ButtonClick ("Store");
	}
	
	private void Challenge(GameObject obj)
	{
		// A game flagged as needing a newer version only offers a trip to the store page.
		if (isNewVersion) {
			dialog.ShowDialog(DialogType.Confim, Localization.Get("MultiPlayerNewVersionRequired"), null, delegate {
				UpdateUI.GotoMarket();
			}, null);
			return;
		}
		// The bet is parsed back from the label, which InitData filled from gameItem.bet.
		int bet = int.Parse(coins.text);
		if (GameDataManger.CurrentPlayerInfo.gold < bet) {
			dialog.ShowDialog(DialogType.Confim, Localization.Get("DialogGoldNotEnough"), null, ShowStore, null);
			return;
		}
		if (GameDataManger.CurrentPlayerInfo.Power < GameConfig.powerCostForPerMultipleGame)
		{
			dialog.ShowDialog(DialogType.NoHeart, null, null, null, null);
			return;
		}
		
		dialog.ShowDialog(DialogType.Wait, Localization.Get("DialogWaitJoin"), null, null, null);
		MultiPlayersGame.JoinGame(game_id, delegate(int err_code, string creater_file) {
			if (err_code != 0) {
				dialog.CloseDialog(DialogType.Wait);
				// On a join conflict the button is disabled so this row cannot be challenged
				// again.
				if (err_code == RacingNetworkHelper.OPERATE_REMOTE_JOIN_CONFLICT)
					obj.GetComponent<UIButton>().isEnabled = false;
				return;
			}
			MultiPlayersGame.DownloadFile(creater_file, delegate(int err_code3) {
				if (err_code3 != 0) {
					// A failed download is reported back as a declined join before the wait dialog
					// closes.
					MultiPlayersGame.ConfirmJoin(game_id, false);
					dialog.CloseDialog(DialogType.Wait);
					return;
				}
				MultiPlayersGame.ConfirmJoin(game_id, true,
					delegate(int err_code2) {
						if (err_code2 != 0) {
							dialog.CloseDialog(DialogType.Wait);
							return;
						}
						// Gold and power are deducted only here, after the server confirmed, so
						// every earlier failure costs nothing.
						GameDataManger.CurrentPlayerInfo.gold -= bet;
						GameDataManger.CurrentPlayerInfo.Power -= GameConfig.powerCostForPerMultipleGame;
						GameDataManger.SavePlayerInfo();
						MissionController.JoinMultiGame();
						GameConfig.currMultiGameId = game_id;
						SceneManager.gameMode = SceneMode.MultipleGame;
						GameConfig.currentLevel = level_id;
						LoadingSceneManager.LoadGamePlay(0);
					}
				);
			});
		});
	}
}
