/*
 * Runs the multiplayer menu. On enable it plays the button tweens forward, and if another screen
 * set the static ShowSubUI (1 create, 2 join, 3 message) it opens that sub-panel, then resets the
 * value so only that one opening is affected. Opening a sub-panel activates it and, 0.25 s later,
 * scales the menu buttons and title to zero at once; HideGateUI scales them back over 0.25 s.
 * HideUI reverses the tweens and deactivates the object after 1 s, and OnDisable then reshows the
 * home page.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MultiPlayersUI : MonoBehaviour
{
    public GameObject homepagePlane;    //homepage
    public GameObject cratePlane;   //抢座界面
    public GameObject joinPlane;    //参与
    public GameObject messagePlane; //消息面板
    public TweenPosition back;       //返回按钮
    public TweenPosition create;    //抢座按钮
    public TweenPosition join;      //加入按钮
    public TweenPosition message;   //消息按钮
    public TweenRotation title;     //标题动效

    // 由安排的MultiPlayersUI页卡
    public static int ShowSubUI = 0; 

    void OnEnable()
    {
        BackKeyEvent.Register(HideUI);
        ShowUI();
        if (ShowSubUI == 1)
        {
            StartCoroutine(ShowGateUI(cratePlane));
        }
        else if (ShowSubUI == 2)
        {
            StartCoroutine(ShowGateUI(joinPlane));
        }
        else if (ShowSubUI == 3)
        {
            StartCoroutine(ShowGateUI(messagePlane));
        }
        // The value is reset even when it matched no case, so a stale request never carries over
        // to a later opening.
        ShowSubUI = 0;
    }

    void OnDisable()
    {
        BackKeyEvent.UnRegister(HideUI);
        // Drops a pending HideObject call if the object was disabled some other way before it
        // fired.
        CancelInvoke();
        homepagePlane.GetComponent<HomePageUI>().Show(true);
    }

    public void ButtonClick(GameObject button)
    {
        switch (button.name)
        {
            case "Create":
                //抢座界面
                StartCoroutine(ShowGateUI(cratePlane));
                break;
            case "Join":
                //加入界面
                StartCoroutine(ShowGateUI(joinPlane));
                break;
            case "Message":
                //消息界面
                StartCoroutine(ShowGateUI(messagePlane));
                break;
            case "Back":
                //隐藏界面，显示homepage
                HideUI();
                break;
        }
    }

    void HideObject()
    {
        gameObject.SetActive(false);
    }

    IEnumerator ShowGateUI(GameObject obj)
    {
        obj.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        // A duration of 0 hides the buttons and title at once, leaving the sub-panel on its own.
        TweenScale.Begin(create.gameObject, 0, Vector3.zero);
        TweenScale.Begin(back.gameObject, 0, Vector3.zero);
        TweenScale.Begin(join.gameObject, 0, Vector3.zero);
        TweenScale.Begin(message.gameObject, 0, Vector3.zero);
        TweenScale.Begin(title.gameObject, 0, Vector3.zero);
    }

    /// <summary>
    /// 隐藏消息界面
    /// </summary>
    public void HideGateUI()
    {
        TweenScale.Begin(create.gameObject, 0.25f, Vector3.one);
        TweenScale.Begin(back.gameObject, 0.25f, Vector3.one);
        TweenScale.Begin(join.gameObject, 0.25f, Vector3.one);
        TweenScale.Begin(message.gameObject, 0.25f, Vector3.one);
        TweenScale.Begin(title.gameObject, 0.25f, Vector3.one);
    }

    /// <summary>
    /// 隐藏UI
    /// </summary>
    public void HideUI()
    {
        create.PlayReverse();
        join.PlayReverse();
        message.PlayReverse();
        back.PlayReverse();
        title.PlayReverse();
        // The 1 s delay gives the reversed tweens time to play before deactivation triggers
        // OnDisable.
        Invoke("HideObject", 1);
    }

    public void ShowUI()
    {
        create.PlayForward();
        join.PlayForward();
        message.PlayForward();
    }
}
