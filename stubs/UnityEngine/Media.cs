// A stand-in for the Unity engine: rendering, animation and audio as plain records.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Material : Object
{
    public Color color = Color.white;
    public Texture mainTexture;
    public int renderQueue = 2000;
    Dictionary<string, Color> colors = new Dictionary<string, Color>();

    public Material() { }

    public Material(Material source)
    {
        name = source.name;
        color = source.color;
        mainTexture = source.mainTexture;
        renderQueue = source.renderQueue;
        colors = new Dictionary<string, Color>(source.colors);
    }

    // "_Color" is the color property; other names are kept apart.
    public Color GetColor(string propertyName) => propertyName == "_Color" ? color : colors.GetValueOrDefault(propertyName);

    public void SetColor(string propertyName, Color value)
    {
        if (propertyName == "_Color")
        {
            color = value;
        }
        else
        {
            colors[propertyName] = value;
        }
    }
}

public class Texture : Object
{
    public int width, height;
}

public class Texture2D : Texture
{
    public Texture2D() { }
    /// <summary>
    /// Only the size is stored; unlike Unity, no pixel data is allocated.
    /// </summary>
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
}

public class Font : Object { }

public class Renderer : Component
{
    public bool enabled = true;
    public Material sharedMaterial;
    bool ownMaterial;

    // Each renderer gets a material of its own on first use, as in Unity.
    public Material material
    {
        get
        {
            if (!ownMaterial)
            {
                sharedMaterial = sharedMaterial is null ? new Material() : new Material(sharedMaterial);
                ownMaterial = true;
            }
            return sharedMaterial;
        }
        set
        {
            sharedMaterial = value;
            ownMaterial = true;
        }
    }
}

public class MeshRenderer : Renderer { }

public class SkinnedMeshRenderer : Renderer { }

public class Camera : Behaviour
{
    public float orthographicSize = 5f, fieldOfView = 60f;
    public bool orthographic;

    public float aspect => (float)Screen.width / Screen.height;
    public float pixelWidth => Screen.width;
    public float pixelHeight => Screen.height;
    /// <summary>
    /// Takes the first enabled camera of any tag, unlike Unity, which looks only for an enabled
    /// camera tagged MainCamera.
    /// </summary>
    public static Camera main => Engine.Live().ConvertAll(g => g.GetComponent<Camera>()).Find(c => c && c.enabled);
}

// While emit is on, Engine.Step sends minEmission..maxEmission particles a second along the emitter's forward, at
// localVelocity's speed, living maxEnergy seconds; nothing is drawn.
public class ParticleEmitter : Component
{
    public bool emit = true;
    public float minEmission = 50f, maxEmission = 50f, maxEnergy = 1f;
    public Vector3 localVelocity;
    internal float due;

    /// <summary>
    /// Does nothing in this stub; Unity's legacy emitter spawns particles at once.
    /// </summary>
    public void Emit() { }
}

// With sendCollisionMessage, the first collider in collidesWith on a particle's path gets OnParticleCollision(emitter's object).
public class WorldParticleCollider : Component
{
    public bool sendCollisionMessage;
    public int collidesWith = -1;
}

public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

public enum TextAlignment { Left, Center, Right }

public class TextMesh : Component
{
    public string text = "";
    public Color color = Color.white;
}

public class AnimationClip : Object
{
    public float length = 1f;
}

[Serializable]
public class AnimationState
{
    public string name;
    public AnimationClip clip;
    public int layer;
    public float speed = 1f, time;
    public bool enabled;
    internal bool playing;

    public float length => clip ? clip.length : 0f;

    /// <summary>
    /// Ignored here; in Unity this limits the state to that transform and its children.
    /// </summary>
    public void AddMixingTransform(Transform mix) { }
}

// Legacy animation: states by name, made with a blank 1 s clip on first use; nothing is animated.
public class Animation : Behaviour, IEnumerable
{
    public AnimationClip clip;
    [SerializeField] List<AnimationState> states = new List<AnimationState>();

    /// <summary>
    /// An unknown name makes a new state instead of giving null as Unity does.
    /// </summary>
    public AnimationState this[string name] => states.Find(s => s.name == name) ?? Add(new AnimationClip { name = name }, name);

    AnimationState Add(AnimationClip c, string name)
    {
        states.RemoveAll(s => s.name == name);
        AnimationState state = new AnimationState { name = name, clip = c };
        states.Add(state);
        return state;
    }

    public void AddClip(AnimationClip clip, string newName) => Add(clip, newName);

    public bool Play() => Play(clip ? clip.name : states.Count > 0 ? states[0].name : "Default");

    public bool Play(string animation)
    {
        AnimationState s = this[animation];
        foreach (AnimationState o in states.FindAll(o => o != s && o.layer == s.layer))
        {
            Stop(o);
        }
        if (!s.playing)
        {
            s.time = 0f;
        }
        s.playing = s.enabled = true;
        return true;
    }

    public void CrossFade(string animation) => Play(animation);
    /// <summary>
    /// fadeLength is ignored and the switch is instant; Unity blends over that time.
    /// </summary>
    public void CrossFade(string animation, float fadeLength) => Play(animation);
    public void Stop() => states.ForEach(Stop);
    public void Stop(string name) => states.FindAll(s => s.name == name).ForEach(Stop);
    public bool IsPlaying(string name) => states.Exists(s => s.name == name && s.playing);
    public bool isPlaying => states.Exists(s => s.playing);
    public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();

    static void Stop(AnimationState s)
    {
        s.playing = s.enabled = false;
        s.time = 0f;
    }
}

public class AudioClip : Object
{
    public float length = 1f;
}

// Playing writes "play <clip name>" into Engine.log; a disabled or inactive source plays nothing, as in Unity.
public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1f;
    public bool loop;

    bool playing;
    float endsAt;

    // A clip that does not loop ends after its length.
    public bool isPlaying => playing && (loop || Time.realtimeSinceStartup < endsAt);

    public void Play()
    {
        if (isActiveAndEnabled)
        {
            playing = true;
            endsAt = Time.realtimeSinceStartup + (clip ? clip.length : 0f);
            Engine.log.Add("play " + ClipName(clip));
        }
    }

    public void Stop() => playing = false;
    public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

    /// <summary>
    /// volumeScale is ignored here, whereas Unity scales the clip's volume by it.
    /// </summary>
    public void PlayOneShot(AudioClip clip, float volumeScale)
    {
        if (isActiveAndEnabled)
        {
            Engine.log.Add("play " + ClipName(clip));
        }
    }

    static string ClipName(AudioClip c) => c ? c.name : "null";
}
