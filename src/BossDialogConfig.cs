/*
 * Holds boss dialog lists edited in the inspector. In Awake it copies them into a static field, so
 * other scripts can read them without a reference to this component.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class BossDialog
{
    public List<int> StartBossIndex;
    public List<string> StartWords;
    public List<int> FinishBossIndex;
    public List<string> FinishWords;
    public List<int> FailedBossIndex;
    public List<string> FailedWords;
}


public class BossDialogConfig : MonoBehaviour {

    public List<BossDialog> _bossDialogs;

    public static List<BossDialog> BossDialogs;

    public void Awake() {
        BossDialogs = _bossDialogs;
    }
}
