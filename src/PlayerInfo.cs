/// <summary>
/// Plain player record of name, level, experience, currencies, power, gas and two long time values,
/// with starting defaults.
/// </summary>
public class PlayerInfo
{
	public string name = "Player";


	public int level = 1;
	public int exp = 25;
	public int gold;
	public int jewels;
	public int badge;
	public int Power = 30;
	public int gas =10;
	public long lastAddPowor; 
	public long lastQuitTime;
}
