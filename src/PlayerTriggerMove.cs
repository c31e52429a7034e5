using UnityEngine;

public class PlayerTriggerMove : MonoBehaviour
{
    public GameObject trigger;

    /// <summary>
    /// Puts the trigger at the given button's local position.
    /// </summary>
    void Move(GameObject button)
    {
        trigger.transform.localPosition = button.transform.localPosition;
    }

    public void Move(Vector3 pos)
    {
        trigger.transform.localPosition = pos;
    }
}
