using UnityEngine;

/// <summary>
/// Plays the game's sound effects as one-shots and the looped menu music on a second source.
/// </summary>
public class SoundManger : MonoBehaviour
{
    public static SoundManger instance;

    public SoundFX boxHit, boxCrash, menuClick, explosion, moneybag, playerDie, bagToBase, wrongClick, enemy2Shot, levelup;
    public AudioClip menuMusic;

    private AudioSource fxSource;
    private AudioSource musicSource;

    void Awake()
    {
        instance = this;
        fxSource = GetComponent<AudioSource>();
        if (fxSource == null)
            fxSource = gameObject.AddComponent<AudioSource>();
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
    }

    public void PlayFX(SoundFX fx)
    {
        if (fx == null || fx.clip == null) return;
        fxSource.PlayOneShot(fx.clip, fx.volume);
    }

    /// <summary>
    /// A clip that is already playing keeps playing, so the music does not restart between menus.
    /// </summary>
    public void PlayMusic(AudioClip music)
    {
        if (music == null) return;
        if (musicSource.clip == music && musicSource.isPlaying) return;
        musicSource.clip = music;
        musicSource.Play();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }
}
