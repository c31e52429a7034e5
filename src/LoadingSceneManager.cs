/*
 * Picks a random rider and background color, shows a localized tip, then loads GamePlay or
 * HomePage asynchronously depending on the static mode. LoadGamePlay sets mode before opening the
 * Loading scene, so this Start reads it.
 */
using UnityEngine;
using System.Collections;

public class LoadingSceneManager : MonoBehaviour {
	[HideInInspector]
	public static int mode = 0;

	
	public Texture2D[] Texture2D;
	public Color[] shaderColor;
	
	public UITexture BGB;
	
	public GameObject[] rider;

	public UILabel tips;
	
	AsyncOperation async;
	
	int progress = 0;
	
	string sceneName = "GamePlay";
	
	void Start () {
		// Integer Random.Range excludes the upper bound, giving 0 to 2, so rider and shaderColor
		// each need at least three entries.
		int CharI = UnityEngine.Random.Range(0,3);
		
		rider[CharI].SetActive(true);
		
		int ColorI = UnityEngine.Random.Range(0,3);
		
		BGB.material.color = shaderColor[ColorI];

		if(mode == 0) {
			sceneName = "GamePlay";
		} else {
			sceneName = "HomePage";
		}
		tips.text = Localization.Get("LoadSceneTips") + Localization.Get("Tips" + Random.Range(1, 15));
		StartCoroutine(loadScene());
	}
	
	IEnumerator loadScene() {
		BackKeyEvent.Clear();
		async = Application.LoadLevelAsync(sceneName);
		yield return async;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public static void LoadGamePlay(int gameMode = 0) {
		mode = gameMode;
		SceneManager.InitGame();

		Application.LoadLevel("Loading");
	}
}
