using UnityEngine;

/// <summary>
/// Only holds animTime as serialized data. Start and Update do nothing.
/// </summary>
public class AnimTime : MonoBehaviour {
    public float animTime;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        
	}
}
