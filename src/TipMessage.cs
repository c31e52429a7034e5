/*
 * Shows a short localized message box for one second of real time, chosen either by message type
 * or by localization key with an icon prefab. Awake hides the box and subscribes ShowTip to
 * GameDataManger's tip event, OnDestroy unsubscribes it, and Update hides the box once more than 1
 * s has passed since the last show.
 */
using UnityEngine;

public enum TipMsgType {
    Buy,
    Receive,
    UnLock,
    Null,

}

public class TipMessage : MonoBehaviour {
    private GameDataManger.TipMessageEventHandler tipEvent;
    public UILabel msgLabel;
    public Transform icon;
    private float waitTime;
    private bool isShow;
    public GameObject tip;
    private GameObject iconGo;
    
    public void ShowTip(TipMsgType type) {
        string msg = string.Empty;
        switch(type) {
            case TipMsgType.Buy:
                msg = Localization.Get("BuySuccess");
                break;
            case TipMsgType.Receive:
                msg = Localization.Get("ReceiveSuccess");
                break;
            case TipMsgType.UnLock:
                msg = Localization.Get("UnLockSuccess");
                break;
            // The Null type still shows the box, with empty text.
            case TipMsgType.Null:
                msg = string.Empty;
                break;
        }
        // Each call restarts the one-second timer, so a new tip extends the display.
        waitTime = Time.realtimeSinceStartup;
        msgLabel.text = msg;
        tip.SetActive(true);
        isShow = true;
    }

    public void ShowTip(string msgKey, GameObject go) {
        waitTime = Time.realtimeSinceStartup;
        msgLabel.text = Localization.Get(msgKey);
        // Any earlier icon copy is destroyed first, so only one icon sits under icon. The new copy
        // is reset to local origin, identity rotation and unit scale.
        if (iconGo != null) Destroy(iconGo);
        iconGo = Instantiate(go) as GameObject;
        iconGo.transform.parent = icon;

        iconGo.transform.localPosition = Vector3.zero;
        iconGo.transform.localRotation = Quaternion.identity;
        iconGo.transform.localScale = Vector3.one;
        tip.SetActive(true);
        isShow = true;
    }

     void Awake() {
         tip.SetActive(false);
        tipEvent = new GameDataManger.TipMessageEventHandler(ShowTip);
        GameDataManger.TipMessageEvent += tipEvent;
    }

    void OnDestroy() {
        GameDataManger.TipMessageEvent -= tipEvent;
    }


    void Update() {
        if(isShow && Time.realtimeSinceStartup - waitTime > 1.0f) {
            isShow = false;
            tip.SetActive(false);
        }
    }
}
