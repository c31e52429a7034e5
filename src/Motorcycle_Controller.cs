/*
 * Runs the player's motorcycle on rigidbody physics: each FixedUpdate reads keyboard axes when
 * useKeyboard is set and counts in-air flips, then MotoController turns the input flags or device
 * tilt into wheel torque, body pitch torque, jump forces and engine sounds. Start loads stats from
 * the moto, rider and pet tables; the sound manager and play UI must be injected before physics
 * runs.
 */
using UnityEngine;
using System.Collections;

public class Motorcycle_Controller : SingleModeTask {

	public bool enableControl = true;

   	/// <summary>
   	/// While false, MotoController stops engine sounds, freezes Z position and skips all input.
   	/// </summary>
   	public bool isControllable = false;
	public bool useKeyboard = false;
	
	public float speed = 60.0f;

	float tiltSensitivity = 0.13f;
	float groundedWeightFactor = 20.0f;
	float inAirRotationSpeed = 10.0f;
	float wheelieStrength = 15.0f;


	public Rigidbody body;
	public Transform frontFork;
	public Transform frontWheel;
	public Transform rearFork;
	public Transform rearWheel;
	
	public Transform PlayerCollider;

	/// <summary>
	/// Assigning Rider also caches its Animator, which PlayAnimation uses without a null check.
	/// </summary>
	[HideInInspector]
	public GameObject Rider {
		get {
			return rider;
		}
		set {
			rider = value;
			_animator = rider.GetComponent<Animator>();
		}

	}
	
	GameObject rider;

	public float flexibility = 1.0f;

	float jumpForce = 2.0f;
	float jumpOffset = 0.0f;
	/// <summary>
	/// The air jump needs jumpCnt 1 still below jumpRestriction, so it happens only when
	/// jumpRestriction is at least 2.
	/// </summary>
	int jumpRestriction = 1;

	float tiltOffset = 0.4f;
	
	RaycastHit hit;

	public bool onGround;
	/// <summary>
	/// True only when neither fork's WheelCollider reports contact; one grounded wheel means not in
	/// the air.
	/// </summary>
	public bool inAir {
		get {
			return (!frontFork.GetComponent<WheelCollider>().isGrounded 
			        && !rearFork.GetComponent<WheelCollider>().isGrounded);
		}
	}

	public static Vector3 motoPosition;

	float volumeFactor = 1.0f;
	float pitchFactor = 1.0f;

	bool jump;
	/// <summary>
	/// Jumps used since the last wheel contact reported through OnWheelCollision.
	/// </summary>
	uint jumpCnt;
	bool jumpCD = false;
	private float pitch;
	private Coroutine runCoroutine;

	private bool isUseFire;
	public bool GasCanUse(){
		return !isUseFire;
	}
	
	/// <summary>
	/// A boost started while one runs stops the old countdown and undoes its bonus first, so the
	/// bonus is counted once.
	/// </summary>
	private void SetGas(){
		if(isUseFire == false){
			runCoroutine = StartCoroutine(GasTimeCountdown());
			isUseFire = true;
		}else{
			StopCoroutine(runCoroutine);
			InitGas();
			runCoroutine = StartCoroutine(GasTimeCountdown());
		}
	}
	
	/// <summary>
	/// Each call must match one GasTimeCountdown start: with speed 60 and gasIncreaseSpeed 20,
	/// speed is 80 during the boost and 60 after.
	/// </summary>
	private void InitGas(){
		transform.FindChild("MotoBody").FindChild("MotoFire").gameObject.SetActive(false);
		speed -= GameConfig.gasIncreaseSpeed;
	}
	
	/// <summary>
	/// Only speed changes, not the maxAngularVelocity set in Start, so the boost raises drive
	/// torque but not the spin cap.
	/// </summary>
	private IEnumerator GasTimeCountdown(){
		transform.FindChild("MotoBody").FindChild("MotoFire").gameObject.SetActive(true);
		speed += GameConfig.gasIncreaseSpeed;
		yield return new WaitForSeconds(GameConfig.gasLiftTime);
		isUseFire = false;
		runCoroutine = null;
		InitGas();

		_playUI.transform.FindChild("Gas Button").GetComponent<UIButton>().isEnabled = true;
		_playUI.transform.FindChild("Gas Button").FindChild("BackgroundImg").GetComponent<UISprite>().color = new Color(1,1,1);
	}
	
