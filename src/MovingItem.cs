/*
 * Moves a transform back and forth between its start and start plus position. Each leg takes
 * duration seconds, followed by periodDelay seconds held still. It runs from level load unless it
 * waits for the third qualifying render or for the bike body entering its trigger. Kinematic items
 * ease along a half cosine; others move at constant speed.
 */
using UnityEngine;

public class MovingItem : MonoBehaviour
{
    public Transform target;
    public Vector3 position = new Vector3(0.0f, 0.0f, 20.0f);
    public float duration = 5.0f;
    public float startDelay = 0;
    public float periodDelay = 0;
    public bool isKinematic = true;
    public bool runOnVisible = false;
    public bool runOnTrigger = false;
    Vector3 initPosition;
    Vector3 offset = Vector3.zero;
    float timeStart = 0.0f;
    bool isRunning = false;
    int renderCount = 0;

	void Awake ()
    {
        if (target == null)
        {
            target = transform;
        }

        initPosition = target.localPosition;

        if (!runOnVisible && !runOnTrigger)
        {
            isRunning = true;
        }
    }
    
    void Update()
    {
        if (isRunning)
        {
            float timespend;
            if (runOnVisible || runOnTrigger)
            {
                // Visibility- and trigger-started items count from when they started; all others
                // count from level load.
                timespend = Time.time - timeStart - startDelay;
            }
            else
            {
                timespend = Time.timeSinceLevelLoad - startDelay;
            }

            if (timespend <= 0)
            {
                return;
            }
            
            // grade counts whole legs and timeOffset is the time into the current one; even legs
            // go out and odd legs come back. Example: duration 5, periodDelay 0 and timespend 7
            // give grade 1 and timeOffset 2. A kinematic item then sits at (cos(0.4π)+1)/2 ≈ 0.65
            // of position on its way back.
            int grade = (int)(timespend / (duration + periodDelay));
            float timeOffset = timespend % (duration + periodDelay);

            if (grade % 2 == 0)
            {            
                // During the periodDelay part of a leg, offset keeps its last value, so the item
                // holds still at that end.
                if (timeOffset <= duration)
                {
                    offset = position * (isKinematic ? (Mathf.Cos(Mathf.PI + Mathf.PI * timeOffset / duration) + 1.0f) / 2.0f : timeOffset / duration);
                }
            }
            else if (timeOffset <= duration)
            {
                offset = position * (isKinematic ? (Mathf.Cos(Mathf.PI * timeOffset / duration) + 1.0f) / 2.0f : (duration - timeOffset) / duration);
            }
            
            target.localPosition = initPosition + offset;
        }
    }
    
    void OnWillRenderObject()
    {
        if (runOnVisible && !isRunning && SceneManager.isGameStarted && Time.timeScale > 0.9f)
        {
            ++renderCount;
            if (renderCount > 2)
            {
            timeStart = Time.time;
            isRunning = true;
        }
        }
    }
    
    void OnTriggerEnter(Collider col)
    {
        if (runOnTrigger && !isRunning && col.name == "MotoBody")
        {
            timeStart = Time.time;
            isRunning = true;
        }
    }
}
