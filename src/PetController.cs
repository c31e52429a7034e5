/*
 * Moves a pet rig after the assigned moto body each LateUpdate and picks idle or speed animations
 * from the speed of the moto's rigidbody. Nothing happens until moto is set, which
 * SceneManager.createPet does. The root eases toward the moto plus lookOffset, while the movable
 * child bobs on a sine wave at petOffset and keeps facing the moto.
 */
using UnityEngine;

/// <summary>
/// 宠物控制器
/// </summary>
public class PetController : MonoBehaviour{
	public Transform movable;
	public Vector3 petOffset = new Vector3(-0.3f, 0f, -0.4f);
	public Vector3 lookOffset = new Vector3(0f, 0.6f, 0f);
	[Range(1, 15)]
	public int damping = 6;
	[Range(1, 4)]
	public float upDownSpeed = 2.5f;
	[Range(0.05f, 0.2f)]
	public float upDownHeight = 0.1f;
	public Animator rootAnimator;
	public Animator petAnimator;
	#region 宠物动画管理
	Vector3 targetPos;
	float highSpeedTime = 0;
	float lowSpeedTime = 0;

	int lowSpeedCount;

	void PlayPetAround() {
		rootAnimator.SetBool("RootPetRotate", true);
	}

	void StopPetAround() {
		rootAnimator.SetBool("RootPetRotate", false);
	}
	#endregion

	[HideInInspector]
	public Transform moto;

	void LateUpdate() {
		if (moto == null) {
			return;
		}

		// damping times deltaTime is the lerp fraction; at damping 6 and 60 fps the root closes
		// about 10% of the gap each frame.
		transform.position = Vector3.Lerp(transform.position, moto.position + lookOffset, damping * Time.deltaTime);


		// The bob ranges over plus or minus upDownHeight, and the look target moves only half as
		// far, so the pet's facing shifts a little as it bobs.
		var offsetY = Vector3.up * Mathf.Sin(Time.time * upDownSpeed) * upDownHeight;
		targetPos = moto.position + lookOffset + offsetY / 2f;
		movable.transform.localPosition = petOffset + offsetY;
		movable.LookAt(targetPos);

		// Below speed 0.5, one idle animation plays every 6 seconds, stepping lowSpeedCount
		// through cases 0 to 4 and then the default case.
		if (moto.rigidbody.velocity.magnitude < 0.5f) {
			if (Time.time - lowSpeedTime > 6) {
				lowSpeedTime = Time.time;
				switch (lowSpeedCount) {
					case 0:
						{
							if (Random.Range(0, 100) < 50)
								petAnimator.Play("PetRotate");
							else
								petAnimator.Play("PetJumpTune");
						}
						break;

					case 1:
						{
							petAnimator.Play("PetScale");
						}
						break;

					case 2:
						{
							petAnimator.Play("PetOvertu");
						}
						break;

					case 3:
						{
							petAnimator.Play("PetSwing");
						}
						break;

					case 4:
						{
							if (Random.Range(0, 100) < 50) {
								if (Random.Range(0, 100) < 60) {
									petAnimator.Play("PetRotate");
								}
								PlayPetAround();
							}
							else
								petAnimator.Play("PetJumpOver");
						}
						break;

					default:
						{
							petAnimator.Play("PetGoGo");
							// Set to -1 so that the increment below restarts the sequence at case
							// 0.
							lowSpeedCount = -1;
						}
						break;
				}
				++lowSpeedCount;
			}
		}
		else {
			// Any movement resets the idle sequence and restarts the 6-second wait.
			lowSpeedCount = 0;
			lowSpeedTime = Time.time;
		}

		// Above speed 5, a cheer or a jump plays at most once every 5 seconds, independent of the
		// idle branch.
		if (moto.rigidbody.velocity.magnitude > 5 && Time.time - highSpeedTime > 5) {
			highSpeedTime = Time.time;
			if (Random.Range(0, 100) < 50) {
				petAnimator.Play("PetGoGo");
			}
			else {
				petAnimator.Play("PetJumpOver");
			}
		}
	}
}
