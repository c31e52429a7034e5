using UnityEngine;
using System;

public class GamePlayTime : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Total play time in seconds shown as hh:mm:ss; whole days count as hours.
        TimeSpan ts = TimeSpan.FromSeconds(GameDataManger.GetGamePlayTime());
        gameObject.GetComponent<UILabel>().text = string.Format("{0:00}:{1:00}:{2:00}",
         (int)ts.TotalHours, ts.Minutes, ts.Seconds);
        
    }
	
    // Update is called once per frame
    void Update()
    {

    }

}
