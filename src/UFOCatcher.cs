/*
 * Holds the bike under a flying saucer while the catcher is enabled. Catching raises the body's
 * drag to 20. Each physics step then lets the drag fall toward 5, lifts the body toward a hover
 * height below the catcher and pulls it toward the catcher's Z. A static flag lets only one
 * catcher hold the bike at a time. Release restores the saved drag and clears both flags.
 */
using UnityEngine;

public class UFOCatcher : MonoBehaviour
{
    Collider motoBody;
    float originalDrag = 1.4f;
    static bool hasOneHijacked = false;
    float motoDistance = 1.55f;
    [HideInInspector]
    public bool isHijacked;
    [HideInInspector]
    public bool isInSky;
    
    void Awake ()
    {
        hasOneHijacked = false;
        // The hover distance below the catcher grows with the parent's Y scale; scale 1 gives
        // 1.55.
        motoDistance = 1.25f + 0.3f * transform.parent.localScale.y;
    }
    
    public void SetEnable ( bool enable )
    {
        if (enable)
        {
        	transform.localScale = Vector3.one;
            HijackMoto();
        }
        else
        {
        	transform.localScale = Vector3.one * 0.01f;
            ReleaseMoto();
        }
    }
    
    void HijackMoto()
    {
        if (motoBody == null)
        {
            return;
        }

        if (hasOneHijacked)
        {
            return;
        }
        
        // Drag of 5 or more counts as already raised by a catcher, so it is not saved as the
        // original.
        if (motoBody.rigidbody.drag < 5.0f)
        {
            originalDrag = motoBody.rigidbody.drag;
        }
        motoBody.rigidbody.drag = 20.0f;
        isHijacked = true;
        hasOneHijacked = true;
    }
    
    void ReleaseMoto()
    {
        if (isHijacked)
        {
            if (motoBody.rigidbody.drag > originalDrag)
            {
                motoBody.rigidbody.drag = originalDrag;
            }
            isHijacked = false;
            hasOneHijacked = false;
            isInSky = false;
        }
        motoBody = null;
    }
    
    void OnTriggerEnter (Collider col)
    {
        if (col.name == "MotoBody")
        {
            motoBody = col;
            HijackMoto();
        }
    }
    
    void OnTriggerStay (Collider col)
    {
        if (col.name == "MotoBody")
        {
            if (!isHijacked && !hasOneHijacked)
            {
                HijackMoto();
            }
        }
    }
    
    void OnTriggerExit (Collider col)
    {
        // A held bike stays referenced after it leaves the trigger, so it can be carried out of
        // it.
        if (!isHijacked && col.name == "MotoBody")
        {
            motoBody = null;
        }
    }
    
    void FixedUpdate()
    {
        if (isHijacked && motoBody != null)
        {
            if (motoBody.rigidbody.drag > originalDrag)
            {
                // While held, drag falls by 20 per second but never below 5, so it goes from 20 to
                // 5 in 0.75 s.
                float drag = motoBody.rigidbody.drag - Time.deltaTime * 20.0f;
                if (drag < 5.0f)
                {
                    drag = 5.0f;
                }
                motoBody.rigidbody.drag = drag;
            }
            
            // The hover band is ±0.02 around motoDistance below the catcher. Below it the lift is
            // 28, above it 12 and inside it 20. isInSky is set once the body reaches the band or
            // rises above it.
            if (motoBody.transform.position.y < transform.position.y - motoDistance - 0.02f)
            {
                motoBody.attachedRigidbody.AddForce(0, 28, 0, ForceMode.Acceleration);
            }
            else
            {
                if (motoBody.transform.position.y > transform.position.y - motoDistance + 0.02f)
                {
                    motoBody.attachedRigidbody.AddForce(0, 12, 0, ForceMode.Acceleration);
                }
                else
                {
                    motoBody.attachedRigidbody.AddForce(0, 20, 0, ForceMode.Acceleration);
                }
                if (!isInSky)
                {
                    isInSky = true;
                }
            }
            
            // The bike is pulled to the saucer's Z at 50 per unit.
            float offsetZ = motoBody.transform.position.z - transform.position.z;
            if (offsetZ > 0.01f || offsetZ < -0.01f)
            {
                // The pull is an acceleration of -50 per unit of Z offset, so an offset of 0.1
                // gives -5. Offsets within 0.01 get no pull.
                motoBody.rigidbody.AddForce(0, 0, -50 * offsetZ, ForceMode.Acceleration);
            }
        }
    }
}
