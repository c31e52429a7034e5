/*
 * Plays a boss conversation line by line, with status picking the start (0), finish (1) or failed
 * (2) script for the current ten-level block. Each step shows one localized line and its paired
 * boss model. A click on the last line hides the boss, camera and light, then reports status back
 * through gui.BossDialogOver.
 */
using UnityEngine;

public class BossDialogUI : MonoBehaviour {
	public int status;
	public GUIController gui;
	public GameObject[] Bosses;
	public GameObject camera;
	public UILabel dialog;
	public GameObject light;
	public GameObject dialogWord1_10;
	
	private int levelIndex;
	private int imgIndex;
	private int wordIndex;
	private int curPlayerIndex;
	
	void Start () {
	
	}
	
	void OnEnable()
	{
		// The extra level-10 text appears only while GUIController.GameStatus is below 1.
		if (GameConfig.currentLevel == 10 && GUIController.GameStatus < 1)
		{
			dialogWord1_10.SetActive(true);
		}
		else
		{
			dialogWord1_10.SetActive(false);
		}
		camera.SetActive(true);
		light.SetActive(true);
		// Each block of ten levels shares one script: level 10 gives 0, level 20 gives 1, and
		// level 15 also gives 0 by integer division.
		levelIndex = GameConfig.currentLevel / 10 - 1;
		imgIndex = 0;
		wordIndex = 0;
		switch (status)
		{
		case 0:
			curPlayerIndex = BossDialogConfig.BossDialogs[levelIndex].StartBossIndex[imgIndex];
			dialog.text = Localization.Get( BossDialogConfig.BossDialogs[levelIndex].StartWords[wordIndex]);
			break;
		case 1:
			curPlayerIndex = BossDialogConfig.BossDialogs[levelIndex].FinishBossIndex[imgIndex];
			dialog.text = Localization.Get ( BossDialogConfig.BossDialogs[levelIndex].FinishWords[wordIndex]);
			break;
		case 2:
			curPlayerIndex = BossDialogConfig.BossDialogs[levelIndex].FailedBossIndex[imgIndex];
			dialog.text = Localization.Get ( BossDialogConfig.BossDialogs[levelIndex].FailedWords[wordIndex]);
			
			break;
		default:
			break;
		}
		Bosses[curPlayerIndex].SetActive(true);
	}
	
	public void btnNextClick()
	{
		int wordsCount = 0;
		int newImgIndex = 0;
		switch (status)
		{
		case 0:
			wordsCount = BossDialogConfig.BossDialogs[levelIndex].StartWords.Count;
			break;
		case 1:
			wordsCount = BossDialogConfig.BossDialogs[levelIndex].FinishWords.Count;
			break;
		case 2:
			wordsCount = BossDialogConfig.BossDialogs[levelIndex].FailedWords.Count;
			break;
		default:
			break;
		}
		// wordIndex and imgIndex advance together, so each boss-index list must be at least as
		// long as its word list. With three lines, clicks at index 0 and 1 advance and the click
		// at index 2 ends the dialog.
		if (wordIndex == wordsCount -1)
		{
			Bosses[curPlayerIndex].SetActive(false);
			camera.SetActive(false);
			light.SetActive(false);
			gui.BossDialogOver(status);
		}
		else
		{
			imgIndex ++;
			wordIndex ++;
			switch (status)
			{
			case 0:
				newImgIndex = BossDialogConfig.BossDialogs[levelIndex].StartBossIndex[imgIndex];
				dialog.text = Localization.Get ( BossDialogConfig.BossDialogs[levelIndex].StartWords[wordIndex]);
				break;
			case 1:
				newImgIndex = BossDialogConfig.BossDialogs[levelIndex].FinishBossIndex[imgIndex];
				dialog.text = Localization.Get ( BossDialogConfig.BossDialogs[levelIndex].FinishWords[wordIndex]);
				break;
			case 2:
				newImgIndex =  BossDialogConfig.BossDialogs[levelIndex].FailedBossIndex[imgIndex];
				dialog.text = Localization.Get ( BossDialogConfig.BossDialogs[levelIndex].FailedWords[wordIndex]);
				break;
			default:
				break;
			}
			// Models are swapped only when the speaker changes, so consecutive lines by the same
			// boss leave its model as it is.
			if (newImgIndex != curPlayerIndex)
			{
				Bosses[curPlayerIndex].SetActive(false);
				Bosses[newImgIndex].SetActive(true);
				curPlayerIndex = newImgIndex;
			}
			
		}
	}
	
	/// <summary>
	/// Any collision with this object counts as a click on Next.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		btnNextClick();
	}
}
