/*
 * Swings a transform about one local axis as a sine of time since level load. It moves maxAngle
 * degrees either side of its starting angle on that axis, with one full swing per period seconds.
 */
using UnityEngine;

public class Pendulum : MonoBehaviour
{
    public enum Direction { X, Y, Z };
    public Transform target;
    public Direction direction;
    public float maxAngle = 30.0f;
    public float period = 3.0f;
    Vector3 initialAngle;

	void Awake ()
    {
        if (target == null)
        {
            target = transform;
        }

        initialAngle = target.localRotation.eulerAngles;
    }

    void Update()
    {       
        float radian = Time.timeSinceLevelLoad * 2 * Mathf.PI / period;
        float angle = 0.0f;
        if (direction == Direction.X)
        {
            angle = Mathf.Sin(radian) * maxAngle + initialAngle.x;
            // Quaternion.EulerAngles takes radians, hence Deg2Rad. The two other axes are set to
            // zero rather than kept at their start values.
            target.localRotation = Quaternion.EulerAngles(angle * Mathf.Deg2Rad, 0, 0);
        }
        else if (direction == Direction.Y)
        {
            angle = Mathf.Sin(radian) * maxAngle + initialAngle.y;
            target.localRotation = Quaternion.EulerAngles(0, angle * Mathf.Deg2Rad, 0);
        }
        else
        {
            angle = Mathf.Sin(radian) * maxAngle + initialAngle.z;
            target.localRotation = Quaternion.EulerAngles(0, 0, angle * Mathf.Deg2Rad);
        }
    }
}
