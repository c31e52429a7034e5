/*
 * Sets up a daily bonus entry: Start shows its amount, picks a sprite for its item type and binds
 * a handler that grants that many coins or fixed saves, and GetBonus invokes the bound handler.
 */
using UnityEngine;

public class DailyBonusItem : MonoBehaviour
{
    public enum DailyBonusItems
    {
        GoldCoins,
        FixedSave,
    }

    private delegate void addBonusHandle(int amount);

    public DailyBonusItems itemType;
    public int itemAmount = 0;
    public UILabel amountLabel;

    private addBonusHandle AddBonusHandle;

    void Start()
    {
        // An amount of 3 shows as "x3".
        amountLabel.text = string.Format("x{0}", itemAmount);
        switch (itemType)
        {
            case DailyBonusItems.GoldCoins:
                // Coins are added through GameDataManger.IncreaseCurrencyAmount.
                AddBonusHandle = new addBonusHandle(AddGoldCoins);
                GetComponent<UISprite>().spriteName = "landing_gold";
                break;
            case DailyBonusItems.FixedSave:
                AddBonusHandle = new addBonusHandle(AddFixedSaveTimes);
                GetComponent<UISprite>().spriteName = "landing_save";
                break;
            default:
                AddBonusHandle = new addBonusHandle(NullBonus);
                break;
        }
    }

    private void AddGoldCoins(int amount)
    {
        GameDataManger.IncreaseCurrencyAmount(amount);
    }

    private void AddFixedSaveTimes(int amount)
    {
        GameDataManger.IncFixedSaveCnt(amount);
    }

    private void NullBonus(int amount)
    {
        Debug.Log("Null bonus");
    }

    private void GetBonus()
    {
        // The handler is bound in Start, so this relies on Start having run first.
        AddBonusHandle.Invoke(itemAmount);
    }
}
