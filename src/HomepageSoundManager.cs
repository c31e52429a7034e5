/*
 * Singleton that plays either the home or the map music source and, every frame, mirrors
 * GameConfig.isMusic onto both sources' mute flags.
 */
using UnityEngine;

public class HomepageSoundManager : MonoBehaviour {
    public static HomepageSoundManager Instance;

    public AudioSource asHome;
    public AudioSource asMap;

    void Awake() {
        Instance = this;
        bool isOn = GameData.GetBool(GameKey.GameSound.ToString(), true);
        NGUITools.soundVolume = isOn ? 1 : 0;
        GameConfig.isMusic = GameData.GetBool(GameKey.GameMusic.ToString(), true);
        // Running Update here applies the stored music setting before PlayHome; since
        // isMusicEnabled starts true, mute changes only when music is off.
        Update();
        PlayHome();
    }

    bool isMusicEnabled = true;
    void Update() {
        if(isMusicEnabled != GameConfig.isMusic) {
            isMusicEnabled = GameConfig.isMusic;
            asHome.mute = !isMusicEnabled;
            asMap.mute = !isMusicEnabled;
        }
    }

    public void PlayHome() {
        asMap.Stop();
        asHome.Play();
    }

    public void PlayMap() {
        asHome.Stop();
        asMap.Play();
    }
}
