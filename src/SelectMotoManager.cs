/*
 * SelectManager is the abstract contract for paged selection screens. SelectMotoManager pages a
 * scroll view of bike items two at a time across groups 0 to 4. groupindex is the current group,
 * and each group is 0.25 of the drag range. Buttons, momentum scrolling and the refresh event all
 * update groupindex and then call InitUI.
 */
using UnityEngine;

public abstract class SelectManager : MonoBehaviour {
    protected int lastSelectIndex;
    protected int groupindex;
    public GameObject[] Items;
    public GameObject scrollView;
    public GameObject btnNext;
    public GameObject btnPre;

    public GameObject modeButton;

    public int mode;
    public abstract void NotifySelectedItem();
    public abstract void NextButtonClick();
    public abstract void PreButtonClick();
    public abstract void InitUI(bool manual);
}

public class SelectMotoManager : SelectManager {
    void Awake()
    {
        scrollView.GetComponent<UIScrollView>().onMomentumMove += checkPosition;
    }

    public void RegisterRefreshUIEvent()
    {
        // Only tab 0 shows the scroll view and the mode backgrounds. The view jumps to the
        // selected bike's group. Example: motorbikeIndex 5 gives (5+1)/2-1 = 2, a drag of 0.5, and
        // motorbikeIndex 4 gives (4+0)/2-1 = 1.
        gameObject.GetComponent<SimpleSelectUIManager>().RefreshUIEvent += (i) =>
        {
            scrollView.gameObject.SetActive(i == 0);
            modeButton.transform.FindChild("bg1").gameObject.SetActive(i == 0);
            modeButton.transform.FindChild("bg2").gameObject.SetActive(i == 0);
            if (i == 0)
            {
                modeButton.GetComponent<TweenScale>().PlayForward();
            }
            else
            {
                modeButton.GetComponent<TweenScale>().PlayReverse();
            }
            lastSelectIndex = GameConfig.motorbikeIndex;
            groupindex = (GameConfig.motorbikeIndex + GameConfig.motorbikeIndex % 2) / 2 - 1;
            scrollView.GetComponent<UIScrollView>().SetDragAmount(0.25f * groupindex, 0, false);
            InitUI(true);
        };
    }
     
    /// <summary>
    /// The group is read from the first visible name label among items 0, 2, 4, 6 and 8. If none is
    /// visible, groupindex keeps its value. It passes false, so the grid is not recentred.
    /// </summary>
    void checkPosition()
    {
        if (Items[0].transform.FindChild("Name").GetComponent<UIWidget>().isVisible)
        {
            groupindex = 0;
        }
        else if (Items[2].transform.FindChild("Name").GetComponent<UIWidget>().isVisible)
        {
            groupindex = 1;
        }
        else if (Items[4].transform.FindChild("Name").GetComponent<UIWidget>().isVisible)
        {
            groupindex = 2;
        }
        else if (Items[6].transform.FindChild("Name").GetComponent<UIWidget>().isVisible)
        {
            groupindex = 3;
        }
        else if (Items[8].transform.FindChild("Name").GetComponent<UIWidget>().isVisible)
        {
            groupindex = 4;
        }
        InitUI(false);
    }
     

	void Start () {
	
	}
    /// <summary>
    /// Redraws the previously selected item so its Selected mark clears, then records the new
    /// selection. It expects lastSelectIndex to hold a 1-based index, set by
    /// RegisterRefreshUIEvent.
    /// </summary>
    public override void NotifySelectedItem()
     {
         Items[lastSelectIndex - 1].GetComponent<SelectMotoItem>().InitUI();
         lastSelectIndex = GameConfig.motorbikeIndex; 
     }
    /// <summary>
    /// Hides the previous button at group 0 and the next button at group 4. Manual calls also
    /// recentre the grid on its nearest child.
    /// </summary>
    public override void InitUI(bool manual)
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
        if(manual) {
            scrollView.transform.FindChild("UIGrid").GetComponent<UICenterOnChild>().Recenter();
        }
     }
    public override void NextButtonClick()
    {
        // groupindex is clamped to 0..4 in both directions before the drag amount is set.
        if(groupindex != 4)
        {
            groupindex++;
        }
        scrollView.GetComponent<UIScrollView>().SetDragAmount(0.25f * groupindex, 0, false);
        InitUI(true);
    }
    
    public override void PreButtonClick()
    {
        if (groupindex != 0)
        {
            groupindex--;
        }
        scrollView.GetComponent<UIScrollView>().SetDragAmount(0.25f * groupindex, 0, false);
        InitUI(true);
    }
}
