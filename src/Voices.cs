using UnityEngine;

/// <summary>
/// The hero's voice lines. A new line cuts off the one still playing; a weapon line waits for it to end.
/// </summary>
public class Voices : MonoBehaviour
{
    public static Voices instance;

    public AudioClip[] laughs, gotdamage, dying, moneyfromfloor, moneyfrombank, pickupobj, findc4, sentry;
    public AudioClip c4, rocket, flame, mine, minigun, shotgun;

    private AudioSource source;

    void Awake()
    {
        instance = this;
        source = GetComponent<AudioSource>();
        if (source == null)
            source = gameObject.AddComponent<AudioSource>();
    }

    public static void PlayRandom(AudioClip[] clips)
    {
        if (clips == null || clips.Length == 0) return;
        Play(clips[Random.Range(0, clips.Length)]);
    }

    public static void PlayWeapons(AudioClip clip)
    {
        if (instance == null || instance.source.isPlaying) return;
        Play(clip);
    }

    static void Play(AudioClip clip)
    {
        if (instance == null || clip == null) return;
        instance.source.clip = clip;
        instance.source.Play();
    }
}
