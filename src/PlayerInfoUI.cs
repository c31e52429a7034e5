/*
 * Keeps a set of NGUI labels, a sprite and a slider in step with the current player's name, gold,
 * jewels, power, level, experience and avatar. Enabling makes the component the static instance
 * and refreshes at once. Disabling clears the instance only if it is still this one, so a newer
 * enabled copy is not dropped. Other code calls RefreshUI, which does nothing while no copy is
 * enabled.
 */
using UnityEngine;

public class PlayerInfoUI : MonoBehaviour
{
    public UILabel name;
    public UILabel createName;
    public UILabel joinName;
    public UILabel messageName;
    public UILabel coins;
    public UILabel jewel;
    public UILabel heart;
    public UILabel level;
    public UILabel createCoins;
    public UILabel joinCoins;
    public UILabel messageCoins;
    public UISprite playerIcon;
    public UISlider exp;

    /// <summary>
    /// The last enabled copy; RefreshUI reaches the widgets through it.
    /// </summary>
    private static PlayerInfoUI instance;

	void OnDisable()
	{
        if (instance == this) instance = null;
	}
	
	void OnEnable () {
		instance = this;
		Refresh();
	}

    public static void RefreshUI()
    {
        if (instance != null)
        {
            instance.Refresh();
        }
    }

    public void Refresh() {

        // Each widget is written only while it is active in the hierarchy; a hidden one keeps its
        // old value until a Refresh after it is shown.
        if (name.gameObject.activeInHierarchy)
        {
            name.text = GameDataManger.CurrentPlayerInfo.name;
        }

        if (createName.gameObject.activeInHierarchy)
        {
            createName.text = GameDataManger.CurrentPlayerInfo.name;
        }
        if (joinName.gameObject.activeInHierarchy)
        {
            joinName.text = GameDataManger.CurrentPlayerInfo.name;
        }
        if (messageName.gameObject.activeInHierarchy)
        {
            messageName.text = GameDataManger.CurrentPlayerInfo.name;
        }
        if (coins.gameObject.activeInHierarchy)
        {
            coins.text = GameDataManger.CurrentPlayerInfo.gold.ToString();
        }
        if (jewel.gameObject.activeInHierarchy)
        {
            jewel.text = GameDataManger.CurrentPlayerInfo.jewels.ToString();
        }
        if (heart.gameObject.activeInHierarchy)
        {
            // Shows current over maximum: Power 3 with MaxPower 5 gives "3/5".
            heart.text = GameDataManger.CurrentPlayerInfo.Power + "/" + GameConfig.MaxPower;
        }
        if (playerIcon.gameObject.activeInHierarchy)
        {
            // Builds the avatar sprite name from the chosen rider: playerIndex 2 gives "tx_2".
            playerIcon.spriteName = "tx_" + GameConfig.playerIndex;
        }
        if (level.gameObject.activeInHierarchy)
        {
            level.text = "lv." + GameDataManger.CurrentPlayerInfo.level;
        }
        if (exp.gameObject.activeInHierarchy)
        {
            // The float cast stops integer division: exp 30 over a level-up need of 120 gives
            // 0.25, not 0.
            exp.value = (float)GameDataManger.CurrentPlayerInfo.exp / GameDataManger.GetPlayerLevelupExp();
        }
        if (createCoins.gameObject.activeInHierarchy)
        {
            createCoins.text = GameDataManger.CurrentPlayerInfo.gold.ToString();
        }
        if (joinCoins.gameObject.activeInHierarchy)
        {
            joinCoins.text = GameDataManger.CurrentPlayerInfo.gold.ToString();
        }
        if (messageCoins.gameObject.activeInHierarchy)
        {
            messageCoins.text = GameDataManger.CurrentPlayerInfo.gold.ToString();
        }
    }
}
