/*
 * Fire starts a coroutine that spawns three random firework effects near a fixed point every half
 * second until finish is set. Instance always refers to the last manager to wake.
 */
using UnityEngine;
using System.Collections;

public class FireWorkManager : MonoBehaviour
{
	public static FireWorkManager Instance = null;
	public GameObject[] fireworks;
	public bool finish = false;
	
	void Awake()
	{
		Instance = this;
	}
	
	
	public void Fire()
	{
		StartCoroutine (ContinuousFire ()); 
	}
	
	IEnumerator ContinuousFire()
	{
		Vector3 offset = new Vector3(5000 , 1050 , 1020);
		while(!finish)
		{
			// Random.Range with ints excludes the upper bound, so picks come from entries 0 to 4
			// and the array needs at least five.
			Instantiate(fireworks[Random.Range(0, 5)], Random.insideUnitSphere * 50 + offset, Quaternion.identity);
        	Instantiate(fireworks[Random.Range(0, 5)], Random.insideUnitSphere * 50 + offset, Quaternion.identity);
        	Instantiate(fireworks[Random.Range(0, 5)], Random.insideUnitSphere * 50 + offset, Quaternion.identity);
			yield return new  WaitForSeconds(0.5f);
		}
	}
}
