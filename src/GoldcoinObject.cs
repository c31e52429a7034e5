/*
 * Collects a coin on player contact: it hides its mesh, follows the player, shows its glow, adds
 * quantity to the currency, then destroys itself after 0.6 s.
 */
using UnityEngine;

public class GoldcoinObject : MonoBehaviour {
	
	int spawnId;

	public int quantity = 10;
	
	public void SetSpawnId(int id) {
		spawnId = id;
	}

	void OnTriggerEnter(Collider col) {
		if(col.tag == "Player") {
			transform.FindChild("GameObject").GetComponent<MeshRenderer>().enabled = false;
			transform.parent = col.transform;
			transform.FindChild("Glow").gameObject.SetActive(true);
            GameDataManger.IncreaseCurrencyAmountSFX(quantity);
            Destroy(gameObject, 0.6f);
		}
	}
}
