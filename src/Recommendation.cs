/*
 * Loads two recommendation textures through RecommendModel and uses them for a top-left OnGUI
 * button and the quit dialog icon. Until ReceivedHandler runs, Escape brings up the no-network
 * quit panel; afterwards it brings up the normal one.
 */
using UnityEngine;

public class Recommendation : MonoBehaviour
{
	public UITexture button;
	public UITexture OnQuitIcon;
	public GameObject quitUI;
	public GameObject quitUINoNetWork;
	public GameObject buttonObj;
	
	/// <summary>
	/// Static, so once HideButton clears it the button stays hidden for later instances too.
	/// </summary>
	private static bool showButton = true;
	
	private static Texture2D buttonTexture;
	
	public GUIStyle buttonStyle;
	
	private bool hasReceived = false;
	
	
	// Use this for initialization
	void Start () {
		RecommendModel.Init(new RecommendModel.RefreshHandle(ReceivedHandler));
	}
	
	void Update()
	{
		//////////////////////////////////////2013-05-27退出游戏-推荐界面-begin///////////////////////////   
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(hasReceived)
			{
				ShowQuitUI();
			}
			else
			{
				ShowQuitUINoNetwork();
			}
		}
		//////////////////////////////////////2013-05-27退出游戏-推荐界面-end///////////////////////////
	}
	
	private void ReceivedHandler (Texture2D recommend1 , Texture2D recommend2)
	{
		buttonTexture = recommend1;
		SetTexture(OnQuitIcon , recommend2);
		
		hasReceived = true;
	}
	
	private void SetTexture (UITexture t , Texture2D obj)
	{
		// A null texture leaves the widget unchanged; otherwise the widget and its collider take
		// the texture's pixel size.
		if(obj != null)
		{
			t.mainTexture = obj;
			t.width = obj.width;
			t.height = obj.height;
			t.ResizeCollider();
		}
	}
	
	private void OpenRecommendation()
	{
		RecommendModel.OpenRecommend();
	}
	
	private void DoQuit()
	{
		Application.Quit();
	}
	
	private void ShowQuitUI()
	{
		// Panels are shown and hidden by moving them between y 400 and y -800 rather than by
		// toggling them.
		quitUI.transform.localPosition =new Vector3(0,400,0);
	}
	
	private void ShowQuitUINoNetwork()
	{
		quitUINoNetWork.transform.localPosition =new Vector3(0,400,0);
	}
	
	private void HideQuitUI()
	{
		quitUI.transform.localPosition =new Vector3(0,-800,0);
	}
	
	private void HideButton()
	{
		showButton = false;
		buttonObj.SetActive(showButton);
	}
	
	 void OnGUI()
	{
		if (hasReceived)
		{
			if (showButton)
	    	{
				if(buttonTexture != null)
				{
		        	// An immediate-mode button redrawn on every GUI pass, sized to the texture at
		        	// the screen's top-left.
		        	if (GUI.Button(new Rect(0,0,buttonTexture.width, buttonTexture.height), buttonTexture, buttonStyle))
		        	{
		            	OpenRecommendation();
		        	}
				}
			}
		} 
	}
}