	/// <summary>
	/// onGround becomes true only for Ground-tagged contacts, but any reported wheel contact resets
	/// jumpCnt and re-arms the ground jump.
	/// </summary>
	public void OnWheelCollision(Collision collision) {
		if(collision.transform.tag == "Ground") 
			onGround = true;
		else
			onGround = false;
		jumpCnt = 0;
	}
	
	public void OnWheelCollisionExit(Collision collision) {
		onGround = false;
	}
	
	
	void Awake() {
		motoPosition = body.position;
	}
	bool isPlaying = true;
	void Start() {
		// The moto, rider and pet tables are indexed with the 1-based GameConfig selections, so a
		// selection of 0 falls outside them.
		ApplyMotoConfig(MotoConfig.MotoPropertys[GameConfig.motorbikeIndex - 1], 
		                RiderConfig.RiderPropertys[GameConfig.playerIndex -1], 
		                PetConfig.PetPropertys[GameConfig.petIndex - 1],
		                GameDataManger.GetMotoLv(GameConfig.motorbikeIndex));
		
		Input.multiTouchEnabled = true;
		isPlaying = true;
		Physics.IgnoreCollision(frontWheel.collider, body.collider);
		Physics.IgnoreCollision(rearWheel.collider, body.collider);
		Physics.IgnoreCollision(PlayerCollider.collider, body.collider);
		Physics.IgnoreCollision(PlayerCollider.collider, frontWheel.collider);
		Physics.IgnoreCollision(PlayerCollider.collider, rearWheel.collider);

		// The larger X component makes the body resist pitching about X, the axis every pitch
		// torque uses.
		body.rigidbody.inertiaTensor = new Vector3(6, 1, 1);

		SetWheelsSpeed(speed);
		SetRigidbodyPara();

		if (Application.isEditor) {
			useKeyboard = true;
		}
	}

	bool left = false;
	bool right = false;
	bool leftORrightPressed = false;
	
	bool accelerate = false;
	bool brake = false;

	public void FreezeMotor() {
		rearWheel.rigidbody.freezeRotation = true;
		frontWheel.rigidbody.freezeRotation = true;
	}

	/// <summary>
	/// 0 under 10 rad/s of rear-wheel spin, 1 when faster with non-negative X (the accelerate
	/// direction), 2 otherwise; (-12, 0, 0) gives 2.
	/// </summary>
	int moveStatus {
		get 
		{
			if(rearWheel.rigidbody.angularVelocity.magnitude < 10)
			{
				return 0;
			}
			else if(rearWheel.rigidbody.angularVelocity.magnitude >= 10)
			{
				if(rearWheel.rigidbody.angularVelocity.x >= 0)
					return 1;
			}
			return 2;
		}
	}

	void SetAccelerate(bool value) {
		if(moveStatus == 2)
		{
			_motoSoundManager.PlayMotoSound(SoundType.Deacc);
		}
		accelerate = value;
	}
	
	void SetBreak(bool value) {
		if (value)
		{
			_motoSoundManager.PlayMotoSound(SoundType.Deacc);
		}
		brake = value;
	}
	
	void SetLeft(bool value) {
		left = value;
	}
	
	void SetRight(bool value) {
		right = value;
	}
	
	void SetJump(bool value) {
		jump = value;
	}
	
	bool flip = false;

