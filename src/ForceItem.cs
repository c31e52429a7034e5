/*
 * Pushes a rigidbody along a fixed direction every physics step once started, and decides what
 * happens when it has travelled a set distance. It starts at once when neither start option is
 * set; otherwise it starts on the third qualifying render or when the bike body enters its
 * trigger. With a positive distance, the push reverses, stops, restarts or hides the object at
 * each end of its path.
 */
using UnityEngine;

public class ForceItem : MonoBehaviour
{
    public enum EndAction { Loop, Stop, Restart, Disappear };
    public Transform target;
    public Vector3 direction = Vector3.back * 10.0f;
    public float distance = 10.0f;
    public EndAction endAction = EndAction.Stop;
    public bool runOnVisible = true;
    public bool runOnTrigger = false;
    float timeStart = 0.0f;
    bool isRunning = false;
    Vector3 initPosition;
    Vector3 destPosition;
    int forceDir = 1;
    int renderCount = 0;

	void Awake ()
    {
        if (target == null)
        {
            target = transform;
        }

        // destPosition lies at most distance units along direction from the start. With the
        // defaults, init + (0,0,-100) clamped to 10 units gives init + (0,0,-10).
        initPosition = target.position;
        destPosition = Vector3.MoveTowards (initPosition, initPosition + direction * distance, distance);

        if (!runOnVisible && !runOnTrigger)
        {
            isRunning = true;
        }
    }
    
    void FixedUpdate()
    {
        if (isRunning)
        {
	        if (distance > 0.0f)
	        {
	        	float oldDistance = Vector3.Distance (target.position, initPosition);
	        	float newDistance = Vector3.Distance (target.position, destPosition);
	            if (forceDir > 0)
	            {
                    // The forward leg ends once the target is nearer the destination than the
                    // start, and more than distance away from the start.
                    if (newDistance < oldDistance && oldDistance > distance)
	                {
	                    if (endAction == EndAction.Loop)
	                    {
	                        forceDir = -1;
	                    }
	                    else if (endAction == EndAction.Stop)
	                    {
                            enabled = false;
                        }
	                    else if (endAction == EndAction.Restart)
	                    {
	                    	// Restart puts the target back at the start and clears its velocity.
	                    	// forceDir is left as it is.
	                    	target.position = initPosition;
	                    	target.rigidbody.velocity = Vector3.zero;
	                    }
	                    else if (endAction == EndAction.Disappear)
	                    {
	                    	gameObject.SetActive(false);
	                    }
	                }
	            }
	            else if (newDistance > oldDistance && newDistance > distance)
	            {
                    if (endAction == EndAction.Loop)
	                {
	                    forceDir = 1;
	                }
	                else if (endAction == EndAction.Stop)
	                {
                        enabled = false;
                    }
	                else if (endAction == EndAction.Restart)
                    {
                    	target.position = initPosition;
                    	target.rigidbody.velocity = Vector3.zero;
                    }
                    else if (endAction == EndAction.Disappear)
	                {
	                    gameObject.SetActive(false);
	                }
	            }
	        }
	
	        // The force is applied each fixed step as a velocity change. The default direction
	        // adds 0.1 per step along -Z, or along +Z while forceDir is -1. With distance at zero
	        // or below, no end check runs and the push never ends.
	        target.rigidbody.AddForce(direction * forceDir / 100, ForceMode.VelocityChange);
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
    
    void OnWillRenderObject()
    {
        if (runOnVisible && !isRunning && SceneManager.isGameStarted && Time.timeScale > 0.9f)
        {
            // Renders are counted only while the game has started and time runs at near-normal
            // speed. The third such call starts the motion.
            ++renderCount;
            if (renderCount > 2)
            {
            timeStart = Time.time;
            isRunning = true;
        }
        }
    }
}
