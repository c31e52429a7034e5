/*
 * Drives the panel shown at the end of a replay. Start relabels the resume button for Rollback or
 * ReplayNoTouch, and BtnClick dispatches on the clicked object's name.
 */
using UnityEngine;

public class ReplayFinishUI :  MonoBehaviour {
    public UISprite btnResume; 
    public UILabel btnResumeLabel; 

    void Start()
    {
        if(SceneManager.gameMode == SceneMode.Rollback)
        {
            btnResume.spriteName = "pause_resume";
            btnResumeLabel.text = Localization.Get("PlayResultContinue");
        }
        else if(SceneManager.gameMode == SceneMode.ReplayNoTouch)
        {
            btnResume.spriteName = "result_report";
            btnResumeLabel.text = Localization.Get("DialogReturnReport");
        } 
    }

    public void BtnClick(GameObject obj) 
    {
        MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClick);
        switch (obj.name) 
        {
            case "btnMenu":
                GUIController.Instance.ToHome();
                break;
            case "btnReplay":
                GUIController.Instance.Replay();
                break;
            // In Rollback, gameMode is switched to HighScoreSingle before Replay is called, so the
            // replay starts in that mode. ReplayNoTouch opens the report screen instead. In other
            // modes, resume does nothing.
            case "btnResume": 
                if(SceneManager.gameMode == SceneMode.Rollback)
                {
                    SceneManager.gameMode = SceneMode.HighScoreSingle;
                    GUIController.Instance.Replay();
                }
                else if(SceneManager.gameMode == SceneMode.ReplayNoTouch)
                {
                    GUIController.Instance.ToReportUI();
                }
                break;
            default:
                break;
        }
    }
}
