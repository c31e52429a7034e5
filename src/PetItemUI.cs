/*
 * Drives one pet card on the pet screen, where index selects the pet in PetConfig.PetPropertys and
 * GameDataManger stores the same pet under index + 1. Every enable rebuilds the card from the
 * saved status. Locked pets show an unlock button; unlocked pets show a select button, an upgrade
 * price and up to three positive stats. Update separately cycles idle animations on the pet model
 * every six seconds.
 */
using UnityEngine;

public class PetItemUI : MonoBehaviour {
	public GameObject[] petLevel;
	public GameObject selectBtn;
	public GameObject jewelUnlockBtn;
	public GameObject coinsUnlockBtn;
	public GameObject upGradeBtn;
	public GameObject upGradeInfo;
	public GameObject Lv;
	public GameObject speedAttr;
	public GameObject skillAttr;
	public GameObject jumpAttr;
	public GameObject addLifeAttr;
	public GameObject addGoldAttr;
	public GameObject addExpAttr;		
	public GameObject addItemAttr;
	public UILabel name;
	public int index;
	
	private PetModel petStatus;
	private PetProperty petProperty;
	
	private int attrValue = 0;
	/// <summary>
	/// Scale given to the level badges that are not the one shown.
	/// </summary>
	private readonly Vector3 unSelect = new Vector3 (0.8f , 0.8f , 0.8f);
	/// <summary>
	/// Only three slots, so at most three stat rows are shown; a fourth positive stat stays
	/// hidden.
	/// </summary>
	private readonly Vector3[] attrVector = new Vector3[]{new Vector3(-300f , 136 , 0) , new Vector3(-300f , 98 , 0) ,new Vector3(-300 , 60f , 0)};
	
	private Animator petAnimator;
	private float lastAnimTime;
	private int idleAnimStep;
	
	void Start () {
		lastAnimTime = Time.time;
		petAnimator = GetComponent<Animator>();
	}
	
	void Update () {
		// Steps run 0, 1, 2, 3 and then the default case, which sets -1 so the increment below
		// returns to 0. A full cycle is five animations over about thirty seconds.
		if(Time.time - lastAnimTime > 6)
		{
			lastAnimTime = Time.time;
			switch (idleAnimStep)
			{
				case 0:
					if(Random.Range(0 , 100) < 50)
						petAnimator.Play("PetRotate");
					else
						petAnimator.Play("PetJumpTune");
					break;
				case 1:
					petAnimator.Play("PetScale");
					break;
				case 2:
					petAnimator.Play("PetOvertu");
					break;
				case 3:
					if(Random.Range(0 , 100) < 50)
						petAnimator.Play("PetGoGo");
					else
						petAnimator.Play("PetJumpOver");
					break;
				default:
					petAnimator.Play("PetSwing2");
					idleAnimStep = -1;
					break;
			}
			idleAnimStep ++;
		}
	}
	
	void OnEnable () {
		InitUI();
	}
	
