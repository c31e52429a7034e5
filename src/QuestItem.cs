/*
 * A collectable that reacts when the player touches it during an unfinished game. It attaches its
 * parent to the player, shows the glow, plays a sound and removes the parent after 0.6 seconds.
 * Collected IDs go into a static list that outlives scene loads, so Awake removes items already
 * collected. Awake also removes every item in the CreatGame, MultipleGame and ReplayNoTouch modes.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestItem : MonoBehaviour
{
    public static List<int> DestroyItemIDs = new List<int>();
    [System.Serializable]
	public enum QuestItemType { GoldCoin, N2O, Star };
	public QuestItemType itemType;
    public int ID;
	public int count = 1;
    												
    void OnTriggerEnter(Collider col)
    {        
	    if(col.tag == "Player" && GUIController.GameStatus == GuiStatus.NOT_FINISH)
	    {
		    transform.parent.parent = col.transform;
		    transform.parent.FindChild( "Glow" ).gameObject.SetActive(true);
		    AudioClips.Instance.playStar();
		    
		    if(itemType == QuestItemType.Star)
		    {
		        SingleModeTask.ConditionTrigger(SingleModeTaskType.GetItem, count);
		    }

            DestroyItemIDs.Add(ID);
            Destroy(transform.parent.gameObject, 0.6f);
            // Deactivating this object at once keeps the trigger from firing again before the
            // delayed Destroy runs.
            gameObject.SetActive(false);
	    }
    }
    
    void Awake()
    {
        if ((SceneManager.gameMode == SceneMode.CreatGame) ||
            (SceneManager.gameMode == SceneMode.MultipleGame) ||
            (SceneManager.gameMode == SceneMode.ReplayNoTouch))
        {
            Destroy(transform.parent.gameObject);
            return;
        }

        if (DestroyItemIDs.Contains(ID))
        {
            Destroy(transform.parent.gameObject);
        }
    }
}
