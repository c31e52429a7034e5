/*
 * Reports a Height task condition when a collider tagged Player enters this trigger.
 */
using UnityEngine;

//单机模式高度任务触发器
public class SingleTaskHeightTrigger : SingleModeTask {
	void OnTriggerEnter(Collider col){
		if (col.tag == "Player") {//摔倒时触发
			SingleModeTask.ConditionTrigger(SingleModeTaskType.Height, 0);
		}
	}
}