	void FixedUpdate() {
		motoPosition = body.position;

		// Keyboard axes overwrite the direction, throttle, brake and jump flags every step;
		// otherwise the flags keep what the Set methods stored.
		if(useKeyboard) {
			if(Input.GetAxisRaw("Horizontal") != 0) {
				leftORrightPressed = true;
			}else {
				leftORrightPressed = false;
			}
			if(Input.GetAxisRaw("Horizontal") > 0) {
				right = true;
			} else {
				right = false;
			}
			
			if(Input.GetAxisRaw("Horizontal") < 0) {
				left = true;
			} else {
				left = false;
			}
			
			if(Input.GetAxisRaw("Vertical") > 0) {
				if(moveStatus == 2)
				{
					_motoSoundManager.PlayMotoSound(SoundType.Deacc);
				}

				accelerate = true;
			} else {
				accelerate = false;
			}

			// Braking plays the deceleration sound only while the rear wheel rolls forward.
			if(Input.GetAxisRaw("Vertical") < 0) {
				brake = true; 
				if(moveStatus == 1)
				{
					_motoSoundManager.PlayMotoSound(SoundType.Deacc);
				}

			} else {
				brake = false;
			}

			if (Input.GetButton("Jump")) {
				jump = true;
			} else  {
				jump = false;
			}
		}

		// Vector3.Angle compares the facing direction with the track's forward direction. The flip
		// flag blocks further counting until the angle drops below 10 again.
		if(!flip && inAir && Vector3.Angle(Vector3.forward, body.transform.forward) > 150.0f && GUIController.GameStatus == GuiStatus.NOT_FINISH)
		{
			flip = true;

			// Negative X angular velocity counts a backflip, anything else a frontflip; tasks are
			// notified only in the two single-player modes.
			if(body.rigidbody.angularVelocity.x < 0)
			{
				backflipCount++;
				if(SceneManager.gameMode == SceneMode.HighScoreSingle || SceneManager.gameMode == SceneMode.CommonSingle)
				SingleModeTask.ConditionTrigger(SingleModeTaskType.Backflip);

				Debug.Log("BFlip");
			}
			else
			{
				frontflipCount++;
				if(SceneManager.gameMode == SceneMode.HighScoreSingle || SceneManager.gameMode == SceneMode.CommonSingle)
				SingleModeTask.ConditionTrigger(SingleModeTaskType.Frontflip);

				Debug.Log("FFlip");
			}
		}

		if(flip && Vector3.Angle(Vector3.forward, body.transform.forward) < 10.0f) {
			flip = false;
		}
	
		MotoController();
	}

	public static int backflipCount = 0;
	public static int frontflipCount = 0;
	
