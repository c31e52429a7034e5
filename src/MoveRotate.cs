/*
 * Spins the object by RotationSpeed degrees per second and shifts it along its forward and right
 * axes by the two speeds every frame.
 */
using UnityEngine;

public class MoveRotate : MonoBehaviour 
{
	public float MoveForwardSpeed = 0;			//向前移动速度
    public float MoveRightSpeed = 0f;           //向右移动速度
    public Vector3 RotationSpeed = new Vector3(0, 20, 0); 		//适于其中的方式（被用来旋转）

	void Update() 
	{
        transform.localRotation *= Quaternion.Euler(RotationSpeed * Time.deltaTime);
        transform.localPosition += transform.forward * MoveForwardSpeed;
        transform.localPosition += transform.right * MoveRightSpeed;
	}
}
