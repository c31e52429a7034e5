/*
 * Fills one rider card from the shared game data: which unlock or select button shows, the rider's
 * localized name, and the bonus rows it has. It runs on each enable and does nothing while
 * MotoConfig.MotoPropertys is null or empty. The property lookup takes the zero-based index, while
 * the status lookup and the current-rider comparison use index + 1.
 */
using UnityEngine;

public class PlayerItemUI : MonoBehaviour
{
	public int index;
	
	public GameObject selectBtn;
	public GameObject jewelUnlockBtn;
	public GameObject coinsUnlockBtn;
	
	public GameObject jumpObj;
	public GameObject speedObj;
	public GameObject skillObj;
	
	public UILabel name;
	
	public UILabel jumpValue;
	public UILabel speedValue;
	public UILabel skillValue;
	
	private RiderModel itemStatus;
	
	private RiderProperty itemProperty;

	private int attrValue = 0;
	
	/// <summary>
	/// Row slots from top to bottom; each positive bonus takes the next free one.
	/// </summary>
	private Vector3[] attrVector = new Vector3[]{new Vector3(-300,136,0),new Vector3(-300,98,0),new Vector3(-300,60,0)};

	void Start ()
	{
		
	}
	
	void OnEnable ()
	{
		InitUI();
	} 
	
	void Update ()
	{
	
	}
	
	public void InitUI ()
	{
		if (MotoConfig.MotoPropertys != null && MotoConfig.MotoPropertys.Count  > 0) {
			// Reset on every fill so the rows start again from the top slot.
			attrValue = 0;
			itemProperty = GameDataManger.GetRiderProperty(index);
			itemStatus = GameDataManger.GetRiderStatus(index + 1);
			

			int currentRiderIndex = GameDataManger.GetRiderIndex();
			
			// Status 0 means locked and 1 owned; any other value leaves the buttons as they were.
			switch (itemStatus.status) {
			case 0:
				selectBtn.SetActive(false);
				// Currency type 0 prices the unlock in gold and 1 in jewels; the price label must
				// be a child named exactly UnlcokValue.
				switch (itemProperty.currencyType) {
				case 0:
					coinsUnlockBtn.SetActive(true);
					jewelUnlockBtn.SetActive(false);
					coinsUnlockBtn.transform.FindChild("UnlcokValue").GetComponent<UILabel>().text = itemProperty.GoldPrice.ToString();

					break;
				case 1:
					coinsUnlockBtn.SetActive(false);
					jewelUnlockBtn.SetActive(true);
					jewelUnlockBtn.transform.localPosition = new Vector3(0,-185,0);
					jewelUnlockBtn.transform.FindChild("UnlcokValue").GetComponent<UILabel>().text = itemProperty.JewelsPrice.ToString();

					break;
				}
				
				break;
			case 1:
				coinsUnlockBtn.SetActive(false);
				jewelUnlockBtn.SetActive(false);
				// An owned rider gets a select button unless it is already the chosen one.
				if (index + 1 != currentRiderIndex) {
					selectBtn.SetActive(true);
					break;
				}else{
					selectBtn.SetActive(false);
					break;
				}
			}
			
			name.text = Localization.Get(itemProperty.Name);
			// Rows stack without gaps: with no jump bonus, speed lands in the first slot at y 136
			// and skill in the second at y 98.
			if (itemProperty.jumpForce > 0) {
				jumpObj.SetActive(true);
				jumpValue.text = "+" + itemProperty.displayJump;
				jumpObj.transform.localPosition = attrVector[attrValue];
				attrValue ++;
			}else{
			    jumpObj.SetActive(false);
			}
			
			if (itemProperty.speed > 0) {
				speedObj.SetActive(true);
				speedValue.text = "+" + itemProperty.displaySpeed;
				speedObj.transform.localPosition = attrVector[attrValue];
				attrValue ++;
			}else{
				speedObj.SetActive(false);
			}
			if (itemProperty.skillful > 0) {
				skillObj.SetActive(true);
				skillValue.text = "+" + itemProperty.displaySkill;
				skillObj.transform.localPosition = attrVector[attrValue];
				attrValue ++;
			}else{
				skillObj.SetActive(false);
			}
		}
	}
}
