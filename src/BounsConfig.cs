/*
 * In Awake, copies the reward list set in the inspector into a static field, so other scripts can
 * read rewards without finding this component.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class BounsModel {
    public int rewardTyep;
    public int rewardNum;
    public string icon;
    public string futureIcon;
}
public class BounsConfig : MonoBehaviour {

    public List<BounsModel> _bouns;

    public static List<BounsModel> bouns;
	
	public  void Awake()
    {
        bouns = _bouns;
    }
}
