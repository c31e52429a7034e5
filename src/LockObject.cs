/*
 * Turns this object to face along the line from the motorbike toward itself while the bike is
 * within 9 units, and eases it back to its starting rotation otherwise.
 */
using UnityEngine;

public class LockObject : MonoBehaviour
{
    GameObject moto;
    float distance;
    Quaternion defaultRotation;

    void Start()
    {
        moto = GameObject.FindGameObjectWithTag("MotoRoot");
        defaultRotation = transform.rotation;
    }


    public void InitMoto(GameObject moto)
    {
        // Replaces the object found by tag in Start and captures the rest rotation again.
        this.moto = moto;
        defaultRotation = transform.rotation;
    }

    void FixedUpdate()
    {
        distance = Vector3.Distance(moto.transform.position, transform.position);

        //注视模型
        if (distance <= 9)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(transform.position - moto.transform.position), 10*Time.deltaTime);
        }
        else
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, defaultRotation,  10 * Time.deltaTime);
        }
    }
}
