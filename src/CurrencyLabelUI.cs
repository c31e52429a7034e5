/*
 * Keeps a label showing the currency amount by subscribing to GameDataManger.CurrencyChangeEvent
 * in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;

public class CurrencyLabelUI : MonoBehaviour
{

    public UILabel currencyLabel;

    /// <summary>
    /// 设置标签的文字
    /// </summary>
    /// <param name="amount">金额.</param>
    public void SetCurrencyLabel(int amount)
    {
        // A label that is not assigned is skipped rather than throwing.
        if (currencyLabel != null)
        {
            currencyLabel.text = amount.ToString();
        }
    }

    GameDataManger.CurrencyChangeEventHandler cch;

    // Use this for initialization
    void Start()
    {
        // The delegate is kept in a field so OnDestroy removes the same instance it added.
        cch = new GameDataManger.CurrencyChangeEventHandler(SetCurrencyLabel);
        GameDataManger.CurrencyChangeEvent += cch;
        GameDataManger.IncreaseCurrencyAmount(0);
    }

    void OnDestroy()
    {
        GameDataManger.CurrencyChangeEvent -= cch;
    }
}
