using UnityEngine;

/// <summary>
/// Drives the selectable pets on the character screen, as Player3D does for riders: one active
/// model, lock tint, smoke and pose animation. Pet index is 1-based: index n maps to pet[n - 1].
/// </summary>
public class Pet3D : MonoBehaviour
{
	public GameObject[] pet;
	public Material[] petMaterial;
	public GameObject smoke;
	Color unlockColor = new Color(0.58f, 0.58f, 0.58f);
	Color lockColor = new Color(0.2f, 0.2f, 0.2f);
	Animator petAnimator;

	void OnEnable()
	{
		GameConfig.petIndex = GameDataManger.GetPetIndex();
		Init(GameConfig.petIndex);
	}

	/// <summary>
	/// Shows only pet index; 0 or an out-of-range index hides them all.
	/// </summary>
	public void Init(int index)
	{
		for (int i = 0; i < pet.Length; i++) {
			if (i + 1 == index) {
				petAnimator = pet[i].GetComponent<Animator>();
				pet[i].SetActive(true);
			} else {
				pet[i].SetActive(false);
			}
		}
	}

	public void RefreshBtn()
	{
		pet[GameConfig.petIndex - 1].GetComponent<PetItemUI>().InitUI();
	}

	/// <summary>
	/// 1 unlocks (light tint), anything else locks (dark tint).
	/// </summary>
	public void LockAndUnlock(int isUnLock, int index)
	{
		petMaterial[index - 1].color = isUnLock == 1 ? unlockColor : lockColor;
	}

	public void ChangePet(int index)
	{
		Instantiate(smoke);
		Init(index);
	}

	public void Smoke()
	{
		Instantiate(smoke);
	}

	public void PlayPose()
	{
		if (petAnimator != null) {
			petAnimator.SetBool("IsSelect", true);
			Invoke("PlayIdle", 1.5f);
		}
	}

	void PlayIdle()
	{
		petAnimator.SetBool("IsSelect", false);
	}

	public void ResetPet(int index)
	{
		Init(index);
	}
}
