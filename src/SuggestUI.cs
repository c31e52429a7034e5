/*
 * Before a single-player level starts, offers the level's suggested rider, motorbike and pet, and
 * lets the player equip or buy each with jewels. Each slot gets a status: 0 for already equipped,
 * 1 for owned and 2 for not owned. The status sets the slot's sprite and whether its price shows.
 * BtnClick then equips, buys or starts, and starting after any change reloads the level.
 */
using UnityEngine;
using System.Collections.Generic;

public class SuggestUI : MonoBehaviour {
	public UILabel conditionLabel;
	public UILabel riderPrice;
	public UISprite riderImg;
	public UISprite riderStatusImg;
	public UILabel motoPrice;
	public UISprite motoImg;
	public UISprite motoStatusImg;
	public UILabel petPrice;
	public UISprite petImg;
	public UISprite petStatusImg;
	
	public GameObject sceneManager;
	
	LevelConfig config;
	int riderStatus;
	int motoStatus;
	int petStatus;
	GUIController gui;
	bool isChanged = false;
	/// <summary>
	/// Static, so it survives the level reload that btnStart triggers.
	/// </summary>
	public static bool isFirst=true;
	
	static Dictionary<string,int> fl;
	
	readonly string suggest_wrong = "suggest_th";
	readonly string suggest_right = "suggest_dh";
	readonly string suggest_change = "suggest_xz";

	// Use this for initialization
	void Start () {
        // Outside the two single modes, or after the first start, the panel deactivates itself.
        if ((SceneManager.gameMode == SceneMode.HighScoreSingle || SceneManager.gameMode == SceneMode.CommonSingle) && isFirst)
        {
		
            gui = sceneManager.GetComponent<GUIController>();
            InitUI();
        }
        else
        {
            gameObject.SetActive(false);
        }
	}
	
	void InitUI(){
		config = sceneManager.GetComponent<SceneManager>().scene.GetComponent<LevelConfig>();
		// Every condition other than racing has a target value, which is inserted into the
		// localized format string.
		if(config.ConditionIndex != (int)SingleModeTaskType.Racing){
			conditionLabel.text = string.Format(Localization.Get("Condition" + config.ConditionIndex.ToString()),config.Conditions[config.ConditionIndex]);
		}else{
			conditionLabel.text = Localization.Get("Condition" + config.ConditionIndex.ToString());
		}

		// A zero scale hides the price group; it is shown only for an unowned item.
		riderPrice.transform.parent.localScale = Vector3.zero;
		
		// Suggest indices are one-based: SuggestRider 3 reads RiderSpriteName[2] and
		// GetRiderProperty(2) but GetRiderStatus(3).
		riderImg.spriteName = GameConfig.RiderSpriteName[config.SuggestRider-1];
		if(GameConfig.playerIndex==config.SuggestRider){
			riderStatusImg.spriteName = suggest_right;
			riderStatus = 0;
		}else if(GameDataManger.GetRiderStatus(config.SuggestRider).status==1){
			riderStatusImg.spriteName = suggest_change;
			riderStatus = 1;
		}else{
			riderPrice.transform.parent.localScale = Vector3.one;
			riderPrice.text =  GameDataManger.GetRiderProperty(config.SuggestRider - 1).JewelsPrice.ToString();
			riderStatusImg.spriteName = suggest_wrong;
			riderStatus = 2;
		}
		
		motoPrice.transform.parent.localScale = Vector3.zero;
		
		motoImg.spriteName = GameConfig.MotoSpriteName[config.SuggestMoto-1];
		if(GameConfig.motorbikeIndex==config.SuggestMoto){
			motoStatusImg.spriteName = suggest_right;
			motoStatus = 0;
		}else if(GameDataManger.GetMotoStatus(config.SuggestMoto).motoStatus==1){
			motoStatusImg.spriteName = suggest_change;
			motoStatus = 1;
		}else{
			motoPrice.transform.parent.localScale = Vector3.one;
			motoPrice.text =  GameDataManger.GetMotoProperty(config.SuggestMoto - 1).JewelsPrice.ToString();
			motoStatusImg.spriteName = suggest_wrong;
			motoStatus = 2;
		}
		
		petPrice.transform.parent.localScale = Vector3.zero;
		
		petImg.spriteName = GameConfig.PetSpriteName[config.SuggestPet-1];
		if(GameConfig.currPetIndex==config.SuggestPet){
			petStatusImg.spriteName = suggest_right;
			petStatus = 0;
		}else if(GameDataManger.GetPetStatus(config.SuggestPet).status==1){
			petStatusImg.spriteName = suggest_change;
			petStatus = 1;
		}else{
			petPrice.transform.parent.localScale = Vector3.one;
			petPrice.text =  GameDataManger.GetPetProperty(config.SuggestPet - 1).JewelsPrice.ToString();
			petStatusImg.spriteName = suggest_wrong;
			petStatus = 2;
		}
			
	}
	
