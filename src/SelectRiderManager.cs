/*
 * Pages a scroll view of rider cards in groups of two, with groupindex running from 0 to 4. It
 * syncs the index with momentum dragging, the arrow buttons and the current rider selection. It
 * answers mode 1 of SimpleSelectUIManager.RefreshUIEvent, and on a new selection it redraws the
 * card selected before.
 */
using UnityEngine;

public class SelectRiderManager : SelectManager
{
	void Awake()
	{
		scrollView.GetComponent<UIScrollView>().onMomentumMove += checkPosition;
	}

	public void RegisterRefreshUIEvent()
	{
		gameObject.GetComponent<SimpleSelectUIManager>().RefreshUIEvent += (i =>
		{
			// Only mode 1 shows the rider list; other modes hide it and play the mode button's
			// scale tween in reverse.
			scrollView.gameObject.SetActive(i == 1);
			modeButton.transform.FindChild("bg1").gameObject.SetActive(i == 1);
			modeButton.transform.FindChild("bg2").gameObject.SetActive(i == 1);
			if(i == 1)
			{
				modeButton.GetComponent<TweenScale>().PlayForward();
			}
			else
			{
				modeButton.GetComponent<TweenScale>().PlayReverse();
			}

			lastSelectIndex = GameConfig.playerIndex;
			// Example: rider 5 gives (5+1)/2-1 = 2 and a drag amount of 0.25*2 = 0.5. The five
			// groups step by 0.25 from 0 to 1.
			groupindex = ((GameConfig.playerIndex + GameConfig.playerIndex % 2) / 2) - 1;	 																				//calc show group index
			scrollView.GetComponent<UIScrollView>().SetDragAmount(0.25f * groupindex, 0f, false);
			InitUI(true);
		});
	}

	void checkPosition()
	{
		// The first group whose leading card name is visible wins; with none visible, groupindex
		// is unchanged. Recentring is skipped so the drag carries on.
		if(Items[0].transform.FindChild("Name").GetComponent<UIWidget>().isVisible)
		{
			groupindex = 0;
		}
		else if(Items[2].transform.FindChild("Name").GetComponent<UIWidget>().isVisible)
		{
			groupindex = 1;
		}
		else if(Items[4].transform.FindChild("Name").GetComponent<UIWidget>().isVisible)
		{
			groupindex = 2;
		}
		else if(Items[6].transform.FindChild("Name").GetComponent<UIWidget>().isVisible)
		{
			groupindex = 3;
		}
		else if(Items[8].transform.FindChild("Name").GetComponent<UIWidget>().isVisible)
		{
			groupindex = 4;
		}
		InitUI (false);
	}
	
	void Start ()
	{

	}

	public override void NotifySelectedItem ()
	{
		// Reads the old selection before storing the new one, so the previously selected card
		// loses its marker.
		Items[lastSelectIndex - 1].GetComponent<SelectRiderItem>().InitUI();
		lastSelectIndex = GameConfig.playerIndex;
	}

	public override void InitUI (bool manual)
	{
		if(groupindex == 0)
		{
			btnPre.SetActive(false);
			btnNext.SetActive(true);
		}
		else if(groupindex == 4)
		{
			btnPre.SetActive(true);
			btnNext.SetActive(false);
		}
		else
		{
			btnPre.SetActive(true);
			btnNext.SetActive(true);
		}
		if(manual)
			scrollView.transform.FindChild("UIGrid").GetComponent<UICenterOnChild>().Recenter();
	}

	public override void NextButtonClick ()
	{
		// Clamps at the last group before moving the scroll view and updating the arrows.
		if(groupindex != 4)
			groupindex++;
		scrollView.GetComponent<UIScrollView>().SetDragAmount(0.25f * groupindex, 0f, false);
		InitUI(true);
	}

	public override void PreButtonClick ()
	{
		if(groupindex != 0)
			groupindex--;
		scrollView.GetComponent<UIScrollView>().SetDragAmount(0.25f * groupindex, 0f, false);
		InitUI(true);
	}
}
