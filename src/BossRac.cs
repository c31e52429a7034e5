/*
 * Tracks whether the boss numbered bossIndex has been activated and saves that flag in GameData
 * under GameKey.BossStatus plus the index. Start reads the flag and tints the material; Smoke sets
 * the flag, spawns smoke only on the first activation, saves, and makes the boss dance for five
 * seconds.
 */
using UnityEngine;

public class BossRac : MonoBehaviour {

	public GameObject smoke;
	public int bossIndex;
	public Material bossMaterial;
	private bool bossStatus=false;
	private Animator bossAnimator;
	// Use this for initialization
	void Start () {
		bossAnimator = gameObject.GetComponent <Animator> ();
		bossStatus = GameData.GetBool (GameKey.BossStatus.ToString() + bossIndex, false);
		BossActive ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Smoke(){
		if (!bossStatus) {
			Instantiate(smoke,new Vector3(gameObject.transform.position.x,1.5f,gameObject.transform.position.z), Quaternion.Euler(Vector3.zero));
		}
		bossStatus = true;
		BossActive ();
		bossAnimator.SetBool ("IsDance", true);
		GameData.SetBool (GameKey.BossStatus.ToString() + bossIndex, bossStatus);
		GameData.Save(false); //存檔
		// Leave clears IsDance, and the string must match the method name for Invoke to find it.
		Invoke ("Leave",5f);
	}

	private void Leave(){
		bossAnimator.SetBool ("IsDance", false);
	}
	
	private void BossActive(){
		if (bossStatus) {
			bossMaterial.color = new Color (0.58f, 0.58f, 0.58f);
		} else {
			bossMaterial.color = new Color (0.2f,0.2f, 0.2f);
		}
	}
}