	public void BtnClick(GameObject obj){
		
		MotoSoundManager.Instance.PlaySceneSound(SoundType.BtnClick);
		
		// Dispatches on the name of the clicked object, so the button objects must be named
		// exactly as these cases.
		switch(obj.name){
		case "btnRider":
			// An equipped item ignores clicks; an owned one is equipped at once without cost.
			if(riderStatus == 0) return;
			if(riderStatus == 1){
				GameConfig.playerIndex = config.SuggestRider;
				GameDataManger.SetRiderIndex(GameConfig.playerIndex);
				riderStatus = 0;
				riderStatusImg.spriteName = suggest_right;
				isChanged = true;
			}else{
				// When Buy fails, the store has been opened and nothing else changes.
				if(!Buy(0,config.SuggestRider,GameDataManger.GetRiderProperty(config.SuggestRider - 1).JewelsPrice)){
					return;
				}
			}
			break;
		case "btnMoto":
			if(motoStatus == 0) return;
			if(motoStatus == 1){
				GameConfig.motorbikeIndex = config.SuggestMoto;
				GameDataManger.SetMotoIndex(config.SuggestMoto);
				motoStatus = 0;
				motoStatusImg.spriteName = suggest_right;
				isChanged = true;
			}else{
				if(!Buy(1,config.SuggestMoto,GameDataManger.GetMotoProperty(config.SuggestMoto - 1).JewelsPrice)){
					return;
				}
			}
			break;
		case "btnPet":
			if(petStatus == 0) return;
			if(petStatus == 1){
				GameConfig.petIndex = config.SuggestPet;
				GameDataManger.SetPetIndex(config.SuggestPet);
				petStatus = 0;
				petStatusImg.spriteName = suggest_right;
				isChanged = true;
			}else{
				if(!Buy(2,config.SuggestPet,GameDataManger.GetPetProperty(config.SuggestPet - 1).JewelsPrice)){
					return;
				}
			}
			break;
		case "btnStart":
			// Cleared so the reload below does not show this panel again.
			isFirst = false;
			// Any change reloads the scene after InitStatus so the new selection is used.
			// Otherwise the panel shrinks away over 0.25 seconds and the time scale goes back to
			// 1.
			if(isChanged){
				gui.InitStatus();
				Application.LoadLevel(Application.loadedLevel);
			}else{
				TweenScale.Begin(gameObject,0.25f,Vector3.zero);
				Time.timeScale = 1;
			}
			break;
		}
	}
	
	/// <summary>
	/// Type 0 pays in gold and 1 in jewels. Every caller here leaves the default, so jewels are
	/// spent, and other type values take no payment.
	/// </summary>
	bool Buy(int itemType, int index, int cost, int type = 1){
		bool result = true;
		switch (type)
        {
            case 0:
                // Short funds open the store and return false before anything is saved: 30 jewels
                // against a cost of 50 fails, while 50 against 30 leaves 20.
                if (GameDataManger.CurrentPlayerInfo.gold >= cost) {
                    GameDataManger.CurrentPlayerInfo.gold -= cost;
                }else {
                    gui.OpenStore();
                    return false;
                }
                break;
            case 1:
                if (GameDataManger.CurrentPlayerInfo.jewels >= cost) {
                    GameDataManger.CurrentPlayerInfo.jewels -= cost;
                }else {
                    gui.OpenStore();
					return false;
                }
                break;
        }
        // The payment is saved before the item is unlocked and equipped.
        GameDataManger.SavePlayerInfo();

        // Item type 0 is the rider, 1 the motorbike and 2 the pet. Each is equipped, unlocked and
        // marked as equipped, with its price hidden.
        switch (itemType)
        {
            case 0:
                GameConfig.playerIndex = index;
                GameDataManger.SetRiderIndex(index);
                GameDataManger.UnlockRider(index, "Jewel");
				riderStatus = 0;
				riderStatusImg.spriteName = suggest_right;
				riderPrice.transform.parent.localScale = Vector3.zero;
				isChanged = true;
                break;
            case 1:
                GameConfig.motorbikeIndex = index;
                GameDataManger.SetMotoIndex(index);
                GameDataManger.UnlockMoto(index, new MotoModel(1, 0, 1), "Jewel");
				motoStatus = 0;
				motoStatusImg.spriteName = suggest_right;
				motoPrice.transform.parent.localScale = Vector3.zero;
				isChanged = true;
                break;
            case 2:
                GameConfig.petIndex = index;
                GameDataManger.SetPetIndex(index);
                GameDataManger.UnlockPet(index, new PetModel(1, 1), "Jewel");
				petStatus = 0;
				petStatusImg.spriteName = suggest_right;
				petPrice.transform.parent.localScale = Vector3.zero;
				isChanged = true;
                break;
        }
		return result;
	}
	/// <summary>
	/// Lets other code make the panel show again when the next single-mode level starts.
	/// </summary>
	public static void SetIsFirstToTrue()
	{
		isFirst = true;
	}
}
