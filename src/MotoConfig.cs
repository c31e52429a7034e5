using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MotoConfig : MonoBehaviour {
    public List<MotoProperty> _motoPropertys;

    public static List<MotoProperty> MotoPropertys;

	// Use this for initialization
    private void Awake() {
        // Game data loads before the moto list is published.
        GameData.Load();
        MotoPropertys = _motoPropertys;
	}
}
