/*
 * Shows one rider model from the player array at a time, chosen by a 1-based index read from saved
 * data when the object is enabled. It also drives that rider's selection pose, smoke effect, lock
 * tint and placement tweens. Init and ResetPlayer both activate only the entry at index-1 and hide
 * the rest. Only Init caches the Animator that PlayPose and PlayIdle use, so those act on
 * whichever rider Init last showed.
 */
using UnityEngine;

public class Player3D : MonoBehaviour
{
		public GameObject[] player;
		public Material[] playerMaterial;
		public GameObject smoke;
		/// <summary>
		/// Grey tints that LockAndUnlock writes straight onto the materials; the lighter one marks
		/// an unlocked rider.
		/// </summary>
		Color unlockColor = new Color(0.58f, 0.58f, 0.58f);
		Color lockColor = new Color(0.2f, 0.2f, 0.2f);
		/// <summary>
		/// Local position that MovePlayer tweens every rider to.
		/// </summary>
		Vector3 selectPostion = new Vector3(-0.04f, 0.25f, -0.15f);
		Animator playerAnimator;

		void Awake()
		{
		
		}

		void Start()
		{
		
		}
		
		void Update()
		{
		
		}

		void OnEnable()
		{
				// The saved index is written back to GameConfig so that RefreshBtn, PlayPose and
				// PlayIdle read the same rider.
				GameConfig.playerIndex = GameDataManger.GetRiderIndex();
				Init(GameConfig.playerIndex);
		}
	
			/// <summary>
			/// 显示index角色
			/// </summary>
			/// <param name="index">骑手索引（1，2）</param>
		void Init(int index)
		{
				// Indexes are 1-based, so index 2 shows player[1] and hides every other entry. An
				// index of 0 or one above the array length hides all of them and keeps the
				// previous Animator.
				for (int i=0; i< player.Length; i++) {
						if (i + 1 == index) {
								playerAnimator = player [i].GetComponent<Animator> ();
								player [i].SetActive (true);
						} else {
								player [i].SetActive (false);
						}
				}
		}

		public void RefreshBtn()
		{
				player [GameConfig.playerIndex - 1].GetComponent<PlayerItemUI>().InitUI();
		}
	

	/// <summary>
	/// 解锁锁定人物
	/// </summary>
	/// <param name="isUnLock">If set to <c>0</c> 锁定 <c>1</c> 解锁.</param>
	/// <param name="index">人物索引</param>
		public void LockAndUnlock(int isUnLock, int index)
		{
				if (isUnLock == 1) {
						// index is 1-based here too, so index 1 tints playerMaterial[0]; any
						// isUnLock other than 1 counts as locked.
						playerMaterial [index - 1].color = unlockColor;
				} else {
						playerMaterial [index - 1].color = lockColor;
				}
		}

	/// <summary>
	/// 索引下骑手的烟雾效果
	/// </summary>
	/// <param name="index">骑手索引</param>
		public void ChangePlayer(int index)
		{
				GameObject.Instantiate (smoke);
				Init (index);
		}

		public void Smoke()
		{
				GameObject.Instantiate (smoke);
		}

		public void PlayPose()
		{
				// Riders 2, 4 and 5 use the girl pose bool and hold it 2.5 s, while all others use
				// IsSelect for 1.5 s. PlayIdle then clears the same bool by the same test.
				if (GameConfig.playerIndex == 2 || GameConfig.playerIndex == 4 || GameConfig.playerIndex == 5) {
						playerAnimator.SetBool ("IsGirlSelect", true);
						Invoke ("PlayIdle", 2.5f);
				} else {
						playerAnimator.SetBool ("IsSelect", true);
						Invoke ("PlayIdle", 1.5f);
				}
		}

		void PlayIdle()
		{
				if (GameConfig.playerIndex == 2 || GameConfig.playerIndex == 4 || GameConfig.playerIndex == 5) {
						playerAnimator.SetBool ("IsGirlSelect", false);
				} else {
						playerAnimator.SetBool ("IsSelect", false);
				}
		}

		public void MovePlayer()
		{
				for (int i = 0; i < player.Length; i++) {
						// Every rider, shown or hidden, moves to the same spot at full scale over
						// 0.25 s.
						TweenPosition.Begin (player [i], 0.25f, selectPostion);
						TweenScale.Begin (player [i], 0.25f, Vector3.one);
				}
		}

		public void ResetPlayer(int index)
		{
				for (int i=0; i< player.Length; i++) {
						if (i + 1 == index) {
				
								player [i].SetActive (true);
						} else {
								player [i].SetActive (false);
						}
				}
				// The chosen rider is placed back at a fixed spot at 0.9 scale, which undoes
				// MovePlayer for that rider only.
				player [index -1].transform.localPosition = new Vector3 (-0.66f, 0.25f, -0.79f);
				player [index -1].transform.localScale = new Vector3 (0.9f, 0.9f, 0.9f);
		}

}
