using UnityEngine;

public class DailyBonusUI : MonoBehaviour
{
    public DailyBonusUI()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Scale in daily bonus UI to show it.
    /// </summary>
    public void ShowUI()
    {
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Scale out to close daily bonus UI
    /// </summary>
    public void CloseUI()
    {
        // Only shrinks the panel; the object stays active, and ShowUI brings it back by setting
        // the scale directly.
        TweenScale.Begin(gameObject, 0.1f, Vector3.zero);
    }
}
