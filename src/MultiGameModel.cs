/*
 * Data shapes for a two-player match. MultiPlayerModel records one game from either the creator's
 * or the challenger's side, MultiPlayerAttribute carries the local player's identity, and
 * MultiPlayerInfo holds a player's moto, rider and pet setup. A model is built when a game is
 * created or joined, then FinishGame stores the local player's result and moves the status on.
 */
using System;

using LitJson;

public class MultiPlayerModel
{
	/// <summary>
	/// FinishGame reads this to decide which side's score and info to fill.
	/// </summary>
	public bool isCreater;

	public int game_id;

	/// <summary>
	/// DateTime ticks, taken from the creation time or, for a joined game, from the join response's
	/// update time.
	/// </summary>
	public long create_time;

	public int creater_image;

	public string creater_name;

	public MultiPlayerInfo creater_info;
	
	public int creater_level;

	public string creater_file;

	public int difficulty;

	public int level_id;

	public int bet;

	public int creater_score;

	public int challenger_score;

	public int challenger_image;

	public string challenger_name;

	public int challenger_level;

	public MultiPlayerInfo challenger_info;

	public string challenger_file;

	public MultiGameStatus status;

	public int finishStatus;

	public MultiPlayerModel ()
	{
	}

	public MultiPlayerModel (MultiPlayerAttribute playerAttribute, int game_id, DateTime create_time, int difficulty, int level_id, int bet, string creater_file)
	{
		this.game_id = game_id;
		this.create_time = create_time.Ticks;
		this.creater_name = playerAttribute.player_name;
		this.creater_image = playerAttribute.player_image;
		this.creater_level = playerAttribute.player_level;
		this.difficulty = difficulty;
		this.level_id = level_id;
		this.bet = bet;
		this.creater_file = creater_file;
		this.isCreater = true;
		this.status = MultiGameStatus.CREATER_CREATED;
		this.finishStatus = 0;
	}

	/// <summary>
	/// Game settings and creator fields come from the listing, the files and creator score from the
	/// join response, and the local player fills the challenger fields.
	/// </summary>
	public MultiPlayerModel (MultiPlayerAttribute playerAttribute, GameList gameList, JoinGameResponse joinGame)
	{
		this.game_id = gameList.game_id;
		this.creater_name = gameList.creater_name;
		this.creater_image = gameList.creater_image;
		this.creater_level = gameList.creater_level;
		this.creater_info = gameList.creater_info;
		this.difficulty = gameList.difficulty;
		this.level_id = gameList.level_id;
		this.bet = gameList.bet;
		this.create_time = joinGame.update_time.Ticks;
		this.creater_file = joinGame.creater_file;
		this.challenger_file = joinGame.challenger_file;
		this.creater_score = joinGame.creater_score;
		
		this.challenger_name = playerAttribute.player_name;
		this.challenger_image = playerAttribute.player_image;
		this.challenger_level = playerAttribute.player_level;
		this.isCreater = false;
		this.status = MultiGameStatus.CHALLENGER_JOINED;
		this.finishStatus = 0;
	}

	public void FinishGame (int player_score, MultiPlayerInfo player_info, bool confirmed)
	{
		if (isCreater) {
			creater_score = player_score;
			creater_info = player_info;
			if (confirmed) {
				status = MultiGameStatus.CREATER_FINISHED;
			} else {
				status = MultiGameStatus.CREATER_TIMEOUT;
			}
		} else {
			challenger_score = player_score;
			challenger_info = player_info;
			if (confirmed) {
				status = MultiGameStatus.CHALLENGER_FINISHED;
			} else {
				status = MultiGameStatus.CHALLENGER_TIMEOUT;
			}
		}
	}


	/// <summary>
	/// Maps a 1-based level_id to a 0-based site; with 20 levels per scene, levels 1 to 20 give 0
	/// and level 21 gives 1.
	/// </summary>
	public int GetSiteIndex()
	{
		return (level_id - 1) / GameConfig.levelCountInScene;
	}
}

public class MultiPlayerAttribute
{
	public int player_id;

	public int player_image;

	public string player_name;

	public int player_level;

}

[Serializable]
public class MultiPlayerInfo
{
	public int moto_id = 1;

	public int rider_id = 1;

	public int pet_id = 1;

	public int pet_level = 1;

	public MultiPlayerInfo ()
	{
	}

	public MultiPlayerInfo (int motoId, int riderId, int petId, int petLevel)
	{
		this.moto_id = motoId;
		this.rider_id = riderId;
		this.pet_id = petId;
		this.pet_level = petLevel;
	}

	/// <summary>
	/// Parses the comma text ToString writes; null or empty text keeps the defaults of 1, and fewer
	/// than four parts or a non-number throws.
	/// </summary>
	public MultiPlayerInfo (string player_info)
	{
		if(string.IsNullOrEmpty(player_info)){return;}
		string[] playerInfo = player_info.Split(',');
		this.moto_id = int.Parse(playerInfo[0]);
		this.rider_id = int.Parse(playerInfo[1]);
		this.pet_id = int.Parse(playerInfo[2]);
		this.pet_level = int.Parse(playerInfo[3]);
	}

	public override string ToString ()
	{
		return string.Format ("{0},{1},{2},{3}", moto_id, rider_id, pet_id, pet_level);
	}
}
