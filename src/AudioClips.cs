using UnityEngine;

/// <summary>
/// One-shot effect sounds of the menus and the track, played when the sound setting is on.
/// </summary>
public class AudioClips : MonoBehaviour
{
	public AudioClip door;
	public AudioClip gold;
	public AudioClip star;
	public AudioClip unlock;

	private static AudioClips instance;

	/// <summary>
	/// The scene's AudioClips, or a new one kept across scenes when the scene has none.
	/// </summary>
	public static AudioClips Instance {
		get {
			if (instance == null) {
				instance = new GameObject("AudioClips", typeof(AudioSource), typeof(AudioClips)).GetComponent<AudioClips>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	private void Play(AudioClip clip)
	{
		if (GameConfig.isSound) {
			GetComponent<AudioSource>().PlayOneShot(clip);
		}
	}

	public void playDoor()
	{
		Play(door);
	}

	public void playGold()
	{
		Play(gold);
	}

	public void playStar()
	{
		Play(star);
	}

	public void playUnlock()
	{
		Play(unlock);
	}
}
