/*
 * Steers the bike sideways into one of three lanes, at x = -5, 0 or 5, while it passes through
 * this trigger box. On entry it frees the X position of the body, both wheels and both absorbers,
 * picks the target lane and records where the front wheel started. While the bike stays inside,
 * all five parts get the same eased x, based on how far the front wheel has moved in Z. When the
 * wheel reaches the lane or the bike leaves, X is frozen again. A static flag lets only one
 * instance steer at a time.
 */
using UnityEngine;

public class ReviseMotoPath : MonoBehaviour
{
    public enum RevisingPath { Auto, Left, Middle, Right };
    public RevisingPath revisingPath;
    const float width = 5.0f;
    Transform MotoBody;
    Transform FrontWheel;
    Transform RearWheel;
    Transform FrontAbsorber;
    Transform RearAbsorber;
    static bool isRevising = false;
    float endXPosition;
    float startXPosition;
    float startZPosition;
    float startXOffset;
    float distance = 14;
    bool adjusted;
    
    void Awake()
    {
        // Each instance's Awake clears the shared flag, so a new scene never starts with it left
        // on.
        isRevising = false;
    }
    
    void OnTriggerEnter(Collider col)
    {
        if (!isRevising && col.name == "MotoBody")
        {
            isRevising = true;
            // distance is the Z length over which the lane change completes, taken from the box's
            // world depth. For example, size.z 1 with lossyScale.z 6 gives 6 / 0.3 - 1 = 19.
            distance = GetComponent<BoxCollider>().size.z * transform.lossyScale.z / 0.3f - 1;
            MotoBody = col.transform;
            FrontWheel = MotoBody.parent.FindChild("FrontWheel");
            RearWheel = MotoBody.parent.FindChild("RearWheel");
            FrontAbsorber = MotoBody.parent.FindChild("FrontAbsorber");
            RearAbsorber = MotoBody.parent.FindChild("RearAbsorber");

            // X is unfrozen only if the body had it frozen. All five parts then keep only Y and Z
            // rotation frozen.
            if ((MotoBody.rigidbody.constraints & RigidbodyConstraints.FreezePositionX) > 0)
            {
                MotoBody.rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                FrontWheel.rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                RearWheel.rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                FrontAbsorber.rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                RearAbsorber.rigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            }

            switch (revisingPath)
            {
                case RevisingPath.Auto:
                    // Auto picks the nearest lane by the front wheel's x, with the lane borders at
                    // ±2.5.
                    if (FrontWheel.localPosition.x > width * 0.5f)
                    {
                        endXPosition = width;
                    }
                    else if (FrontWheel.localPosition.x < -width * 0.5f)
                    {
                        endXPosition = -width;
                    }
                    else
                    {
                        endXPosition = 0;
                    }
                    break;
                case RevisingPath.Left:
                    endXPosition = -width;
                    break;
                case RevisingPath.Middle:
                    endXPosition = 0;
                    break;
                case RevisingPath.Right:
                    endXPosition = width;                    
                    break;
            }
            // OnTriggerStay measures the ease from these values, so they must be set before the
            // next stay call.
            startXOffset = endXPosition - FrontWheel.localPosition.x;
            startXPosition = FrontWheel.localPosition.x;
            startZPosition = FrontWheel.localPosition.z;
            adjusted = false;
        }
    }
    
    void OnTriggerStay (Collider col)
    {
        if (MotoBody != null && col.name == "MotoBody")
        {
            float offset = Mathf.Abs(FrontWheel.localPosition.x - endXPosition);
            // 0.0005 is the tolerance for having reached the lane; within it the parts are no
            // longer moved.
            if (offset > 0.0005f)
            {
                float dz = FrontWheel.localPosition.z - startZPosition;
                // The half cosine runs from 0 at entry to 1 after distance units in Z. Starting at
                // x 0 for the right lane with distance 19, a wheel 9.5 units in gives ease 0.5 and
                // x 2.5.
                float ease = (Mathf.Cos(Mathf.PI + Mathf.PI * dz / distance) + 1.0f) / 2.0f;
                float xoffset = ease * startXOffset;
                float newXPosition = startXPosition + xoffset;
                // Past distance, x is set straight to the lane, because the cosine would otherwise
                // start to come back down.
                if (dz > distance)
                {
                    newXPosition = startXPosition + startXOffset;
                }
                MotoBody.localPosition = new Vector3(newXPosition, MotoBody.localPosition.y, MotoBody.localPosition.z);
                FrontWheel.localPosition = new Vector3(newXPosition, FrontWheel.localPosition.y, FrontWheel.localPosition.z);
                RearWheel.localPosition = new Vector3(newXPosition, RearWheel.localPosition.y, RearWheel.localPosition.z);
                FrontAbsorber.localPosition = new Vector3(newXPosition, FrontAbsorber.localPosition.y, FrontAbsorber.localPosition.z);
                RearAbsorber.localPosition = new Vector3(newXPosition, RearAbsorber.localPosition.y, RearAbsorber.localPosition.z);
            }
            else if (!adjusted)
            {
                // Reaching the lane refreezes X and clears the shared flag through the same code
                // as leaving. adjusted keeps this from repeating for the rest of the stay.
                OnTriggerExit(col);
                adjusted = true;
            }
        }
    }
    
    void OnTriggerExit (Collider col)
    {
        if (MotoBody != null && col.name == "MotoBody")
        {
            MotoBody.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            FrontWheel.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            RearWheel.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            FrontAbsorber.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            RearAbsorber.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            isRevising = false;
        }
    }
}
