/*
 * Runs the world-selection screen and its switch into a paged level grid. Enabling it registers a
 * back-key handler and tweens the world tiles in. Back leaves the level grid first and otherwise
 * hides the whole screen. ShowLevelUI stores the chosen world in the static selectedScene. It
 * picks the page, groupId, holding the last unlocked level. ShowOrHideArrow then uses groupId to
 * pick the visible level group and the arrows.
 */
using UnityEngine;
using System.Collections;

public class SceneSelectUI : MonoBehaviour {

	public static int selectedScene = 1;
	public GameObject[] lvGroup = new GameObject[3];
	public GameObject left;
	public GameObject right;
	public GameObject homepagePlane;
	public GameObject levelPlane;
	public TweenPosition back;
	public TweenPosition scene1;
	public TweenPosition scene2;
	public TweenPosition scene3;
	public TweenRotation title;

	private Vector3 sceneDefault = new Vector3(0.95f, 0.95f, 0.95f);
	private int groupId = 1;
	/// <summary>
	/// Set by HideUI; OnDisable uses it to decide whether the home page comes back.
	/// </summary>
	private bool showHomepage = true;

	void OnEnable ()
	{
		BackKeyEvent.Register (Back);
		ShowUI ();
	}

	void OnDisable ()
	{
		BackKeyEvent.UnRegister (Back);
		levelPlane.SetActive(false);
		if(showHomepage)
			homepagePlane.GetComponent<HomePageUI>().Show(true);
	}

	//back
	void Back ()
	{
		//如果回到上级
		if (!levelPlane.activeSelf) {
			HideUI();
			return;
		}
		
		StartCoroutine (HideLevelUI());
	}

	public void ButtonClick (GameObject button)
	{
		switch (button.name) {
		case "World1":
			ShowLevelUI(1);
			break;
		case "World2":
			// World 2 opens only once ShowUI has hidden its Lock child; World 3 does nothing.
			if (!button.transform.FindChild("Lock").gameObject.activeSelf){
				ShowLevelUI(2);
			}
			break;
		case "World3":
			break;
		case "Back":
			Back();
			break;
		case "Left":
			// No bounds check here. ShowOrHideArrow hides the arrow at each end of the range
			// 1..lvGroup.Length.
			groupId--;
			ShowOrHideArrow();
			break;
		case "Right":
			groupId++;
			ShowOrHideArrow();
			break;
		}
	}
	
	//ui show and hide
	public void ShowLevelUI(int sceneIndex)
	{
		selectedScene = sceneIndex;
		
		int last_lv = 1;
		for (int i = 1; i <= GameConfig.levelCountInScene; ++i) {
			// Level keys are numbered across worlds, e.g. world 2, i = 1 reads level
			// levelCountInScene + 1.
			int level = (sceneIndex - 1) * GameConfig.levelCountInScene + i;
			LevelModel info = GameData.Get<LevelModel>(GameKey.Level.ToString() + level);
			// The scan stops at the first missing or locked level, so a gap ends it even if later
			// levels are open.
			if (info == null || info.lvStar == LevelStatus.LOCK)
				break;
			last_lv = i;
		}
		
		// Ten levels per page. For example, last_lv 14 gives (13)/10+1 = 2 and last_lv 10 gives 1.
		groupId = (last_lv - 1) / 10 + 1;
		
		StartCoroutine (ShowLevelUI());
	}
	
	public void HideUI(bool showHomepage = true)
	{
		this.showHomepage = showHomepage;
		
		if (levelPlane.activeSelf){
			StartCoroutine (HideLevelUI ());
		}
		scene1.PlayReverse ();
		scene2.PlayReverse ();
		scene3.PlayReverse ();
		back.PlayReverse ();
		title.PlayReverse ();
		// The one-second delay lets the reverse tweens play before deactivation, which then
		// triggers OnDisable.
		Invoke ("HideObject", 1);
	}

	//隐藏
	private void HideObject ()
	{
		gameObject.SetActive (false);
	}
	
	public void ShowUI ()
	{
		// The first level of world 2 being unlocked is what removes that world's lock.
		LevelModel lvInfo = GameData.Get<LevelModel>(GameKey.Level.ToString() + (GameConfig.levelCountInScene + 1));
		if (lvInfo != null && lvInfo.lvStar != LevelStatus.LOCK)
		{
			scene2.transform.FindChild("Lock").gameObject.SetActive(false);
		}
		scene1.PlayForward();
		scene2.PlayForward();
		scene3.PlayForward();
	}

	IEnumerator ShowLevelUI ()
	{
		levelPlane.SetActive(true);
		// World tiles shrink to nothing before the level plane rotates in over them.
		TweenScale.Begin(scene1.gameObject,0.25f,Vector3.zero);
		TweenScale.Begin(scene2.gameObject,0.25f,Vector3.zero);
		TweenScale.Begin(scene3.gameObject,0.25f,Vector3.zero);
		yield return new WaitForSeconds(0.25f);
		TweenRotation.Begin(levelPlane,0.25f,Quaternion.Euler(Vector3.zero));
		title.ResetToBeginning();
		title.PlayForward();
		title.gameObject.GetComponent<UISprite>().spriteName = "bt_level";
		ShowOrHideArrow();
	}
	
	IEnumerator HideLevelUI ()
	{
		// The plane turns edge-on (90° around Y) before the tiles return to their 0.95 scale and
		// it is deactivated.
		TweenRotation.Begin(levelPlane, 0.25f, Quaternion.Euler(new Vector3(0,90,0)));
		yield return new WaitForSeconds(0.25f);
		TweenScale.Begin(scene1.gameObject,0.25f,sceneDefault);
		TweenScale.Begin(scene2.gameObject,0.25f,sceneDefault);
		TweenScale.Begin(scene3.gameObject,0.25f,sceneDefault);
		title.ResetToBeginning();
		title.PlayForward();
		title.gameObject.GetComponent<UISprite>().spriteName = "bt_stage";
		levelPlane.SetActive(false);
	}

	private void ShowOrHideArrow()
	{
		for (int i = 0; i < lvGroup.Length; ++i) 
		{
			// groupId is 1-based while lvGroup is indexed from 0.
			lvGroup[i].SetActive(i + 1 == groupId);
		}
		if (groupId == 1)
		{
			left.SetActive(false);
			right.SetActive(true);
		}
		else if (groupId == lvGroup.Length)
		{
			left.SetActive(true);
			right.SetActive(false);
		}
		else 
		{
			left.SetActive(true);
			right.SetActive(true);
		}
	}
}
