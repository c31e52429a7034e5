/*
 * Pages a horizontal scroll view of pet cards in groups of two. It keeps groupindex (0 to 3) in
 * step with dragging, the next and previous arrows, and the current pet selection. It answers mode
 * 2 of SimpleSelectUIManager.RefreshUIEvent and redraws the previously selected card when a new
 * pet is chosen.
 */
using UnityEngine;

public class SelectPetManager : SelectManager
{
	void Awake()
	{
		// Momentum scrolling recomputes which group is in view.
		scrollView.GetComponent<UIScrollView>().onMomentumMove += checkPosition;
	}

	public void RegisterRefreshUIEvent()
	{
		gameObject.GetComponent<SimpleSelectUIManager>().RefreshUIEvent += (i =>
		    {
				// Only mode 2 shows the pet list; other modes hide it and play the mode button's
				// scale tween in reverse.
				scrollView.gameObject.SetActive(i == 2);
				modeButton.transform.FindChild("bg1").gameObject.SetActive(i == 2);
				modeButton.transform.FindChild("bg2").gameObject.SetActive(i == 2);
				if(i == 2)
				{
					modeButton.GetComponent<TweenScale>().PlayForward();
				}
				else
				{
					modeButton.GetComponent<TweenScale>().PlayReverse();
				}

				lastSelectIndex = GameConfig.petIndex;
				// Maps the 1-based pet number to its two-card group: pets 1 and 2 give 0, and pet
				// 3 gives (3+1)/2-1 = 1. A drag amount of groupindex/3 spans 0 to 1 over the four
				// groups.
				groupindex = ((GameConfig.petIndex + GameConfig.petIndex % 2) / 2) - 1;	 																				//calc show group index
				scrollView.GetComponent<UIScrollView>().SetDragAmount(1f / 3 * groupindex, 0f, false);
				InitUI(true);
			});
	}

	void checkPosition()
	{
		// The first group whose leading card name is visible wins; if none is visible, groupindex
		// keeps its old value. InitUI(false) updates the arrows without recentring.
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
		InitUI (false);
	}

	void Start ()
	{

	}

	public override void NotifySelectedItem ()
	{
		// lastSelectIndex still holds the old selection here, so it must be read before it is
		// overwritten.
		Items[lastSelectIndex - 1].GetComponent<SelectPetItem>().InitUI();
		lastSelectIndex = GameConfig.petIndex;
	}

	public override void InitUI (bool manual)
	{
		// Hides the previous arrow on the first group and the next arrow on the last.
		if(groupindex == 0)
		{
			btnPre.SetActive(false);
			btnNext.SetActive(true);
		}
		else if(groupindex == 3)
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
		if(groupindex != 3)
			groupindex++;
		scrollView.GetComponent<UIScrollView>().SetDragAmount(1f / 3 * groupindex, 0f, false);
		InitUI(true);
	}

	public override void PreButtonClick ()
	{
		if(groupindex != 0)
			groupindex--;
		scrollView.GetComponent<UIScrollView>().SetDragAmount(1f / 3 * groupindex, 0f, false);
		InitUI(true);
	}
}
