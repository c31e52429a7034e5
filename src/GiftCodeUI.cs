/*
 * Lets the player redeem a 16-character gift code. It checks the length, sends the code with the
 * device id to a web service, and credits the coins and gems named in the reply through StoreUI.
 * DisableUI and EnableUI bracket each request, and isRequesting stops the back key from closing
 * the panel meanwhile. The status label falls back to a shared default text whenever the input
 * changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text.RegularExpressions;

public class GiftCodeUI : MonoBehaviour
{
    const string appID = "YOUR_APP_ID";
    const int ExchangeCodeLength = 16;
    public StoreUI storeUI;
    public UIInput uiInput;
    public UIButton btOK;
    public UIButton btClose;
    public UILabel lbInfo;

    private Collider inputCollider;
    private bool isRequesting;

    // default lbinfo text
    private static string infoText = null;

    void Awake()
    {
        // The default text is static, so it is looked up once and shared by every instance.
        if (infoText == null)
        {
            infoText = Localization.Get("DialogGiftCode");
        }

        inputCollider = uiInput.gameObject.GetComponent<BoxCollider>();
        // Pressing OK and submitting the input both lead to BtnClick, and any edit calls OnChange.
        UIEventListener.Get(btOK.gameObject).onClick = BtnClick;
        EventDelegate.Set(uiInput.onChange, OnChange);
        EventDelegate.Set(uiInput.onSubmit, OnSubmit);
    }

    void OnEnable()
    {
        lbInfo.text = infoText;
        lbInfo.color = Color.white;
        isRequesting = false;

        // The back key handler is registered only while the panel is active and is removed in
        // OnDisable.
        BackKeyEvent.Register(OnBack);
    }

    void OnBack()
    {
        if (isRequesting)
        {
            return;
        }
        // Back acts as a press of the close button by running its onClick delegates.
        EventDelegate.Execute(btClose.onClick);
    }

    void OnDisable()
    {
        BackKeyEvent.UnRegister(OnBack);
    }

    void OnChange()
    {
        // Typing after an error or a result restores the default prompt.
        if (lbInfo.text != infoText)
        {
            lbInfo.text = infoText;
            lbInfo.color = Color.white;
        }
    }

    void OnSubmit()
    {
        BtnClick( null);
    }

    void BtnClick(GameObject go)
    {
        // Empty input only resets the prompt. Any length other than 16 is rejected before a
        // request is sent.
        if (string.IsNullOrEmpty(uiInput.value))
        {
            OnChange();
            return;
        }
        if (uiInput.value.Length != ExchangeCodeLength)
        {
            lbInfo.text = Localization.Get("GiftCodeInvalid");
            lbInfo.color = Color.red;
            return;
        }
        DisableUI();
        // Started by name, with the code passed as the coroutine's one argument.
        StartCoroutine("ExchangeAysn", uiInput.value);
    }


    IEnumerator ExchangeAysn(string code)
    {
        string url = "https://giftcode.example/exchange";
        bool usePost = false;
        WWWForm wf = new WWWForm();
        // usePost is false, so the method field is always 1. WWW still sends the form as a POST
        // because form data is given.
        wf.AddField("method", usePost ? "2" : "1");
        wf.AddField("appId", appID);
        wf.AddField("deviceId",  SystemInfo.deviceUniqueIdentifier);
        wf.AddField("code", code);
        var www = new WWW(url, wf);
        yield return www;
        // On a network error the controls come back and a red message is shown, and the reply is
        // not parsed.
        if (www.error != null)
        {
            EnableUI();
            lbInfo.text = Localization.Get("GiftCodeExchangeError");
            lbInfo.color = Color.red;
            yield break;
        }
        ParseResult(www.text);
    }

    private void ParseResult(string result)
    {
        // A reply counts as a success only if it contains an image key and no ERROR text.
        if (result.Contains("ERROR") || !result.Contains("\"image\""))
        {
            EnableUI();
            lbInfo.text = Localization.Get("GiftCodeExchangeFailed");
            lbInfo.color = Color.red;
            return;
        }
        // The first quoted value after the image key holds the reward as coins-gems. For example,
        // image 100-5 gives 100 coins and 5 gems, and 100 alone gives 100 coins and 0 gems.
        var match = Regex.Match(result, "\"image\".+?\"(.+?)\"");
        if (match.Success == true)
        {
            var values = match.Groups[1].Value.Split('-');
            string str = string.Empty;
            match = Regex.Match(result, "\"des\".+?\"(.+?)\"");
            if (match.Success == true)
            {
                str = match.Groups[1].Value;
            }
            uiInput.value = string.Empty;
            lbInfo.text = str;
            lbInfo.color = Color.green;

            int nCoin = int.Parse(values[0]);
            int nCash = values.Length >= 2 ? int.Parse(values[1]) : 0;

            // The message names only the non-zero reward, and the combined text is used when both
            // are non-zero.
            if (nCoin == 0)
            {
                lbInfo.text = string.Format(Localization.Get("DialogGiftCodeGem"), nCash);
            }
            else if (nCash == 0)
            {
                lbInfo.text = string.Format(Localization.Get("DialogGiftCodeCoin"), nCoin);
            }
            else
            {
                lbInfo.text = string.Format(Localization.Get("DialogGiftCodeCoinGem"), nCoin, nCash);
            }
            storeUI.AddGoldJewels(nCoin, nCash);
        }
        EnableUI();
    }

    /// <summary>
    /// Both the input and its collider are turned off, so the input cannot take focus during the
    /// request.
    /// </summary>
    private void DisableUI()
    {
        btOK.isEnabled = false;
        btClose.isEnabled = false;
        uiInput.enabled = false;
        inputCollider.enabled = false;
        lbInfo.text = Localization.Get("GiftCodeExchanging");
        lbInfo.color = Color.yellow;
        isRequesting = true;
    }

    private void EnableUI()
    {
        btOK.isEnabled = true;
        btClose.isEnabled = true;
        uiInput.enabled = true;
        inputCollider.enabled = true;
        isRequesting = false;
    }
}
