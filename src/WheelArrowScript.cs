/*
 * Once a target name is set, casts a ray 10 units straight up each frame. When the nearest hit has
 * that name, it marks the target found and stores the object in chosenGo. Start clears chosenGo,
 * and ClearTarget stops detection until a new name is set.
 */
using UnityEngine;

public class WheelArrowScript : MonoBehaviour
{
	private bool targetFound;
	private string targetName = "invalid";
	
	public static GameObject chosenGo = null;
	
	void Start()
	{
		chosenGo = null;
	}
	
	void Update()
	{
		RaycastHit hit;
		if(targetName != "invalid")
			if(Physics.Raycast(transform.position,Vector3.up, out hit, 10.0f))
				if(hit.collider.gameObject.name == targetName)
				{
					targetFound = true;
					chosenGo = hit.collider.gameObject;
					Debug.Log("Target Found");
				}
	}
	
	public void SetTargetName(string name)
	{
		Debug.Log(name);
		targetName = name;
		targetFound = false;
	}
	
	public bool TargetFound()
	{
		return targetFound;
	}
	
	//用于目标活动结束后，将目标名赋值为空，以便下一个活动重新开始检测
	public void ClearTarget()
	{
		targetName = "invalid";
		targetFound = false;
	}
}