	void MotoController()
	{
		if(!isControllable) {
            _motoSoundManager.StopAllMotoSound();
			body.constraints = RigidbodyConstraints.FreezePositionZ;
			return;
		}
		if (enableControl) {


			// The gas boost drives like a held throttle; torque is speed × body mass × 2, so speed
			// 60 and mass 5 give 600.
			if (accelerate || isUseFire) {


				rearWheel.rigidbody.AddTorque(new Vector3(speed, 0, 0) * ((body).rigidbody.mass) * 2, ForceMode.Acceleration);



			}
			if (brake) {
				rearWheel.rigidbody.AddTorque(new Vector3(-speed, 0, 0) * ((body).rigidbody.mass) * 2, ForceMode.Acceleration);

			} 
		

			if(GameConfig.isTouch || useKeyboard) {
				if (left) {
					PlayAnimation(RiderActionType.Back); 

					if(!inAir)
					{
						// On the ground, leaning back uses 1.3 times the grounded factor; with
						// factor 20, flexibility 1 and a 0.02 s step, back adds 0.104 and forward
						// 0.08.
						body.AddTorque(Vector3.left * 1.3f * groundedWeightFactor * 0.2f * Time.deltaTime * flexibility, ForceMode.VelocityChange);
					}
					else
					{
						body.AddTorque(Vector3.left * inAirRotationSpeed * 0.2f * Time.deltaTime * flexibility, ForceMode.VelocityChange);
					}
				} else if (right) {
					PlayAnimation(RiderActionType.Forward); 

					if(!inAir)
					{
						body.AddTorque(Vector3.right * groundedWeightFactor * 0.2f * Time.deltaTime * flexibility, ForceMode.VelocityChange);
					}
					else
					{
						body.AddTorque(Vector3.right * inAirRotationSpeed * 0.2f * Time.deltaTime * flexibility, ForceMode.VelocityChange);
					}
				}
			}else{
				// Tilt past tiltSensitivity steers with strength min(tilt × 1.5, 1); 0.4 gives
				// 0.6, and 0.67 or more gives full strength.
				if (Input.acceleration.x > tiltSensitivity) {
					float Ratio = Mathf.Min(Input.acceleration.x * 1.5f, 1.0f); //斜度倍數
						PlayAnimation(RiderActionType.Forward);

						if(!inAir)
						{
							body.AddTorque(Vector3.right * groundedWeightFactor * 0.2f * Time.deltaTime * flexibility * Ratio, ForceMode.VelocityChange);
						}
						else
						{
							body.AddTorque(Vector3.right * inAirRotationSpeed * 0.2f * Time.deltaTime * flexibility * Ratio, ForceMode.VelocityChange);
						}
				} else if (Input.acceleration.x < -tiltSensitivity) {
					float Ratio = Mathf.Min(-Input.acceleration.x * 1.5f, 1.0f); //斜度倍數
						PlayAnimation(RiderActionType.Back); 
						
						if(!inAir)
						{
							body.AddTorque(Vector3.left * 1.3f * groundedWeightFactor * 0.2f * Time.deltaTime * flexibility * Ratio, ForceMode.VelocityChange);

						}
						else
						{
							body.AddTorque(Vector3.left * inAirRotationSpeed * 0.2f * Time.deltaTime * flexibility * Ratio, ForceMode.VelocityChange);
						}
				}
			}


			if(_playUI.GetBtnJumpBGStatus() == true && inAir == false && jumpCnt == 0)
			{
				_playUI.StartJump(false);
			}


			// Force is 35000 × jumpForce / groundedWeightFactor × 0.75 for one step; jumpForce 2
			// and factor 20 give 2625 upward.
			if (jump && jumpCnt < jumpRestriction && !inAir && jumpCnt == 0 && !jumpCD) {
				jump = false;
				jumpCD = true;
				StartCoroutine(JumpCDControl());
				jumpCnt++;
				
				PlayAnimation(RiderActionType.Jump); 
				
				Vector3 v = Vector3.up * 35000 * jumpForce / groundedWeightFactor * 0.75f;

			    body.AddForce(v);

				_playUI.StartJump(true);
			}


			// Air jump follows exactly one ground jump, and jumpOffset is added to jumpForce for
			// it alone.
			if(jump && inAir && jumpCnt < jumpRestriction && jumpCnt == 1 && !jumpCD) {
				jumpCnt++;
				jump = false;
				jumpCD = true;
				StartCoroutine(JumpCDControl());
				Vector3 v = Vector3.up * 35000 * (jumpForce + jumpOffset) / groundedWeightFactor * 0.75f;
				body.AddForce(v);

				_playUI.StartJump(false);
			}
		}

		// Coasting with no input plays the slow sound and clears isPlayAcc, so the next throttle
		// starts with Acc again.
		if (accelerate || isUseFire) {
			PlayAcc();
		}
		
		if (brake && moveStatus == 2) {
			PlayAcc();
		}
		
		if(rearWheel.rigidbody.angularVelocity.magnitude < 10) {
			_motoSoundManager.PlayMotoSound(SoundType.Stop, volumeFactor, pitchFactor);
		}

		if(!accelerate && !isUseFire && !brake && !left && !right && !jump) {
			//檢查是否正在運動
			if(rearWheel.rigidbody.angularVelocity.magnitude > 10)
			{
				isPlayAcc = false;
				_motoSoundManager.PlayMotoSound(SoundType.Slow, volumeFactor, pitchFactor);
			}
		}
	}

	private bool isPlayAcc = false;

