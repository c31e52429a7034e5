/*
 * Gold pack buttons register themselves by amount in static lookups. One static processing flag,
 * shared by all of them, blocks repeat clicks and shows or hides each button's processingUI in
 * Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseGold : MonoBehaviour
{
	public int amount;
	public UILabel priceLabel;
	
	public string itemId;
	public string wpItemId;
	public string aemobileItemId;
	public float price;

	public string WP8CMCCBillingIndex;
	public string WP8CMCCBillingPrice;
	
	public static bool processing = false;

	public static Dictionary<int,PurchaseGold> purchaseGoldBoard = new Dictionary<int,PurchaseGold>();
	public static List<int> goldAmountList = new List<int>();

	public GameObject processingUI;

	void Start () {

		if (Debug.isDebugBuild) {
			itemId = "android.test.purchased";
		} 
		
		// A later button with the same amount replaces the earlier entry; removing it first keeps
		// Dictionary.Add from throwing on the duplicate key.
		if(purchaseGoldBoard.ContainsKey(amount)){
			purchaseGoldBoard.Remove(amount);
			goldAmountList.Remove(amount);
		}
		
		purchaseGoldBoard.Add(amount,this);
		goldAmountList.Add(amount);
	}
	
    void Update()
    {
		if (processingUI == null)
			return;

		if(processing && !processingUI.activeSelf){
			processingUI.SetActive(true);
		}

		if(!processing && processingUI.activeSelf){
			processingUI.SetActive(false);
		}
    }
    //点击按钮时执行 
    public void OnClick()
    {
		if (processing) {
			return;
		}
		
		// Set before anything else so a second click on any pack returns at once.
		processing = true;
		Debug.Log("Name:"+ amount +"金币 价格:" +  ProductProperties.GetPruductPriceForCNY(itemId));
    }
}
