/*
 * Shows and hides modal panels over one shared blocking background. ShowDialog activates the panel
 * for a DialogType with a 0.25 s scale-up, stores the ok and cancel callbacks and registers OnBack
 * for the back key. Close, the Yes button and OnBack all end in CloseWait, which shrinks and hides
 * the panel and background, runs the callback chosen by actionCallback and unregisters the back
 * handler. CloseDialog instead hides the Wait or VideoAD panel at once.
 */
using UnityEngine;
using System.Collections;
using System;

public class DialogUI : MonoBehaviour {

	public GameObject blockBg;
	public GameObject waitDialog;
	public GameObject failedDialog;
	public GameObject giftCodeDialog;
	public GameObject noMoneyDialog;
	public GameObject confimDialog;
	public GameObject addheartDialog;
	public GameObject payDialog;
	public GameObject noHeartDialog;
	public GameObject updateNameDialog;
	public GameObject rewardHeartDialog;
	public GameObject rateUsDialog;
	public GameObject videoDialog;
	/// <summary>
	/// Both callbacks are replaced on every ShowDialog, so they belong to the most recently shown
	/// dialog.
	/// </summary>
	public System.Action YesBtn;
	public System.Action CancelBtn;
	/// <summary>
	/// Set to Yes or No just before CloseWait runs, to choose which callback fires.
	/// </summary>
	private string actionCallback;

	/// <summary>
	/// Panel that the back key closes; it stays null while the wait panel is up, so back cannot
	/// dismiss that panel.
	/// </summary>
	private GameObject currDialog;

	public void ShowDialog(DialogType type, string message = null, string title = null, Action ok = null, Action cancel = null)
	{
		BackKeyEvent.Register (OnBack);

		blockBg.SetActive (true);
		YesBtn = ok;
		CancelBtn = cancel;
		switch (type) {
			case DialogType.Wait:
			{
				waitDialog.SetActive(true);
				waitDialog.transform.FindChild("Label").GetComponent<UILabel>().text = message;
				TweenScale.Begin(waitDialog,0.25f,Vector3.one);
				currDialog = null;
				break ; 
			}
			case DialogType.GiftCode:
			{
				giftCodeDialog.SetActive(true);
				TweenScale.Begin(giftCodeDialog,0.25f,Vector3.one);
    			currDialog = giftCodeDialog;
    			break;
			}
			case DialogType.UpdateName:
			{
				updateNameDialog.SetActive(true);
				TweenScale.Begin(updateNameDialog,0.25f,Vector3.one);
				currDialog = updateNameDialog;
				break;
			}
			case DialogType.Pay:
			{
				payDialog.SetActive(true);
				TweenScale.Begin(payDialog,0.25f,Vector3.one);
				currDialog = payDialog;
				break;
			}
			case DialogType.NoHeart:
			{
				addheartDialog.SetActive(true);
				TweenScale.Begin(addheartDialog,0.25f,Vector3.one);
				currDialog = addheartDialog;
				break;
			}
			case DialogType.NoJewels:
			{
				noMoneyDialog.SetActive (true);
				// NoJewels and NoCoins share one panel and differ only in the localized label
				// text.
				noMoneyDialog.transform.FindChild ("Label").GetComponent<UILabel> ().text = Localization.Get ("DialogNoJewels");
				TweenScale.Begin (noMoneyDialog, 0.25f, Vector3.one);
				currDialog = noMoneyDialog;
				break;
			}
			case DialogType.NoCoins:
			{
				noMoneyDialog.SetActive(true);
				noMoneyDialog.transform.FindChild("Label").GetComponent<UILabel>().text = Localization.Get("DialogNoCoins");
				TweenScale.Begin(noMoneyDialog,0.25f,Vector3.one);
				currDialog = noMoneyDialog;
				break;
			}
			case DialogType.Tips:
			{
				failedDialog.SetActive(true);
				failedDialog.transform.FindChild("Label").GetComponent<UILabel>().text = message;
				TweenScale.Begin(failedDialog,0.25f,Vector3.one);
				currDialog = failedDialog;
				break;
			}
			case DialogType.Confim:
			{
				confimDialog.SetActive(true);
				confimDialog.transform.FindChild("Label").GetComponent<UILabel>().text = message;
				TweenScale.Begin(confimDialog,0.25f,Vector3.one);
				currDialog = confimDialog;
				break;
			}
			case DialogType.HeartEmpty:
			{
				noHeartDialog.SetActive(true);
				TweenScale.Begin(noHeartDialog,0.25f,Vector3.one);
    			currDialog = noHeartDialog;
    			break;
			}
			case DialogType.RewardHeart:
			{
				rewardHeartDialog.SetActive(true);
				TweenScale.Begin(rewardHeartDialog,0.25f,Vector3.one);
    			currDialog = rewardHeartDialog;
    			break;
			}
			case DialogType.RateUs:{
				rateUsDialog.SetActive(true);
				TweenScale.Begin(rateUsDialog,0.25f,Vector3.one);
    			currDialog = rateUsDialog;
    			break;
			}
			case DialogType.VideoAD:{
				videoDialog.SetActive(true);
				TweenScale.Begin(videoDialog,0.25f,Vector3.one);
    			currDialog = videoDialog;
    			break;
			}
		}
	}

	/// <summary>
	/// The newbie key defaults to true, so back is ignored until that status has been stored as
	/// false.
	/// </summary>
	public void OnBack()
	{
		// skip at newbie preiod
		if (GameData.GetBool (GameKey.NewbieStatus.ToString(), true)) {
						return;
				}
				if (currDialog != null) {
						Close (currDialog);
				}
	}

	public void CloseDialog(DialogType type)
	{
		switch (type) {
			case DialogType.Wait:
			{
				// A zero-duration tween shrinks the panel immediately, so the next ShowDialog
				// scales it up from zero again.
				TweenScale.Begin(waitDialog,0,Vector3.zero);
				waitDialog.SetActive(false);
				break;
			}
			case DialogType.VideoAD:
			{
				TweenScale.Begin(videoDialog,0,Vector3.zero);
				videoDialog.SetActive(false);
				break;
			}
		}
		// Types other than Wait and VideoAD hide no panel here; only the background and the
		// back-key handler are cleared.
		blockBg.SetActive (false);
		BackKeyEvent.UnRegister (OnBack);
	}

	public void Close(GameObject obj)
	{
		// Closing through here always counts as cancel, so CancelBtn runs if one was supplied.
		actionCallback="No";
		StartCoroutine (CloseWait(obj));
	}
	
	IEnumerator CloseWait(GameObject obj)
	{
		TweenScale.Begin (obj, 0.25f, Vector3.zero);
		// Waits out the 0.25 s tween before deactivating, so the shrink is visible.
		yield return new WaitForSeconds (0.25f);
		obj.SetActive (false);
		blockBg.SetActive (false);
		if (actionCallback == "Yes") {
						if (YesBtn != null) {
								YesBtn ();
						}
				} else if (actionCallback == "No") {
				if (CancelBtn != null) {
						CancelBtn ();
				}
		}
		BackKeyEvent.UnRegister (OnBack);
	}
	
	public void BtnClick(GameObject obj)
	{
		switch (obj.name) {
		case "Yes":
		{
			actionCallback="Yes";
    		// The Yes button sits directly under its panel, so its parent is the panel to close.
    		StartCoroutine(CloseWait(obj.transform.parent.gameObject));
			break;
		}
		}
	}
}
