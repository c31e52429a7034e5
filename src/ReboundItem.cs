/*
 * Knocks the bike back along Z when its body, wheels or absorbers hit this object. The push always
 * goes to the body's rigidbody, which is found as the MotoBody sibling for the other parts.
 */
using UnityEngine;

public class ReboundItem: MonoBehaviour
{
    [Range (2, 5)]
    public float force = 3;

    void OnCollisionEnter(Collision col)
    {
        Rigidbody rigidbody = null;
        if (col.gameObject.name == "MotoBody")
        {
            rigidbody = col.rigidbody;
        }
        else if (col.gameObject.name.Contains("FrontAbsorber")
            || col.gameObject.name.Contains("FrontWheel")
            || col.gameObject.name.Contains("RearAbsorber")
            || col.gameObject.name.Contains("RearWheel"))
        {
            rigidbody = col.transform.parent.FindChild("MotoBody").rigidbody;
        }

        if (rigidbody != null)
        {
            ContactPoint cp = col.contacts [0];
            // A first contact normal with z above 0.5 pushes toward -Z, and any other normal
            // pushes toward +Z. The push is a velocity change of size force.
            rigidbody.AddForce(0, 0, cp.normal.z > 0.5f ? -force : force, ForceMode.VelocityChange);
        }
    }
}
