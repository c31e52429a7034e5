/*
 * Drives a flying saucer that spins constantly, patrols back and forth along Z and, every interval
 * seconds, tries to catch the bike with its UFOCatcher. A catch starts only when the bike is
 * within 16 units. It turns on the spotlight and the catcher for scanDuration seconds, reset to
 * hijackDuration from the moment the catcher holds the bike. With a destination set, a held bike
 * is carried there and then released. stopCatch ends each catch and schedules the next one.
 */
using UnityEngine;

public class UFOItem : MonoBehaviour
{
    public int rotateSpeed = 300;
    public GameObject spotlight;
    [Range (0, 2000)]
    public int distance = 50;
    [Range (0, 20)]
    public int moveSpeed = 5;
    [Range (0, 10)]
    public float interval = 3;
    [Range (0.1f, 10)]
    public float scanDuration = 3;
    [Range (0.1f, 10)]
    public float hijackDuration = 3;
    public Vector3 destination = Vector3.zero;
    bool isUpMoving = true;
    bool isIncreasing = true;
    Vector3 destLocalPos;
    Vector3 initialPosition;
    Vector3 endPosition;
    bool isScaning;
    public UFOCatcher catcher;
    float nextCatchTime;
    float stopCatchTime;
    bool isHijacked;
    float deltaSpeed;
    float heightDelta;
    bool returnBack;
    AudioSource audio;
    
	void Awake ()
    {
        nextCatchTime = Time.time + interval;
        initialPosition = transform.localPosition;
        endPosition = moveSpeed > 0 ? 
            initialPosition + Vector3.forward * distance : initialPosition + Vector3.forward * -distance;
        destLocalPos = initialPosition + destination;
        spotlight.SetActive(false);
        audio = spotlight.GetComponent<AudioSource>();

    }

    void Update()
    {
        if (GameConfig.isSound != audio.enabled)
        {
            audio.enabled = GameConfig.isSound;
        }

        transform.Rotate(Vector3.up * Time.deltaTime * rotateSpeed);
        if (isScaning)
        {
            // Without a destination, or until the catcher reports the bike in the air, the saucer
            // stays in place while scanning.
            if (destination != Vector3.zero && catcher.isInSky)
            {
                if (isUpMoving)
                {
					// The first phase moves only in X and Y toward the destination, at 8 ×
					// deltaSpeed per second, keeping the current Z.
					transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(destLocalPos.x, destLocalPos.y, transform.localPosition.z), Time.deltaTime * 8 * deltaSpeed);
                    float tmpDistance = Vector3.Distance(transform.localPosition, new Vector3(destLocalPos.x, destLocalPos.y, transform.localPosition.z));
                    if (tmpDistance < 0.1f)
                    {
                        isUpMoving = false;
                    }

                    // deltaSpeed is the fraction of the XY gap still left, floored at 0.05. As it
                    // shrinks, the XY move slows while the full move below speeds up. Example:
                    // heightDelta 10.1 with 5 left gives about 0.5, so roughly 4 per second in XY
                    // and 5 per second toward the destination.
                    deltaSpeed = tmpDistance / heightDelta;
                    if (deltaSpeed < 0.05f)
                    {
                        deltaSpeed = 0.05f;
                    }

					transform.localPosition = Vector3.MoveTowards(transform.localPosition, destLocalPos, Time.deltaTime * 10 * (1 - deltaSpeed));

                    if (Vector3.Distance(transform.localPosition, destLocalPos) < 0.1f)
                    {
                        // returnBack blocks startCatch until the patrol next reaches one of its
                        // ends.
                        returnBack = true;
                        stopCatch();
                    }
                }
                else
                {
					transform.localPosition = Vector3.MoveTowards(transform.localPosition, destLocalPos, Time.deltaTime * 10);
                    if (Vector3.Distance(transform.localPosition, destLocalPos) < 0.1f)
                    {
                        returnBack = true;
                        stopCatch();
                    }
                }
            }
        }
        else
        {
            if (moveSpeed != 0)
            {
                if (isIncreasing)
                {
                    // The saucer patrols between its start and endPosition at 5 × moveSpeed per
                    // second, turning around within 0.1 of each end.
                    transform.localPosition = Vector3.MoveTowards(transform.localPosition, endPosition, moveSpeed * Time.deltaTime * 5);
                    if (Vector3.Distance(transform.localPosition, endPosition) < 0.1f)
                    {
                        isIncreasing = false;
                        if (returnBack)
                        {
                            returnBack = false;
                        }
                    }
                }
                else
                {
                    transform.localPosition = Vector3.MoveTowards(transform.localPosition, initialPosition, moveSpeed * Time.deltaTime * 5);
                    if (Vector3.Distance(transform.localPosition, initialPosition) < 0.1f)
                    {
                        isIncreasing = true;
                        if (returnBack)
                        {
                            returnBack = false;
                        }
                    }
                }
            }
            
            if (Time.time > nextCatchTime)
            {
                startCatch();
            }
        }

        // A stopCatchTime above zero marks a catch in progress; stopCatch sets it to -1.
        if (stopCatchTime > 0)
        {
            if (!isHijacked && catcher.isHijacked)
            {
                isHijacked = true;
                stopCatchTime = Time.time + hijackDuration;
            }
          
            if (Time.time > stopCatchTime)
            {
                // Past the deadline, a catch with a destination continues while the bike is still
                // held, so the carry can finish.
                if (destination == Vector3.zero || !catcher.isHijacked)
                {
                    stopCatch();
                }
            }
        }
    }
    
    void startCatch()
    {
        if (returnBack)
        {
            return;
        }

        if (Vector3.Distance(Motorcycle_Controller.motoPosition, transform.position) > 16)
        {
            nextCatchTime = Time.time + interval;
            return;
        }

        deltaSpeed = 1;
        // This is the XY gap to the destination plus 0.1, which keeps the deltaSpeed divisor at
        // 0.1 or more.
        heightDelta = Vector3.Distance(transform.localPosition, new Vector3(destLocalPos.x, destLocalPos.y, transform.localPosition.z)) + 0.1f;
        isScaning = true;
        isUpMoving = true;
        isHijacked = false;
        stopCatchTime = Time.time + scanDuration;
        spotlight.SetActive(true);
        audio.enabled = GameConfig.isSound;
        catcher.SetEnable(true);
    }
    
    void stopCatch()
    {
        spotlight.SetActive(false);
        catcher.SetEnable(false);
        stopCatchTime = -1;
        nextCatchTime = Time.time + interval;
        // isScaning stays true for 0.5 s after the catch ends, and stopHijack is called by name
        // through Invoke.
        Invoke("stopHijack", 0.5f);
    }
    
    void stopHijack()
    {
        isScaning = false;
    }
}
