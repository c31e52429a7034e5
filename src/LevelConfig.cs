/*
 * Per-level settings set in the inspector on a level prefab. On every tenth high-score level,
 * SceneManager uses SuggestPet as the rival's pet.
 */
using UnityEngine;

public class LevelConfig : MonoBehaviour
{
    [Range(1, 9)]
    public int SuggestRider = 1;
    [Range(1, 10)]
    public int SuggestMoto = 1;
    [Range(1,7)]
    public int SuggestPet = 1;

    public int TypicalTime;
    public int Exp;
    public int Gold;
    public string ConditionKey;
    [Range(0,6)]
    public int ConditionIndex;
    public int[] Conditions;
}
