/*
 * The bike body entering the trigger records the time, and a collision within half a second plays
 * the board's animation. SpringJump passes heightScale to the controller on the body's parent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpringBoard : MonoBehaviour
{
    public Animator animator;
    [Range (1, 3)]
    public float heightScale = 2.0f;
    Transform motoBody;
    float triggerTime = 0.0f;

    void SpringJump()
    {
        if (motoBody != null)
        {
            motoBody.parent.GetComponent<Motorcycle_Controller>().SpringJump(heightScale);
        }
    }
    
    void OnCollisionEnter (Collision col)
    {
        if (Time.time < triggerTime + 0.5f)
        {
            triggerTime = 0.0f;
            animator.Play("SpringBoard");
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.name == "MotoBody")
        {
            motoBody = col.transform;
            triggerTime = Time.time;
        }
    }
}
