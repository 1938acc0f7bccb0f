using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
    public AudioSource bgmSource;
    public AudioSource sfxSource;
    public List<AudioClip> stageClips;          //One for each stage, from 0 up to the most core sprites of a set
    private static SoundManager _instance;

    public static SoundManager GetInstance() {
        // Null until some SoundManager has had its Awake.
        return _instance;
    }

    // The first one is kept across scene loads; the copies in later scenes remove themselves.
    void Awake () {
        if (_instance != null && _instance != this) {
            // Returns so the copy leaves _instance on the kept one.
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlayBackGroundMusic() {
        bgmSource.Play();
    }

    public void StopBGM() {
        bgmSource.Stop();
    }

    public void PlaySFX(int p_stage) {
        // A p_stage outside 0 to stageClips.Count - 1 throws.
        sfxSource.clip = stageClips[p_stage];
        sfxSource.Play();
    }
}
