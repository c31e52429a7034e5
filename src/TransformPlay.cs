/*
 * Plays back a recorded run on a motorcycle object, moving its body and two wheels from
 * timestamped samples and firing rider animation triggers from a recorded action list. ChangeMoto
 * turns a normal motorcycle into such a replay object: it stops gravity and the controller, moves
 * the object to the Ghost layer, optionally greys its materials, strips the fork physics, then
 * adds this component and calls Replay. Replay caches the transforms and sample lists. LateUpdate
 * then reads the shared PlayTime clock each frame and keeps one cursor per track plus one for
 * actions, so each frame resumes where the last one left off.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayRecDataModel;

public class TransformPlay : MonoBehaviour
{
	private PlayRecData prd;
	private bool isReplaying = false;
	private int actionIndex = 0;
	private Transform[] recordTransforms;
	private int[] transformInfoIndex;
	/// <summary>
	/// Parallel to recordTransforms: entry 0 is the body track, 1 the front wheel and 2 the rear
	/// wheel; transformInfoIndex holds each track's current sample.
	/// </summary>
	private List<TransformInfo>[] transformSequence;
	private Animator riderAnimator;
	/// <summary>
	/// Static, so all instances share it and the shader lookup runs once.
	/// </summary>
	private static Shader ghostShader = null;
	private Transform frontFork;
	private Transform rearFork;

	public float m_ExtrapolationLimit = 0.5f; // 外推插值

	public void Replay(PlayRecData recData)
	{
		prd = recData;
		Replay();
	}

	private void Replay()
	{
		// With no data set, isReplaying stays false and LateUpdate does nothing.
		if (prd == null)
			return;

		Motorcycle_Controller moto_ctrl = transform.GetComponent<Motorcycle_Controller>();
		riderAnimator = moto_ctrl.Rider.GetComponent<Animator>();
		recordTransforms = new Transform[]{ moto_ctrl.body.transform, moto_ctrl.frontWheel, moto_ctrl.rearWheel };
		frontFork = moto_ctrl.frontFork;
		rearFork = moto_ctrl.rearFork;
		transformSequence = new List<TransformInfo>[] { prd.MotoBody, prd.FrontWheel, prd.RearWheel };
		transformInfoIndex = new int[3];
		isReplaying = true;
	}

	void LateUpdate()
	{
		if (!isReplaying)
			return ;

		float currTime = (float)PlayTime.ts.TotalSeconds;

		// Actions whose time has passed are consumed in order. One that is less than 0.2 s late is
		// played and ends the scan for this frame, while older ones are skipped. Example: at 5.1 s
		// an action stamped 4.8 is skipped and one stamped 5.0 is played.
		for(int i = actionIndex; i < prd.RiderActions.Count; ++i)
		{
			if(currTime >= prd.RiderActions[i].time)
			{
				if(currTime < prd.RiderActions[i].time + 0.2f)
				{
					PlayAction(prd.RiderActions[i].action);
					actionIndex = i + 1;
					break;
				}
				else
				{
					actionIndex = i + 1;
				}
			}
			else
			{
				break;
			}
		}

		for(int i = 0; i < recordTransforms.Length; ++i)
		{
			if(recordTransforms[i] == null)
				continue;

			List<TransformInfo> infoList = transformSequence[i];
			for(int j = transformInfoIndex[i]; j < infoList.Count; ++j)
			{
				// Before the first sample a track is left untouched; the last sample is exempt
				// from this test, so it is still applied.
				if(currTime < infoList[j].time && j != infoList.Count - 1)
					break;
				
				int indexAfter = Mathf.Min(j + 1, infoList.Count - 1);
				// When the clock has already passed the next sample, the track snaps to it,
				// advances its cursor and keeps scanning, so a long frame catches up over several
				// samples.
				if(currTime >= infoList[indexAfter].time)
				{
					transformInfoIndex[i] = indexAfter;
					recordTransforms[i].localPosition = infoList[indexAfter].localPosition.ToVector3();
					recordTransforms[i].localRotation = infoList[indexAfter].localRotation.ToQuaternion();

					// The forks follow the body's rotation and their own wheel's position.
					if(i == 0)
					{
						frontFork.localRotation = recordTransforms[i].localRotation;
						rearFork.localRotation = recordTransforms[i].localRotation;
					}
					else if(i == 1)
					{
						frontFork.localPosition = recordTransforms[i].localPosition;
					}
					else if(i == 2)
					{
						rearFork.localPosition = recordTransforms[i].localPosition;
					}
					continue;
				}
				else
				{
					TransformInfo before = infoList[j];
					TransformInfo after = infoList[indexAfter];

					// Example: samples at 1.00 and 1.05 with the clock at 1.02 give a lerp value
					// of 0.4. A gap of 0.0001 s or less uses the earlier sample as it is.
					double totalTime = after.time - before.time;
					float lerpValue = 0;
					if(totalTime > 0.0001f)
						lerpValue = (float)((currTime - before.time) / totalTime);

					recordTransforms[i].localPosition = Vector3.Lerp(before.localPosition.ToVector3(), after.localPosition.ToVector3(), lerpValue);
					recordTransforms[i].localRotation = Quaternion.Lerp(before.localRotation.ToQuaternion(), after.localRotation.ToQuaternion(), lerpValue);

					if(i == 0)
					{
						frontFork.localRotation = recordTransforms[i].localRotation;
						rearFork.localRotation = recordTransforms[i].localRotation;
					}
					else if(i == 1)
					{
						frontFork.localPosition = recordTransforms[i].localPosition;
					}
					else if(i == 2)
					{
						rearFork.localPosition = recordTransforms[i].localPosition;
					}
				}
				break;
			}
		}
	}

	private void PlayAction(RiderActionType action) {
		AnimatorStateInfo animInfo = riderAnimator.GetCurrentAnimatorStateInfo(0);
		// A trigger is refused during a transition or before 66% of the current state has played.
		// The caller has already advanced actionIndex, so a refused action is dropped, not
		// retried.
		if (riderAnimator.IsInTransition(0) || animInfo.normalizedTime <= 0.66) {
			return;
		}

		switch (action) {
		case RiderActionType.Jump:
			riderAnimator.SetTrigger("jump");
			break;
		case RiderActionType.Forward:
			riderAnimator.SetTrigger("ForwardLeap");
			break;
		case RiderActionType.Back:
			riderAnimator.SetTrigger("BackLeap");
			break;
		default:
			break;
		}
	}

	public static TransformPlay ChangeMoto(GameObject motoObj, GameObject pet, PlayRecData recData, bool ghostMode = true)
	{
		// change rigidbody
		for (int i = 0; i < motoObj.transform.childCount; ++i) {
			// Only direct children are checked, so deeper rigidbodies keep their gravity.
			Rigidbody rigidbody = motoObj.transform.GetChild(i).GetComponent<Rigidbody>();
			if(rigidbody != null && rigidbody.useGravity) {
				rigidbody.useGravity = false;
			}
		}


		Motorcycle_Controller moto_ctrl = motoObj.GetComponent<Motorcycle_Controller>();
		moto_ctrl.enabled = false;

		// Sets the root and three levels below it; deeper objects keep their layer.
		ChangeLayer(motoObj.transform, LayerMask.NameToLayer("Ghost"), 0);

		if(ghostMode)
		{
			if(ghostShader == null)
			{
				ghostShader = Shader.Find("Mobile/Transparent/Vertex Color");
			}

			Color color = new Color(0.59f, 0.59f, 0.59f, 0.59f);	// 灰色


			Material mat;
			// Reading renderer.material gives each renderer its own material copy, so greying the
			// ghost leaves other motorcycles that share the asset unchanged.
			mat = moto_ctrl.frontWheel.renderer.material;
			mat.shader = ghostShader;
			mat.color = color;

			mat = moto_ctrl.rearWheel.renderer.material;
			mat.shader = ghostShader;
			mat.color = color;

			mat = moto_ctrl.body.renderer.material;
			mat.shader = ghostShader;
			mat.color = color;

			if(moto_ctrl.frontFork.renderer != null)
			{
				mat = moto_ctrl.frontFork.renderer.material;
				mat.shader = ghostShader;
				mat.color = color;
			}

			if(moto_ctrl.rearFork.renderer != null)
			{
				mat = moto_ctrl.rearFork.renderer.material;
				mat.shader = ghostShader;
				mat.color = color;
			}

			mat = moto_ctrl.Rider.transform.FindChild("Player").renderer.material;
			mat.shader = ghostShader;
			mat.color = color;
			// A pet is greyed through its own renderer or, if it has none, through its direct
			// children's renderers.
			if(pet)
			{
				if(pet.renderer)
				{
					pet.renderer.material.shader = ghostShader;
					pet.renderer.material.color = color;
				}
				else
				{
					for(int i = 0; i < pet.transform.childCount; i++)
					{
						if(pet.transform.GetChild(i).renderer)
						{
							pet.transform.GetChild(i).renderer.material.shader = ghostShader;
							pet.transform.GetChild(i).renderer.material.color = color;
						}
					}
				}	
			}
		}


		// Fork physics is removed so that only the replay sets the forks' pose; Destroy takes
		// effect at the end of the frame.
		Destroy(moto_ctrl.frontFork.GetComponent<WheelCollider>());
		Destroy(moto_ctrl.frontFork.GetComponent<ConfigurableJoint>());
		Destroy(moto_ctrl.frontFork.GetComponent<Rigidbody>());
		Destroy(moto_ctrl.rearFork.GetComponent<WheelCollider>());
		Destroy(moto_ctrl.rearFork.GetComponent<ConfigurableJoint>());
		Destroy(moto_ctrl.rearFork.GetComponent<Rigidbody>());


		TransformPlay tp = motoObj.AddComponent<TransformPlay>();
		tp.Replay(recData);
		return tp;
	}

	private static void ChangeLayer(Transform root, int layer, int deep) {
		root.gameObject.layer = layer;
		if (deep <= 2) {
			foreach (Transform child in root) {
				// Each child is one level deeper than its parent.
				ChangeLayer(child, layer, deep + 1);
			}
		}
	}

}
