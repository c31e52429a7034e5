/*
 * Shows the daily login reward popup and grants that day's reward. Each time it is enabled, it
 * scales in, reads the stored login count (default 1) and fills its labels from the matching
 * BounsConfig entry. Below day 7 it also previews the next milestone. GetBouns pays out coins or
 * jewels for counts below 7, and unlocks a pet at count 3 or a motorbike at count 7 through
 * ShowUnlockPage. It then saves the new count and today's day of year and starts the delayed hide,
 * whose deactivation hands control back to the home page via OnDisable.
 */
using UnityEngine;
using System.Collections;
using System;

public class BounsUI : MonoBehaviour
{
	
	public UILabel loginDay;
	public UILabel futureLoginDay;
	public UILabel rewardNum;
	public UILabel name;
	public GameObject rewardObj;
	public GameObject futureObj;
	
	public GameObject unlockPage;
	public GameObject homepagePlane;
	
	public UISprite rewardIcon;
	public UISprite futureIcon;
	
	public UIButton  getBtn;
	
	public TipsUI  tips;
	public PlayerInfoUI playerInfo;
	public Pet3D pet;
	public Moto3D moto;
	
	private int bounsTimes;
	
	private BounsModel bouns;
	
	private string loginDayText;
	private string futureLoginText;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnEnable ()
	{
		TweenScale.Begin (this.gameObject, 0.25f, Vector3.one);
		
		// The default of 1 makes a first-time player read BounsConfig.bouns[0] in InitUI.
		bounsTimes = GameData.GetInt (GameKey.BounsTimes.ToString (), 1);
		
		loginDayText = Localization.Get ("BounsRewardTitle");
		futureLoginText = Localization.Get ("BounsFutureRewardTitle");
		
		InitUI ();
	}
	
	void OnDisable ()
	{
		homepagePlane.GetComponent<HomePageUI> ().Show (false);
	}
	
	void Back ()
	{
		StartCoroutine (HideUI ());
	}
	
	IEnumerator HideUI ()
	{
		// The 1.5 s pause keeps the tips or unlock page visible before shrinking. The 0.25 s wait
		// matches the scale tween, so the object deactivates only after the tween ends.
		yield return new WaitForSeconds (1.5f);
		
		TweenScale.Begin (gameObject, 0.25f, Vector3.zero);
		yield return new WaitForSeconds (0.25f);
		
		gameObject.SetActive (false);
		
	}
	
	void InitUI ()
	{
		
		bouns = BounsConfig.bouns [bounsTimes - 1];
		// Replaces "%" with the count wrapped in NGUI colour tags; count 2 gives "[FF0000]2[-]".
		loginDay.text = loginDayText.Replace ("%", "[FF0000]" + bounsTimes + "[-]");
		
		// From day 7 there is no later milestone, so the future panel is hidden and the reward
		// panel is moved to x = 160.
		if (bounsTimes >= 7) {
			
			rewardObj.transform.localPosition = new Vector3 (160f, 0, 0);
			futureObj.SetActive (false);
			
		} else {
			
			// Counts 1–2 preview day 3 with the pet name; counts 3–6 preview day 7 with the
			// motorbike name.
			futureLoginDay.text = futureLoginText.Replace ("%", "[FF00FF]" + (bounsTimes < 3 ? 3 : 7) + "[-]");
			futureIcon.spriteName = bouns.futureIcon;
			name.text = bounsTimes < 3 ? Localization.Get ("Pet7") : Localization.Get ("Moto2");
			
		}
		
		rewardNum.text = "x " + bouns.rewardNum;
		rewardIcon.spriteName = bouns.icon;
		
	}
	
	public void GetBouns ()
	{
		// ShowUnlockPage branches on bounsTimes, so it must run before the count changes. Setting
		// the count to 99 at day 7 skips the payout block below, and 99 is what gets saved.
		if (bounsTimes == 3 || bounsTimes == 7) {
			
			ShowUnlockPage (true);
			if (bounsTimes == 7) {
				bounsTimes = 99;
			}
		}
		
		// At count 3 the pet is unlocked and the normal reward is also paid, so the saved count
		// becomes 4.
		if (bounsTimes < 7) {
			
			switch (bouns.rewardTyep) {
			case 0:
				GameDataManger.CurrentPlayerInfo.gold += bouns.rewardNum;
				tips.ShowTips (new RewardModel[] { new RewardModel (RewardType.Coins, bouns.rewardNum) });
				break;
				
			case 1:
				GameDataManger.CurrentPlayerInfo.jewels += bouns.rewardNum;
				tips.ShowTips (new RewardModel[] { new RewardModel (RewardType.Jewel, bouns.rewardNum) });
				break;
			}
			// The player info is persisted right after the currency change, before the count is
			// saved.
			GameData.Set<PlayerInfo> (GameKey.PlayerInfo.ToString (), GameDataManger.CurrentPlayerInfo);
			
			bounsTimes++;
			getBtn.isEnabled = false;
			playerInfo.Refresh ();
		}
		
		Back ();
		GameData.SetInt (GameKey.BounsTimes.ToString (), bounsTimes);
		GameData.SetInt (GameKey.BounsDate.ToString (), MultiPlayersGame.TimeNow.DayOfYear);
		GameData.Save (false);
	}
	
	void ShowUnlockPage (bool isShow)
	{
		
		unlockPage.SetActive (isShow);
		unlockPage.transform.FindChild ("Item").gameObject.SetActive (true);
		unlockPage.transform.FindChild ("Item").GetComponent<UISprite> ().spriteName = bouns.icon;
		// Only counts 3 and 7 reach this method, so any count other than 3 takes the motorbike
		// branch.
		if (bounsTimes == 3) {
			
			GameConfig.petIndex = 7;
			unlockPage.transform.FindChild ("Title").GetComponent<UISprite> ().spriteName = "unlock_pet";
			GameDataManger.UnlockPet (GameConfig.petIndex, new PetModel (1, 1), "Gift");
			pet.Init (GameConfig.petIndex);
			pet.LockAndUnlock (1, GameConfig.petIndex);
			GameDataManger.SetPetIndex (GameConfig.petIndex);
			
		} else {
			
			GameConfig.motorbikeIndex = 2;
			unlockPage.transform.FindChild ("Title").GetComponent<UISprite> ().spriteName = "unlock_moto";
			GameDataManger.UnlockMoto (GameConfig.motorbikeIndex, new MotoModel (1, 0, 1), "Gift");
			moto.Init (GameConfig.motorbikeIndex);
			moto.LockAndUnlock (1, GameConfig.motorbikeIndex);
			GameDataManger.SetMotoIndex (GameConfig.motorbikeIndex);
		}
	}
}