	/// <summary>
	/// Acc plays first; once PlayMotoSound returns true for it, isPlayAcc latches and later calls
	/// play only Move.
	/// </summary>
	private void PlayAcc()
	{
		if(!isPlayAcc)
		{
			if(_motoSoundManager.PlayMotoSound(SoundType.Acc, volumeFactor, pitchFactor))
			{
				isPlayAcc = true;
				_motoSoundManager.PlayMotoSound(SoundType.Move, volumeFactor, pitchFactor);
			}
		}
		else
		{
			_motoSoundManager.PlayMotoSound(SoundType.Move, volumeFactor, pitchFactor);
		}
	}
	

	/// <summary>
	/// Same force as the ground jump scaled by heightScale, without checking jumpCnt, cooldown or
	/// ground contact.
	/// </summary>
	public void SpringJump(float heightScale) {
		PlayAnimation(RiderActionType.Jump);
		
		Vector3 v = Vector3.up * 35000 * jumpForce / groundedWeightFactor * 0.75f * heightScale;
		body.AddForce(v);
	}
	
	public void SetControllable(bool jump, bool speed, bool flip = true) {
	}
	
	private IEnumerator JumpCDControl() {
		yield return new WaitForSeconds(0.5f);
		jumpCD = false;
	}
	
	

	public void PlayAnimation(RiderActionType type) {
		AnimatorStateInfo currentInfo = _animator.GetCurrentAnimatorStateInfo(0);
		// Requests are dropped during a transition or before 66% of the current state has played,
		// and dropped requests are not recorded.
		if(_animator.IsInTransition(0) || currentInfo.normalizedTime <= 0.66) {
			return;
		}

		switch (type) {
		case RiderActionType.Jump:
			_animator.SetTrigger ("jump");
			break;
		case RiderActionType.Forward:
			_animator.SetTrigger ("ForwardLeap");
			break;
		case RiderActionType.Back:
			_animator.SetTrigger ("BackLeap");
			break;
		case RiderActionType.Die:
			_animator.SetTrigger(Random.Range (0, 2) == 0 ? "die" : "die2");
			break;
		default:
			break;
		}



		// Actions are recorded on the moto's TransformRec only in high-score single, create and
		// multiple modes.
		if(SceneManager.moto != null) {
			if(SceneManager.gameMode == SceneMode.HighScoreSingle || SceneManager.gameMode == SceneMode.CreatGame || SceneManager.gameMode == SceneMode.MultipleGame) {
				SceneManager.moto.GetComponent<TransformRec>().RecordAction(type);
			}
		}
	}
 	
	public void SetWheelsSpeed(float maxSpeed) {
		
		// Caps wheel spin at ten times maxSpeed; speed 60 allows 600 rad/s.
		rearWheel.rigidbody.maxAngularVelocity = maxSpeed * 10f;
		frontWheel.rigidbody.maxAngularVelocity = maxSpeed * 10f;
	
	}

	void ApplyMotoConfig(MotoProperty motoProperty, RiderProperty riderProperty, PetProperty petProperty, int motoLv) {
		// Pet levels start at 1, so level minus one indexes the ability table.
		int petLv = GameDataManger.GetPetStatus(GameConfig.petIndex).level - 1;
		int priceLv = motoLv - 1;

		// Speed grows 10% per moto level before rider and pet bonuses; base 50 at level 3 gives
		// 60.5.
		speed = motoProperty.speed * (Mathf.Pow(1.1f, motoLv - 1) ) + riderProperty.speed + petProperty.ability[petLv].Speed;
		groundedWeightFactor = motoProperty.groundedWeightFactor;
		inAirRotationSpeed = motoProperty.inAirRotationSpeed;
		wheelieStrength = motoProperty.wheelieStrength;
		flexibility = motoProperty.skillful * (Mathf.Pow(1.1f, motoLv - 1) ) + riderProperty.skillful + petProperty.ability[petLv].Skill;
		jumpForce = (motoProperty.jumpForce) * (Mathf.Pow(1.02f, motoLv - 1)) + riderProperty.jumpForce + petProperty.ability[petLv].JumpForce;
		jumpOffset = motoProperty.jumpOffset;
		jumpRestriction = motoProperty.jumpRestriction;
		tiltOffset = motoProperty.tiltOffset;
	}

