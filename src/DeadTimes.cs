using UnityEngine;

public class DeadTimes : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Requires a UILabel on the same object; the value is read only once, at start.
		gameObject.GetComponent<UILabel>().text = GameDataManger.GetDeadTimes().ToString();
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
