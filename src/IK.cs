/*
 * Each animation IK pass, pulls both hands and both feet of the Animator's humanoid rig toward
 * optional target transforms, using one shared weight for position and rotation. Start caches the
 * Animator, and Unity calls OnAnimatorIK during the IK pass of the animation update.
 */
using UnityEngine;

public class IK : MonoBehaviour {
	
	//anim
	protected Animator animator;

	public Transform rightHandObj = null;
	public Transform leftHandObj = null;
	public Transform rightFootObj = null;
	public Transform leftFootObj = null;

	/// <summary>
	/// Shared blend for every goal, in the Animator's 0 to 1 range: 0 keeps the animated pose and 1
	/// places the limb fully on its target.
	/// </summary>
	public float weight = 1.0f;	
	void Start () {		
		animator = GetComponent<Animator>();
	}	
	
	void Update () {
	}
	void OnAnimatorIK()
	{
		// Cached in Start; when the object has no Animator the whole IK pass is skipped.
		if(animator)
		{			
			//set the weight of each hand and foot, and move it to its target when one is assigned.
			animator.SetIKPositionWeight(AvatarIKGoal.RightHand,weight);			
			animator.SetIKRotationWeight(AvatarIKGoal.RightHand,weight);				
			// Position and rotation are copied on every pass, so a moving target keeps dragging
			// the limb along.
			if(rightHandObj != null)
			{
				animator.SetIKPosition(AvatarIKGoal.RightHand,rightHandObj.position);
				animator.SetIKRotation(AvatarIKGoal.RightHand,rightHandObj.rotation);
			}
			animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,weight);			
			animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,weight);						
			if(leftHandObj != null)
			{
				animator.SetIKPosition(AvatarIKGoal.LeftHand,leftHandObj.position);
				animator.SetIKRotation(AvatarIKGoal.LeftHand,leftHandObj.rotation);				
			}
			
			animator.SetIKPositionWeight(AvatarIKGoal.RightFoot,weight);			
			animator.SetIKRotationWeight(AvatarIKGoal.RightFoot,weight);				
			if(rightFootObj != null)
			{
				animator.SetIKPosition(AvatarIKGoal.RightFoot,rightFootObj.position);
				animator.SetIKRotation(AvatarIKGoal.RightFoot,rightFootObj.rotation);
			}
			animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot,weight);			
			animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot,weight);				
			if(leftFootObj != null)
			{
				animator.SetIKPosition(AvatarIKGoal.LeftFoot,leftFootObj.position);
				animator.SetIKRotation(AvatarIKGoal.LeftFoot,leftFootObj.rotation);			
			}
		}
	}		
}