	void SetRigidbodyPara() {
		body.solverIterationCount = 6;
		frontFork.rigidbody.solverIterationCount = 6;
		rearFork.rigidbody.solverIterationCount = 6;
	}

	private float GetAngleFromRotatiaon(Quaternion ro) {
		float angleOPt = 0f;
		Vector3 axisOpt = Vector3.zero;
		ro.ToAngleAxis (out angleOPt, out axisOpt);
		return angleOPt;
	}

	public float GetSpeed() {
		return speed;
	}

	public void OnBodyCollision(Collision collision)
	{
		if(_camera != null)
		iTween.ShakePosition(_camera, 0.1f * collision.relativeVelocity, 0.5f);

		// Death needs an impact above maxImpactTolerance, a scene manager, control enabled and an
		// unfinished game; isPlaying limits it to once.
		if(collision.relativeVelocity.magnitude > GameConfig.maxImpactTolerance) {
			if(_sceneManager != null) {

				if(isPlaying && isControllable && GUIController.GameStatus == GuiStatus.NOT_FINISH) {
					GameDataManger.AddDeadTimes();
					isPlaying = false;
					GUIController.GameStatus = GuiStatus.DIED;

					if (GameConfig.isVibrate) Handheld.Vibrate();
					MotoSoundManager.Instance.PlaySceneSound(SoundType.Die);
					SceneManager.LastDeadPostionZ = body.position.z;
					SceneManager.LastDeadTimeSpan = PlayTime.ts;
					StartCoroutine(DeadEffect());
				}
			}
		}
	}

	/// <summary>
	/// Throws the detached rider forward or back with an upward part of 0.5 to 1, scaled by 5 to
	/// 10; direction 0, up 0.75, speed 8 gives (0, 6, 8).
	/// </summary>
	IEnumerator DeadEffect()
	{
		_sceneManager.SendMessage("SetCountingTime", false);
		
		GameObject player = transform.FindChild("MotoBody").FindChild("Player" + GameConfig.playerIndex.ToString() + "(Clone)").gameObject;
		player.transform.parent = transform;
		
		Rigidbody playerBody = player.AddComponent<Rigidbody>();
		playerBody.mass = 1.1f;
		
		CapsuleCollider playerColli = player.AddComponent<CapsuleCollider>();
		playerColli.center = new Vector3(0, 1.2f, 0);
		playerColli.height = 2.5f;
		playerColli.radius = 0.5f;
		
		DeadEffect deadefect = player.AddComponent<DeadEffect>();
		
		SmoothFollow camera = Camera.main.GetComponent<SmoothFollow>();
		camera.SetTarget(player.transform);

		
		int direction = Random.Range(0, 2);
		Vector3 playerBlowout = direction == 0
			? (Vector3.forward + (Vector3.up * Random.Range(0.5f, 1)))
				: (Vector3.back + (Vector3.up * Random.Range(0.5f, 1)));

		
		
		float blowout_speed = Random.Range(5.0f, 10.0f);
		playerBlowout *= blowout_speed;

		deadefect.SetPropertyValue(playerBlowout, direction);
		
		yield return new WaitForSeconds(1.5f);
		
		_sceneManager.SendMessage("Failed");
		yield return new WaitForSeconds(1.0f);
		player.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}
	





	GameObject _camera;

	GameObject _sceneManager;

	MotoSoundManager _motoSoundManager;

	PlayUI _playUI;

	Animator _animator;

	public void SetCamera(GameObject obj)
	{
		_camera = obj;
	}

	public void SetSceneManager(GameObject obj)
	{
		_sceneManager = obj;
	}

	public void SetMotoSoundManager(MotoSoundManager obj)
	{
		_motoSoundManager = obj;
	}
	
	public void SetPlayUI(PlayUI obj)
	{
		_playUI = obj;
	}

	public AudioClip accSound;

	void PlayThrottleSound() {
		audio.PlayOneShot(accSound, 0.15f);
	}
}
