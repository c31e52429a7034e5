/*
 * Rotates a transform about one local axis at a steady rate, one full turn per period seconds,
 * added to its starting Euler angles. Timing counts from level load when no start option is set.
 * Otherwise it counts from the third qualifying render or from the bike body entering its trigger.
 */
using UnityEngine;

public class RotateItem : MonoBehaviour
{
    public enum Direction { X, Y, Z };
    public Transform target;
    public Direction direction;
    public float period = 5.0f;
    public bool reverse;
    public bool runOnVisible;
    public bool runOnTrigger;
    Vector3 initialAngle;
    float timeStart = 0.0f;
    bool isRunning = false;
    int renderCount = 0;

	void Awake ()
    {
        if (target == null)
        {
            target = transform;
        }

        if (!runOnVisible && !runOnTrigger)
        {
            isRunning = true;
        }

        initialAngle = target.localRotation.eulerAngles;
    }
    
    void Update()
    {
        if (isRunning)
        {
            float angle;
            if (runOnVisible || runOnTrigger)
            {
                // The angle wraps every period. With period 5 and 7 seconds elapsed, 7 % 5 = 2
                // gives 72° × 2 = 144°.
                angle = 360.0f / period * ((Time.time - timeStart) % period);
            }
            else
            {
                angle = 360.0f / period * (Time.timeSinceLevelLoad % period);
            }

            if (reverse)
            {
                // Negating the angle turns the item at the same rate the other way about the axis.
                angle = -angle;
            }

            if (direction == Direction.X)
            {
                target.localRotation = Quaternion.Euler(initialAngle.x + angle, initialAngle.y, initialAngle.z);
            }
            else if (direction == Direction.Y)
            {
                target.localRotation = Quaternion.Euler(initialAngle.x, initialAngle.y + angle, initialAngle.z);
            }
            else
            {
                target.localRotation = Quaternion.Euler(initialAngle.x, initialAngle.y, initialAngle.z + angle);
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
