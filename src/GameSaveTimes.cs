/*
 * Shows the stored save count in this object's label at start.
 */
using UnityEngine;

public class GameSaveTimes : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        gameObject.GetComponent<UILabel>().text = GameDataManger.GetGameSaveTimes().ToString();
        
    }

}
