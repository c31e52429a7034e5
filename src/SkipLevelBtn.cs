/*
 * Sells a skip of the current level for a jewel price, shown as "x" followed by the price. A click
 * with enough jewels deducts and saves them, unlocks the next level and loads it; otherwise it
 * opens the store.
 */
using UnityEngine;

public class SkipLevelBtn : MonoBehaviour
{
    public UILabel priceLabel;
    public int price = 100;

	void Start ()
	{
		priceLabel.text = "x" + price.ToString();
	}
	
	void OnClick ()
	{
        GUIController sceneManager = null;
        GameObject uiObject = GameObject.Find("Scene Manager");
        if (uiObject != null)
            sceneManager = uiObject.GetComponent<GUIController>();

        if (GameDataManger.CurrentPlayerInfo.jewels >= price)
        {
            GameDataManger.CurrentPlayerInfo.jewels -= price;
            GameDataManger.SavePlayerInfo();
            GameDataManger.UnlockLevel(GameConfig.currentLevel + 1);
            if (sceneManager != null)
                sceneManager.LoadNextLevel();
        }
        else
        {
            sceneManager.OpenStore();
            return;
        }
	}
}
