using UnityEngine;
using System;
using AdColony;

public class GamePlayTime : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Total play time in seconds shown as hh:mm:ss; Hours excludes whole days.
        TimeSpan ts = TimeSpan.FromSeconds(GameDataManger.GetGamePlayTime());
        gameObject.GetComponent<UILabel>().text = string.Format("{0:00}:{1:00}:{2:00}",
         ts.Hours, ts.Minutes, ts.Seconds);
        
    }
	
    // Update is called once per frame
    void Update()
    {

    }

}
