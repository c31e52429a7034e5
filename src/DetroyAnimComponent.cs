using UnityEngine;

public class DetroyAnimComponent : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	//移除组件
	public void RemoveComponent(TweenScale ts)
	{
		// Removes only this tween component and leaves its GameObject in place.
		Destroy(ts);
	}
}
