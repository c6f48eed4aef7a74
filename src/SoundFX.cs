using UnityEngine;

/// <summary>
/// A sound effect as set in the inspector: the clip and the volume it is played at.
/// </summary>
[System.Serializable]
public class SoundFX
{
    public AudioClip clip;
    public float volume = 1;
}
