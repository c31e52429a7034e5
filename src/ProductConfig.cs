/*
 * Describes purchasable products and starts their purchase. Each ProductAttribute carries names,
 * pay code and price and sends a pay request to the Android activity, while ProductConfig holds
 * the inspector-set list, exposes the first loaded instance statically and finds products by name
 * or pay code.
 */
using System.Collections.Generic;

using UnityEngine;
[System.Serializable]
public class ProductAttribute
{
	public ProductName ProductName;
	
	public string Name;
	
	public string IABPaycode;
	
	public string Price;
	
	public string PriceCNY;
	
	private string _formattedPrice;

	public int jewelNum;
	
	/// <summary>
	/// Jewel count kept XORed with a mask, read and written only through JewelNum.
	/// </summary>
	private int _JewelNum;
	
	public void EventSuccess ()
	{
		
	}
	public string PayCode {
		get {
			return IABPaycode;
		}
	}
	
	public string FormattedPrice {
		get {
			// Builds a dollar sign plus Price on first read unless a value was set first.
			if (_formattedPrice == null) {
				_formattedPrice = "$" + Price;
			}
			return _formattedPrice;
		}
		set {
			_formattedPrice = value;
		}
	}


	public int JewelNum {
		get {
			return _JewelNum ^ 0x789ABCDE;
		}
		set {
			_JewelNum = value ^ 0x789ABCDE;
		}
	}
	
	public void Pay(EventListener.Callback sucess, EventListener.Callback failed=null, EventListener.Callback cancel=null)
	{
		// When AddEvent returns false, no pay request is sent.
		if(!EventListener.AddEvent(ProductName, PayCode, sucess, failed, cancel)){return;}
		
				try {
					AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
					AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
					string price = this.Price;
					string payCode = PayCode;
					// Debug builds use Google Play's static test product id instead of the real
					// pay code.
					if (Debug.isDebugBuild) {
						payCode = "android.test.purchased";
					}
					currentActivity.Call ("doPay",Name, payCode, price);
				} catch {
				}
	}
}

public class ProductConfig : MonoBehaviour
{
	public List<ProductAttribute> productAttribute;
	
	public static ProductConfig Products;

	void Start ()
	{
		// Only the first instance registers itself and survives scene loads; it also copies each
		// inspector jewelNum into the masked field and creates an EventListener object if none
		// exists.
		if (Products == null) {
			Products = this;
			DontDestroyOnLoad (gameObject);
			foreach(ProductAttribute item in productAttribute)
				item.JewelNum = item.jewelNum;
			if (GameObject.Find ("EventListener") == null) {
				Object eventObj = new GameObject ("EventListener", typeof(EventListener));
				DontDestroyOnLoad (eventObj);
			}
		}
	}
	
	public ProductAttribute this[ProductName pn] {
		get {
			// Returns the first matching product, or null when none matches.
			return productAttribute.Find (delegate(ProductAttribute item) {
				return item.ProductName == pn;
			});
		}
	}
	
	public ProductAttribute this[string payCode] {
		get {
			return productAttribute.Find (delegate(ProductAttribute item) {
				return item.PayCode == payCode;
			});
		}
	}
}
