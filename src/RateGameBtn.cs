/*
 * A click scales the rating dialog up to full size over 0.3 seconds through iTween.
 */
using UnityEngine;

public class RateGameBtn : MonoBehaviour
{
	public GameObject rateGameUI;			//评价对话框UI
	
	private void OnClick()
	{
		iTween.ScaleTo(rateGameUI, Vector3.one, 0.3f);
	}
}
