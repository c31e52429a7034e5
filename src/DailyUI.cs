/*
 * Works out its day number from its object name the first time it is enabled, so "Day7" gives 7,
 * and provides a fade-and-scale Show tween.
 */
using UnityEngine;
using System;

public class DailyUI : MonoBehaviour
{
    private int index;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        // Zero means not yet parsed, so the name is parsed only once. The name must be "Day"
        // followed by a number, or int.Parse throws.
        if (index == 0)
        {
            index = int.Parse(gameObject.name.Replace("Day", string.Empty));
        }
    }

    public void Sign()
    {
    }

    #region private method

    private void Show()
    {
        TweenAlpha.Begin(this.gameObject, 0.75f, 1);
        TweenScale.Begin(this.gameObject, 0.75f, Vector3.one);
    }

    #endregion
}
