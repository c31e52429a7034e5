/*
 * Keeps a coin from Resources parented at this spot. A static spawner places one at once that
 * never expires, and every spawner's coroutine waits a random 1–8 seconds, then recreates the coin
 * every waitTime seconds once it is gone.
 */
using UnityEngine;
using System.Collections;

public class CMItemSpawn : MonoBehaviour
{
	private GameObject spawnedItem;
	public bool isStatic;
	
	//coin life time [CM_Goldcoin]
	public float lifeTime = 5;
	public float waitTime = 10;
	static string itemPath = "QuestItems/CM_Goldcoin";

	void Start()
	{
		if (isStatic)
			SpawnStaticItem();
		StartCoroutine(SpawnItem());
	}
	
	IEnumerator SpawnItem()
	{
		yield return new WaitForSeconds(Random.Range(1f, 8f));
		
		while (true)
		{
			if (spawnedItem == null)
			{
				spawnedItem = Instantiate(Resources.Load(itemPath), transform.position, Quaternion.Euler(-90, 180, 0)) as GameObject;
				spawnedItem.transform.parent = transform;
				
				// The lifetime is random between lifeTime and lifeTime+2, so 5 to 7 seconds by
				// default; once the coin is destroyed, the null check above lets the next tick
				// respawn it.
				Destroy(spawnedItem, Random.Range(lifeTime, lifeTime + 2));
			}
			
			yield return new WaitForSeconds(waitTime);
		}
	}	
	
	void SpawnStaticItem()
	{
		if (spawnedItem == null)
		{
			spawnedItem = Instantiate(Resources.Load(itemPath), transform.position, Quaternion.Euler(-90, 180, 0)) as GameObject;
			spawnedItem.transform.parent = transform;
		}
	}
}
