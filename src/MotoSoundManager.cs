/*
 * Plays the motorcycle engine loops and the interface sounds through a static Instance set in
 * Awake. Start hands this component to SceneManager.moto and snapshots the music and sound flags
 * from GameConfig. Update polls those flags and acts only when one changes: it stops or restarts
 * the background music, or stops the engine sound. PlayMotoSound keeps at most one engine clip
 * playing, tracked by last and lastMotoAudioSource. PlaySceneSound picks an interface clip and
 * plays it.
 */
using UnityEngine;

/// <summary>
/// 摩托车声音管理
/// </summary>
public class MotoSoundManager : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake, so the most recently awakened manager wins.
	/// </summary>
	public static MotoSoundManager Instance;
	
	#region 摩托车声音
	/// <summary>
	/// 加速声音 1
	/// </summary>
	public AudioSource Acc1;
	/// <summary>
	/// 加速声音 2
	/// </summary>
	public AudioSource Acc2;
	/// <summary>
	/// 减速声音
	/// </summary>
	public AudioSource Deacc;
	/// <summary>
	/// 匀速声音
	/// </summary>
	public AudioSource Move;
	/// <summary>
	/// 慢速声音
	/// </summary>
	public AudioSource Slow;
	/// <summary>
	/// 停止声音
	/// </summary>
	public AudioSource Stop;
	#endregion
	
	#region 界面声音
	/// <summary>
	/// 游戏界面背景音
	/// </summary>
	public AudioSource GamePlayBGM;
	/// <summary>
	/// 纪录点音效
	/// </summary>
	public AudioSource RecordPoint;
	/// <summary>
	/// 完成界面音效
	/// </summary>
	public AudioSource Finish;
	/// <summary>
	/// 失败界面音效
	/// </summary>
	public AudioSource Failed;
	/// <summary>
	/// 获取星星最后完成界面音效
	/// </summary>
	public AudioSource FinishStar;
	/// <summary>
	/// 欢呼声
	/// </summary>
	public AudioSource Celebration;
	/// <summary>
	/// 单个任务完成
	/// </summary>
	public AudioSource SingleTaskComplete;
	/// <summary>
	/// 单个任务失败
	/// </summary>
	public AudioSource SingleTaskFailed;
	
	
	public AudioSource BtnClick;
	/// <summary>
	/// 关闭面板音效
	/// </summary>
	public AudioSource BtnClose;
	/// <summary>
	/// 三... 二... 一... Go
	/// </summary>
	public AudioSource ReadyGo;
	/// <summary>
	/// 碰撞到车辆的声音
	/// </summary>
	public AudioSource Die;
	#endregion
	
	

	/// <summary>
	/// Type of the engine sound now playing; SoundType.Default means none is tracked.
	/// </summary>
	private SoundType last;

    //当前播放的摩托车音效
	private AudioSource lastMotoAudioSource;

    //当前音乐是否播放
    private bool lastMusicState;
    //当前音效是否播放
    private bool lastSoundState;

	public void Awake(){
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		SceneManager.moto.SendMessage ("SetMotoSoundManager", gameObject.GetComponent<MotoSoundManager> ());
        // Snapshots let Update react only to a change, not on every frame.
        lastMusicState = GameConfig.isMusic;
        lastSoundState = GameConfig.isSound;

	}
	
	// Update is called once per frame
	void Update () {
        if (lastMusicState != GameConfig.isMusic)
        {
            lastMusicState = GameConfig.isMusic;

            if (!GameConfig.isMusic)
            {
                GamePlayBGM.Stop();
            }
            else
            {
                GamePlayBGM.Play();
            }
        }

        

        if (lastSoundState != GameConfig.isSound)
        {
            
            lastSoundState = GameConfig.isSound;
           
            // Only the engine sound stops here; interface clips already playing run on.
            if (!GameConfig.isSound && lastMotoAudioSource != null)
            {
                lastMotoAudioSource.Stop();
            }
           
        }
	}

	public void StopAllMotoSound(){
        if (lastMotoAudioSource != null && lastMotoAudioSource.isPlaying)
        {
            lastMotoAudioSource.Stop();
        }
    }

	
	/// <summary>
	/// 播放摩托车声音
	/// </summary>
	/// <param name="soundType">Sound type.</param>
	public bool PlayMotoSound(SoundType soundType, float volumeFactor = 1f, float pitchFactor = 1f){

        if (!GameConfig.isSound)
        {
            StopAllMotoSound();
            // Forgotten, so the same sound starts again once sound is back on.
            last = SoundType.Default;

            return true;
        }
		
		// A repeated request for the same type returns without restarting, so the clip isn't cut
		// off on each call.
		if(last == soundType){
			return true;
		}

        // A deceleration clip still playing can't be interrupted; false tells the caller the
        // request was refused. Example: last is Deacc and it is still playing, then an Acc request
        // returns false and Deacc keeps playing.
        if (lastMotoAudioSource != null && lastMotoAudioSource.isPlaying && last == SoundType.Deacc)
        {
            return false;
        }
		
		
		AudioSource selectedSound = null;
		
		switch (soundType) {
		case SoundType.Acc:
			
			// The integer overload excludes the upper bound, so r is 0 or 1 and each clip is
			// picked about half the time.
			int r = Random.Range(0,2);

            Debug.Log("random acc = " + r);
			
			if(r == 0){
				selectedSound = Acc1;
			}else{
				selectedSound = Acc2;
			}
			
			
			break;
		case SoundType.Deacc:
			selectedSound = Deacc;
			break;
		case SoundType.Move:
			selectedSound = Move;
			break;
		case SoundType.Slow:
			selectedSound = Slow;
			break;
		case SoundType.Stop:
			selectedSound = Stop;
			break;
		default:
			
			break;
		}
		
		//为了保证每次速度音效都是统一的，此处强行设置音效
		selectedSound.volume = 1f;
		selectedSound.pitch = 1f;
		
		
		
		// The previous clip stops before the new one starts, so two engine clips never overlap.
		if(lastMotoAudioSource != null && last != SoundType.Default){
			lastMotoAudioSource.Stop();
		}
		
		// last and lastMotoAudioSource change only when a clip is actually started.
		if(!selectedSound.isPlaying){
			
			selectedSound.Play();
			last = soundType;
			lastMotoAudioSource = selectedSound;
		}

		return true;
	}
	
	/// <summary>
	/// 播放界面音效
	/// </summary>
	/// <param name="soundType">Sound type.</param>
	public void PlaySceneSound(SoundType soundType){

        if (!GameConfig.isMusic && soundType == SoundType.GamePlayBGM)
        {
            return;
        }

        // Every type declared after SoundType.Stop is muted when sound is off, so this check
        // depends on the order of SoundType's values.
        if (!GameConfig.isSound && soundType > SoundType.Stop)
        {
            return;
        }
		
		AudioSource selectedSound = null;
		
		switch (soundType) {
		case SoundType.GamePlayBGM:
			selectedSound = GamePlayBGM;
			break;
		case SoundType.RecordPoint:
			selectedSound = RecordPoint;
			break;
		case SoundType.Finish:
			selectedSound = Finish;
			break;
		case SoundType.Failed:
			selectedSound = Failed;
			break;
		case SoundType.FinishStar:
			selectedSound = FinishStar;
			break;
		case SoundType.Celebration:
			selectedSound = Celebration;
			break;
		case SoundType.SingleTaskComplete:
			selectedSound = SingleTaskComplete;
			break;
		case SoundType.SingleTaskFailed:
			selectedSound = SingleTaskFailed;
			break;
		case SoundType.BtnClick:
			selectedSound = BtnClick;
			break;
		case SoundType.BtnClose:
			selectedSound = BtnClose;
			break;
		case SoundType.ReadyGo:
			selectedSound = ReadyGo;
			break;
		case SoundType.Die:
			selectedSound = Die;
			break;
		default:
			break;
		}
		
		
		// AudioSource.Play restarts a clip that is already playing, so quick repeated clicks
		// restart the effect instead of stacking it.
		selectedSound.Play();
		
		
	}
	
	
}
