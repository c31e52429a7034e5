/*
 * Relays task progress through one static event: ConditionTrigger forwards a task type and a
 * count, 1 by default, to every subscriber.
 */
using UnityEngine;

public class SingleModeTask : MonoBehaviour
{
    public delegate void ConditionOccur(SingleModeTaskType type, int count);

    public static event ConditionOccur ConditionOccurHandle;

    public static void ConditionTrigger(SingleModeTaskType type, int count = 1)
    {
       // With no listener registered the report is dropped.
       if (ConditionOccurHandle != null)
           ConditionOccurHandle(type, count);
    }

}
