/*
 * Controls a settings panel: it pops in with a 0.25 s scale tween and enables the replay and level
 * buttons according to SceneManager.gameMode. It then loads the music, sound, vibrate and
 * control-mode flags from GameData into GameConfig and shows them on the buttons. Each toggle
 * click flips its flag, updates the button, and saves straight away. Both the back key and the
 * Back button scale the panel out and then deactivate it, after which OnDisable unregisters the
 * key handler and calls Show(false) on the home page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SettingUI : MonoBehaviour
{

    public GameObject homepagePlane;
    public UIButton musicBtn;
    public UIButton soundBtn;
    public UIButton vibrateBtn;
    public GameObject chooseBtn;
    void Back(){
        StartCoroutine(HideUI());
    }
	void OnEnable()
	{
        BackKeyEvent.Register(Back);
		TweenScale.Begin(gameObject, 0.25f, Vector3.one);
		Transform replayTransform = transform.FindChild("btnReplay");
		Transform levelTransform = transform.FindChild("btnLevel");
		// Endless and chest modes enable both buttons. Campaign and demo enable replay with a
		// "result_video" background and disable the level button. Any other mode disables both.
		if (replayTransform != null)
		{
			if((SceneManager.gameMode == (int)SceneManager.GameMode.ENDLESS)
                || (SceneManager.gameMode == (int)SceneManager.GameMode.CHEST))
			{
				replayTransform.GetComponent<UIButton>().isEnabled = true;
				levelTransform.GetComponent<UIButton>().isEnabled = true;
			}
			else if((SceneManager.gameMode == (int)SceneManager.GameMode.CAMPAIGN)
                || (SceneManager.gameMode == (int)SceneManager.GameMode.DEMO))
			{
				replayTransform.GetComponent<UIButton>().isEnabled = true;
				replayTransform.FindChild("Background").GetComponent<UISprite>().spriteName = "result_video";
				levelTransform.GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				replayTransform.GetComponent<UIButton>().isEnabled = false;
				levelTransform.GetComponent<UIButton>().isEnabled = false;
			}
		}
		
        InitUI();
		
	}
	
	void OnDisable()
	{
        BackKeyEvent.UnRegister(Back);
        if (homepagePlane != null)
        {
            homepagePlane.GetComponent<HomePageUI>().Show(false);
        }
	}

    /// <summary>
    /// Waits for the same 0.25 s as the scale-out tween before deactivating, so the panel shrinks
    /// visibly before it disappears.
    /// </summary>
    private IEnumerator HideUI()
    {
        TweenScale.Begin(gameObject, 0.25f, Vector3.zero);
        yield return new WaitForSeconds(0.25f);
        gameObject.SetActive(false);
    }

    private void InitUI()
    {
        // The current GameConfig value is passed as the default, so a key that has never been
        // saved keeps the value already in memory.
        GameConfig.isMusic = GameData.GetBool(GameKey.GameMusic.ToString(), GameConfig.isMusic);
        GameConfig.isSound = GameData.GetBool(GameKey.GameSound.ToString(), GameConfig.isSound);
        GameConfig.isVibrate = GameData.GetBool(GameKey.GameVibrate.ToString(), GameConfig.isVibrate);
        GameConfig.isTouch = GameData.GetBool(GameKey.GameControl.ToString(), GameConfig.isTouch);
        musicBtn.normalSprite = GameConfig.isMusic ? "on" : "off";
        soundBtn.normalSprite = GameConfig.isSound ? "on" : "off";
        vibrateBtn.normalSprite = GameConfig.isVibrate ? "on" : "off";
        // Places the choice marker instantly (duration 0): x = -31 under the left/right option, x
        // = 128 under touch.
        if (!GameConfig.isTouch)
        {
            TweenPosition.Begin(chooseBtn, 0, new Vector3(-31, -19.79f,0));
        }
        else
        {
            TweenPosition.Begin(chooseBtn, 0, new Vector3(128, -19.79f, 0));
        }
    }
    void Start()
    {
        
    }
	
	void Update()
	{
		
	}
	
    public void ButtonClick(GameObject button)
    {
        switch (button.name)
        {
            case "MusicOn":
                GameConfig.isMusic = !GameConfig.isMusic;
                musicBtn.normalSprite = GameConfig.isMusic ? "on" : "off";
                GameData.SetBool(GameKey.GameMusic.ToString(), GameConfig.isMusic);
                GameData.Save(false);
                break;
            case "SoundOn":
                GameConfig.isSound = !GameConfig.isSound;
                soundBtn.normalSprite = GameConfig.isSound ? "on" : "off";
                GameData.SetBool(GameKey.GameSound.ToString(), GameConfig.isSound);
                GameData.Save(false);

                // Besides saving the flag, sets NGUI's global sound volume to 1 or 0 so the change
                // applies at once.
                NGUITools.soundVolume = GameConfig.isSound ? 1 : 0;
                break;
            case "VibrateOn":
                GameConfig.isVibrate = !GameConfig.isVibrate;
                vibrateBtn.normalSprite = GameConfig.isVibrate ? "on" : "off";
                GameData.SetBool(GameKey.GameVibrate.ToString(), GameConfig.isVibrate);
                GameData.Save(false); 
                break;
            // The two control options only act when they change the mode. Each one slides the
            // marker over 0.25 s and saves the new value.
            case "LeftAndRight":
                if (GameConfig.isTouch)
                {
                    GameConfig.isTouch = false;
                    TweenPosition.Begin(chooseBtn, 0.25f, new Vector3(-31, -19.79f, 0));
                    GameData.SetBool(GameKey.GameControl.ToString(), GameConfig.isTouch);
                    GameData.Save(false); 
                }
                break;
            case "Touch":
                if (!GameConfig.isTouch)
                {
                    GameConfig.isTouch = true;
                    TweenPosition.Begin(chooseBtn, 0.25f, new Vector3(128, -19.79f, 0));
                    GameData.SetBool(GameKey.GameControl.ToString(), GameConfig.isTouch);
                    GameData.Save(false);
                }
                break;
            case "Back":
                Back();
                break;
            case "ContactUs":
                // Gets the current Android activity through UnityPlayer and calls its SendEmail
                // method, then disposes both JNI references.
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject mActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                mActivity.Call("SendEmail");
                mActivity.Dispose();
                jc.Dispose();
                break;
        }
    }
}
