/*
 * Drives one level button on the single-player map. The level number comes from the GameObject's
 * name ("Level" followed by digits). Init loads the stored LevelModel, or builds a default one,
 * and sets the button sprite, number label and stars. Child widgets are found once by path under
 * "Button", and the click goes to SinglePlayerUI five parents up. StartAnim plays a timed unlock
 * animation, and when it ends RefreshLevel redraws the real state.
 */
using UnityEngine;

public class LevelUI : MonoBehaviour {
	
	private GameObject levelBtn;
	
	private UILabel lv;
	
	private UISprite star1;
	private UISprite star2;
	private UISprite star3;
	
	private UISprite bgIcon;
	
	private LevelModel levelModel;
	
	private int animValue = 0;
	
	/// <summary>
	/// Unlock animation frames, stepped one per UnlockAnim call.
	/// </summary>
	string[] unlockAnim = {"level_an_5", "level_an_6", "level_an_7", "level_an_8", "level_an_9"};
	
	void Awake()
	{
	}

	void OnEnable () {
		Init();
	}
	
	void OnDisable()
	{
	}
	
	//仅限SinglePlayerUI使用
	public LevelModel GetModel(int index)
	{
		// Returns the cached model without checking index, so the first model loaded, here or by
		// Init, wins until Init replaces it.
		if(levelModel != null)
		{
			return levelModel;
		}
		
		levelModel = GameData.Get<LevelModel>(GameKey.Level.ToString() + index);
		if(levelModel == null)
		{
			levelModel = new LevelModel();
			// Default when nothing is saved: level 1 is open with no stars, odd levels past the
			// first scene start as JEWEL, and all others keep LevelModel's default status.
			if(index == 1)
			{
				levelModel.lvStar = LevelStatus.NOSTAR;
			}else if(index > GameConfig.levelCountInScene && index % 2 == 1)
			{
				levelModel.lvStar = LevelStatus.JEWEL;
			}
		}
		
		return levelModel;
	}
	
	public void RefreshLevel()
	{
		Init();
	}
	
	void Init()
	{
		// "Level12" gives 12; a name in any other form throws here.
		int lvNum = int.Parse(gameObject.name.Replace ("Level",string.Empty));
		levelModel = GameData.Get<LevelModel>(GameKey.Level.ToString() + lvNum);
		if(levelModel == null)
		{
			levelModel = new LevelModel();
			if(lvNum == 1)
			{
				levelModel.lvStar = LevelStatus.NOSTAR;
			}else if(lvNum > GameConfig.levelCountInScene && lvNum % 2 == 1)
			{
				levelModel.lvStar = LevelStatus.JEWEL;
			}
		}
		
		if(lv == null)
		{
			lv = transform.FindChild("Button").FindChild("LvNum").GetComponent<UILabel>();
		}
		if(levelBtn == null)
		{
			levelBtn = transform.FindChild("Button").gameObject;
			// The click handler is assigned only when the button is first found, so it is attached
			// once.
			UIEventListener.Get(levelBtn).onClick = transform.parent.parent.parent.parent.parent.GetComponent<SinglePlayerUI>().LevelClick;
		}
		if(star1 == null)
		{
			star1 = transform.FindChild("Button").FindChild("Star").FindChild("Star1").GetComponent<UISprite>();
		}
		if(star2 == null)
		{
			star2 = transform.FindChild("Button").FindChild("Star").FindChild("Star2").GetComponent<UISprite>();
		}
		if(star3 == null)
		{
			star3 = transform.FindChild("Button").FindChild("Star").FindChild("Star3").GetComponent<UISprite>();
		}
		if(bgIcon == null)
		{
			bgIcon = transform.FindChild("Button").FindChild("Background").GetComponent<UISprite>();
		}
		
		if(lvNum % 10 != 0)
		{
			levelBtn.GetComponent<UIButton>().normalSprite = "level_an_1";
			// The number is shown relative to the scene; with levelCountInScene = 20, level 25
			// shows "05". Multiples of 10 use the boss sprite and show no number.
			lv.text = (lvNum > GameConfig.levelCountInScene?lvNum - GameConfig.levelCountInScene:lvNum).ToString("00");
		}else{
			levelBtn.GetComponent<UIButton>().normalSprite = "level_an_2";
			lv.text = string.Empty;
		}
		
		// The first flag means unlocked and the rest mean filled stars: NOSTAR is unlocked with
		// three empty stars, and LOCK and JEWEL are locked.
		switch(levelModel.lvStar)
		{
			case LevelStatus.JEWEL:
				InitStatus(false,false, false, false,true);
				break;
			case LevelStatus.LOCK:
				InitStatus(false,false, false,false);
				break;
			case LevelStatus.NOSTAR:
				InitStatus(true,false, false,false);
				break;
			case LevelStatus.ONESTAR:
				InitStatus(true,true, false,false);
				break;
			case LevelStatus.TWOSTAR:
				InitStatus(true,true, true,false);
				break;
			case LevelStatus.THREESTAR:
				InitStatus(true,true, true,true);
				break;
		}
	}
	