	public void InitUI()
	{
		// The stat rows further down sit outside this check and only require petStatus to be set.
		if(PetConfig.PetPropertys != null && PetConfig.PetPropertys.Count > 0)
		{
			attrValue = 0;
			petProperty = PetConfig.PetPropertys[index];
			petStatus = GameDataManger.GetPetStatus((index + 1));
			// curPetIndex is compared with index + 1, so it uses the same numbering as
			// GetPetStatus.
			int curPetIndex = GameDataManger.GetPetIndex();
			
			name.text = Localization.Get(petProperty.Name);
			switch (petStatus.status)
			{
				// Status 0 means locked: currencyType 0 shows the gold unlock button, while 1
				// shows the jewel button moved to a fixed spot. The level-1 model is previewed.
				case 0:
					switch (petProperty.currencyType)
					{
						case 0:
							coinsUnlockBtn.SetActive(true);
							jewelUnlockBtn.SetActive(false);
							coinsUnlockBtn.transform.FindChild("UnlcokValue").GetComponent<UILabel>().text = petProperty.GoldPrice.ToString();
							break;
						case 1:
							coinsUnlockBtn.SetActive(false);
							jewelUnlockBtn.SetActive(true);
							jewelUnlockBtn.transform.localPosition = new Vector3(0 , -185f , 0);
							jewelUnlockBtn.transform.FindChild("UnlcokValue").GetComponent<UILabel>().text = petProperty.JewelsPrice.ToString();
							break;
						default:
							break;
					}
					
					// The parent of petLevel[0] is switched on here because ShowLevel only toggles
					// the models themselves.
					if(!petLevel[0].transform.parent.gameObject.activeInHierarchy)
					{
						petLevel[0].transform.parent.gameObject.SetActive(true);
					}
					
					
					Lv.SetActive(true);
					ShowLevel(true , false , false);
					selectBtn.SetActive(false);
					upGradeBtn.SetActive(false);
					upGradeInfo.SetActive(false);
					break;
				case 1://unlock
					Lv.SetActive(true);
					coinsUnlockBtn.SetActive(false);
					jewelUnlockBtn.SetActive(false);
					
					// The select button is hidden for the pet already in use.
					if((index + 1) != curPetIndex)
					{
						selectBtn.SetActive(true);
					}
					else
					{
						selectBtn.SetActive(false);
					}
					
					// Upgrade prices are read at level - 1. With two prices, level 1 shows the
					// first, level 2 the second, and level 3 hides the upgrade controls.
					if(petStatus.level > petProperty.upgradePriceInc.Length)
					{
						upGradeBtn.SetActive(false);
						upGradeInfo.SetActive(false);
					}
					else
					{
						upGradeBtn.SetActive(true);
						upGradeInfo.SetActive(true);
						// An upgradeCostType of 0 shows a coin icon; any other value shows a
						// diamond.
						upGradeInfo.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = petProperty.upgradeCostType == 0 ? "coin" :"diamond";
						upGradeInfo.transform.FindChild("Value").GetComponent<UILabel>().text = string.Empty + petProperty.upgradePriceInc[petStatus.level - 1];
					}
					
					
					// Levels outside 1 to 3 leave the badges as they were.
					switch (petStatus.level)
					{
						case 1:
							ShowLevel(true , false , false);
							break;
						case 2:
							ShowLevel(false , true , false);
							break;
						case 3:
							ShowLevel(false , false , true);
							break;
					}

					break;
			}
		}
		
		if(petStatus != null && petProperty.ability.Count > 0)
		{
			// Stats come from the ability entry for the current level, so level 1 reads entry 0.
			PetAbility ability = petProperty.ability[petStatus.level - 1];
			// Each positive stat takes the next free slot in the order speed, skill, jump, life,
			// gold, exp, item, so the shown rows sit together with no gaps.
			if(ability.Speed > 0 && attrValue < attrVector.Length)
			{
				speedAttr.SetActive(true);
				speedAttr.transform.FindChild("Value").GetComponent<UILabel>().text = "+" + ability.displaySpeed;
				speedAttr.transform.localPosition = attrVector[attrValue];
				attrValue ++;
			}
			else
			{
				speedAttr.SetActive(false);
			}
			
			if(ability.Skill > 0 && attrValue < attrVector.Length)
			{
				skillAttr.SetActive(true);
				skillAttr.transform.FindChild("Value").GetComponent<UILabel>().text = "+" + ability.displaySkill;
				skillAttr.transform.localPosition = attrVector[attrValue];
				attrValue ++;
			}
			else
			{
				skillAttr.SetActive(false);
			}
			
			if(ability.JumpForce > 0 && attrValue < attrVector.Length)
			{
				jumpAttr.SetActive(true);
				jumpAttr.transform.FindChild("Value").GetComponent<UILabel>().text = "+" + ability.displayJump;
				jumpAttr.transform.localPosition = attrVector[attrValue];
				attrValue ++;
			}
			else
			{
				jumpAttr.SetActive(false);
			}
			
			if(ability.AddLife > 0 && attrValue < attrVector.Length)
			{
				addLifeAttr.SetActive(true);
				addLifeAttr.transform.FindChild("Value").GetComponent<UILabel>().text = "+" + ability.AddLife;
				addLifeAttr.transform.localPosition = attrVector[attrValue];
				attrValue ++;
			}
			else
			{
				addLifeAttr.SetActive(false);
			}
			
			if(ability.AddGold > 0 && attrValue < attrVector.Length)
			{
				addGoldAttr.SetActive(true);
				// Gold, exp and item stats are fractions shown as percentages, so 0.15 becomes
				// "+15%".
				addGoldAttr.transform.FindChild("Value").GetComponent<UILabel>().text = "+" + ((ability.AddGold) * 100) + "%";
				addGoldAttr.transform.localPosition = attrVector[attrValue];
				attrValue ++;
			}
			else
			{
				addGoldAttr.SetActive(false);
			}
			
			if(ability.AddExp > 0 && attrValue < attrVector.Length)
			{
				addExpAttr.SetActive(true);
				addExpAttr.transform.FindChild("Value").GetComponent<UILabel>().text = "+" + ((ability.AddExp) * 100) + "%";
				addExpAttr.transform.localPosition = attrVector[attrValue];
				attrValue ++;
			}
			else
			{
				addExpAttr.SetActive(false);
			}
			
			if(ability.GetTime > 0 && attrValue < attrVector.Length)
			{
				addItemAttr.SetActive(true);
				addItemAttr.transform.FindChild("Value").GetComponent<UILabel>().text = "+" + ((ability.GetTime) * 100) + "%";
				addItemAttr.transform.localPosition = attrVector[attrValue];
				attrValue ++;
			}
			else
			{
				addItemAttr.SetActive(false);
			}
			
		}	
	}
	
	/// <summary>
	/// Shows the chosen level's badge at full size and white along with its model, and shrinks the
	/// other badges to unSelect and grays them. Badge sprite names are built from the pet number
	/// and level, so index 2 gives select_pet3_1 to select_pet3_3.
	/// </summary>
	void ShowLevel(bool isLv1 , bool isLv2 , bool isLv3)
	{
		Lv.transform.FindChild("Lv1").localScale = isLv1 ? Vector3.one : unSelect;
		Lv.transform.FindChild("Lv1").GetComponent<UISprite>().color = isLv1 ? Color.white : Color.gray;
		petLevel[0].SetActive(isLv1);
		
		Lv.transform.FindChild("Lv2").localScale = isLv2 ? Vector3.one : unSelect;
		Lv.transform.FindChild("Lv2").GetComponent<UISprite>().color = isLv2 ? Color.white : Color.gray;
		petLevel[1].SetActive(isLv2);
		
		Lv.transform.FindChild("Lv3").localScale = isLv3 ? Vector3.one : unSelect;
		Lv.transform.FindChild("Lv3").GetComponent<UISprite>().color = isLv3 ? Color.white : Color.gray;
		petLevel[2].SetActive(isLv3);
		
		Lv.transform.FindChild("Lv1").GetComponent<UISprite>().spriteName = "select_pet"+ (index + 1) + "_1";
		Lv.transform.FindChild("Lv2").GetComponent<UISprite>().spriteName = "select_pet"+ (index + 1) + "_2";
		Lv.transform.FindChild("Lv3").GetComponent<UISprite>().spriteName = "select_pet"+ (index + 1) + "_3";
	}
	
}
