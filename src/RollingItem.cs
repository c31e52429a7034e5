/*
 * Spins a rigidbody by adding torque every physics step once started, which rolls it along the
 * ground. When turning about X it watches the distance travelled in Z, and when turning about Z
 * the distance in X. At more than distance from the start it reverses, stops, moves back or hides.
 * About Y it spins with no limit. Starting works in one of three ways: at once, on the third
 * qualifying render, or when the bike body enters its trigger.
 */
using UnityEngine;

public class RollingItem : MonoBehaviour
{
    public enum Direction { X, Y, Z };
    public enum EndAction { Loop, Stop, Restart, Disappear };
    public Transform target;
    public Direction direction;
    public float torque = -10;
    public float distance = 15;
    public EndAction endAction;
    public bool runOnVisible;
    public bool runOnTrigger;
    int torqueDir = 1;
    float timeStart = 0.0f;
    bool isRunning = false;
    Vector3 initPosition;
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
    
    void FixedUpdate()
    {
        if (isRunning)
        {
            if (direction == Direction.X)
            {
                if (distance > 0)
                {
                    // Only the size of the travel is checked, so the limit applies on either side
                    // of the start.
                    if (Mathf.Abs(target.localPosition.z - initPosition.z) > distance)
                    {
                        if (endAction == EndAction.Loop)
                        {
                            // Loop reverses the torque. It stays reversed until the object is back
                            // past its start, which the branches below detect.
                            torqueDir = -1;
                        }
                        else if (endAction == EndAction.Stop)
                        {
                            // Disabling the component stops any further torque from it.
                            enabled = false;
                        }
                    	else if (endAction == EndAction.Restart)
                    	{
                    		// Restart only moves the target back to its start position.
                    		target.localPosition = initPosition;
                    	}
                        else if (endAction == EndAction.Disappear)
                        {
                            gameObject.SetActive(false);
                        }
                    }
                    else if (torque > 0)
                    {
                        if (target.localPosition.z - initPosition.z < 0)
                        {
                            torqueDir = 1;
                        }
                    }
                    else if (target.localPosition.z - initPosition.z > 0)
                    {
                        torqueDir = 1;
                    }
                }

                // The torque is a velocity change per fixed step of torque/100. The default -10
                // adds -0.1 to angular velocity about X each step, or +0.1 while reversed.
                target.rigidbody.AddTorque(torque * torqueDir / 100, 0, 0, ForceMode.VelocityChange);
            }
            else if (direction == Direction.Y)
            {
                target.rigidbody.AddTorque(0, torque / 100, 0, ForceMode.VelocityChange);
            }
            else
            {
                if (distance > 0)
                {
                    if (Mathf.Abs(target.localPosition.x - initPosition.x) > distance)
                    {
                        if (endAction == EndAction.Loop)
                        {
                            torqueDir = -1;
                        }
                        else if (endAction == EndAction.Stop)
                        {
                            enabled = false;
                        }
                    	else if (endAction == EndAction.Restart)
                    	{
                    		target.localPosition = initPosition;
                    	}
                        else if (endAction == EndAction.Disappear)
                        {
                            gameObject.SetActive(false);
                        }
                    }
                    else if (torque > 0)
                    {
                        // The Z case swaps the signs of the X case. Positive torque resets
                        // torqueDir when x is above the start; otherwise the reset happens when x
                        // is below it.
                        if (target.localPosition.x - initPosition.x > 0)
                        {
                            torqueDir = 1;
                        }
                    }
                    else if (target.localPosition.x - initPosition.x < 0)
                    {
                        torqueDir = 1;
                    }
                }
                
                target.rigidbody.AddTorque(0, 0, torque * torqueDir / 100, ForceMode.VelocityChange);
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
}
