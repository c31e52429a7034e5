using System;
using UnityEngine;

public class Tips : MonoBehaviour {

    static int previousTip = -1;

    /// <summary>
    /// Picks a random localized failure tip, drawing from zero up to the FialedTipNum count and
    /// redrawing until the index differs from the last one returned.
    /// </summary>
    public static string GenerateTip() {
        int index = 0;
        int randomMax = int.Parse(Localization.Get("FialedTipNum"));
        do {
            index = UnityEngine.Random.Range(0,randomMax);
        } while(index == previousTip);
        previousTip = index;
        return Localization.Get("FailedTip" + index);
    }
}
