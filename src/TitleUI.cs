/*
 * Runs the title screen. Awake sets the localization language from the system language, keeps the
 * screen awake, loads saved data and seeds first-run records. On the first load of a session it
 * only probes network reachability. On later loads it hides itself and shows the home page and 3D
 * model at once. Start plays a timed intro that activates the players, logo and pets in steps, and
 * StartGame switches to the home page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class TitleUI : MonoBehaviour {
    public GameObject player1;
    public GameObject player2;
    public GameObject player3;
    public GameObject player4;
    public GameObject pet1;
    public GameObject pet2;
    public GameObject pet3;
    public GameObject pet4;
    public GameObject logo;
    public GameObject homepage;
    public GameObject model3d;

    // Use this for initialization  
    void Awake() {
        Localization.language = Application.systemLanguage == SystemLanguage.Chinese ? "Chinese" : "English";
        // A value of -1 is Unity's SleepTimeout.NeverSleep.
        Screen.sleepTimeout = -1;

        GameData.Load();

        InitData();

        if(GameConfig.gameFirstLoad) {
            MultiPlayersGame.IsNetReachable((bool status, DateTime time) => {
                print("status===>" + status);
            });
            // The flag is cleared here, so a later return to this scene skips the title and goes
            // straight to the home page.
            GameConfig.gameFirstLoad = false;

        }else {
            gameObject.SetActive(false);
            homepage.SetActive(true);
            model3d.SetActive(true);
        }

    }

    void Start() {
        StartCoroutine(ShowAnim());
    }

    IEnumerator ShowAnim() {
        player1.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        player2.SetActive(true);
        player3.SetActive(true);
        player4.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        logo.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        pet1.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        pet2.SetActive(true);
        pet3.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        pet4.SetActive(true);
    }

    public void StartGame() {
        gameObject.SetActive(false);
        homepage.SetActive(true);
        model3d.SetActive(true);
    }

    private void InitData() {
        // Runs only while GameInit is unset. It writes the starting rider 1 and motor 1 records,
        // then sets the flag and saves so they are not rewritten.
        if(GameData.GetBool(GameKey.GameInit.ToString(),false) == false) {
            GameData.Set(GameKey.RiderStatus.ToString() + 1, new RiderModel(1));
            GameData.Set(GameKey.MotorStatus.ToString() + 1,new MotoModel(1,0,1));
            GameData.SetBool(GameKey.GameInit.ToString(),true);
            GameData.Save(false);
        }
    }


}