	/// <summary>
	/// Unlocked: the number is white and the stars are visible. Locked: the number is cleared and
	/// the stars are hidden.
	/// </summary>
	void InitStatus(bool isUnlocked,bool isStar1, bool isStar2, bool isStar3, bool isJewel = false)
	{
		if(isUnlocked)
		{
			lv.color = Color.white;
			star1.enabled = true;
			star2.enabled = true;
			star3.enabled = true;
		}else{
			// The locked path replaces the sprite Init just set and clears the number, so locked
			// boss levels look the same as other locked levels apart from JEWEL.
			lv.color = Color.gray;
			
			if(isJewel){
				levelBtn.GetComponent<UIButton>().normalSprite = "level_an_4";
			}else{
				levelBtn.GetComponent<UIButton>().normalSprite = "level_an_3";
			}
			
			lv.text = string.Empty;
			star1.enabled = false;
			star2.enabled = false;
			star3.enabled = false;
		}
		// Hidden stars keep whatever sprite they had; only visible ones are switched to the empty
		// sprite.
		if(isStar1)
		{
			star1.spriteName = "level_star_2";
		}else if(star1.enabled)
		{
			star1.spriteName = "level_star_1";
		}
		
		if(isStar2)
		{
			star2.spriteName = "level_star_2";
		}else if(star2.enabled)
		{
			star2.spriteName = "level_star_1";
		}
		
		if(isStar3)
		{
			star3.spriteName = "level_star_2";
		}else if(star3.enabled)
		{
			star3.spriteName = "level_star_1";
		}
	}
	
	/*仅用于宝石解锁动画*/
	public void StartAnim()
	{
		if(lv == null)
		{
			lv = transform.FindChild("Button").FindChild("LvNum").GetComponent<UILabel>();
		}
		if(levelBtn == null)
		{
			levelBtn = transform.FindChild("Button").gameObject;
			UIEventListener.Get(levelBtn).onClick = transform.parent.parent.parent.parent.parent.GetComponent<SinglePlayerUI>().LevelClick;
		}
		// Starts from the locked look with no number and no stars; after 1 s, UnlockAnim runs
		// every 0.1 s.
		levelBtn.GetComponent<UIButton>().normalSprite = "level_an_3";
		if(star1 == null)
		{
			star1 = transform.FindChild("Button").FindChild("Star").FindChild("Star1").GetComponent<UISprite>();
		}
		if(star2 == null)
		{
			star2 = transform.FindChild("Button").FindChild("Star").FindChild("Star2").GetComponent<UISprite>();
		}
		if(star3 == null)
		{
			star3 = transform.FindChild("Button").FindChild("Star").FindChild("Star3").GetComponent<UISprite>();
		}
		if(bgIcon == null)
		{
			bgIcon = transform.FindChild("Button").FindChild("Background").GetComponent<UISprite>();
		}
			
		lv.text = string.Empty;
		star1.enabled = false;
		star2.enabled = false;
		star3.enabled = false;
		
		InvokeRepeating("UnlockAnim",1, 0.1f);
	}
	
	public void StopAnim()
	{
		CancelInvoke("UnlockAnim");
	}
	
	void UnlockAnim()
	{
		// After five frames, about 0.5 s, the counter resets, the repeat stops, and Init redraws
		// the button from saved data.
		if(animValue < 5)
		{
			levelBtn.GetComponent<UIButton>().normalSprite = unlockAnim[animValue];
			animValue ++;
		}else{
			animValue = 0;
			StopAnim();
			RefreshLevel();
		}
	}
}
