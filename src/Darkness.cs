using UnityEngine;
using System.Collections;

/// <summary>
/// Screen fader. A scene starts black; FadeIn uncovers it and FadeOut covers it again, then calls
/// back (usually a scene change). Taps are meant to be ignored while isFaded is false.
/// </summary>
public class Darkness : MonoBehaviour
{
    public static Darkness instance;

    private const float fadeInTime = 1f;
    private const float fadeOutTime = 1f;

    public bool isFaded;

    // 1 is black, 0 is clear.
    private float alpha = 1;
    private bool fadingOut;
    private Texture2D black;

    void Awake()
    {
        instance = this;
        black = new Texture2D(1, 1);
    }

    public void FadeIn()
    {
        FadeIn(null, fadeInTime);
    }

    public void FadeIn(Callback callback, float time)
    {
        fadingOut = false;
        isFaded = false;
        StartFade(0, time, callback);
    }

    public void FadeOut(Callback callback)
    {
        FadeOut(callback, fadeOutTime);
    }

    /// <summary>
    /// A fade-out already under way is not restarted, so its callback runs only once.
    /// </summary>
    public void FadeOut(Callback callback, float time)
    {
        if (fadingOut) return;
        fadingOut = true;
        isFaded = false;
        StartFade(1, time, callback);
    }

    void StartFade(float target, float time, Callback callback)
    {
        StopAllCoroutines();
        if (time <= 0)
            EndFade(target, callback);
        else
            StartCoroutine(Fading(target, time, callback));
    }

    IEnumerator Fading(float target, float time, Callback callback)
    {
        float from = alpha;
        float t = 0;
        while (t < time)
        {
            t += Time.deltaTime;
            alpha = Mathf.Lerp(from, target, t / time);
            yield return null;
        }
        EndFade(target, callback);
    }

    void EndFade(float target, Callback callback)
    {
        alpha = target;
        isFaded = target == 0;
        if (callback != null)
            callback();
    }

    void OnGUI()
    {
        DrawDarkness();
    }

    /// <summary>
    /// Draws the fade overlay at its current darkness. Screens call it at the end of their own OnGUI
    /// so what they drew is covered as well.
    /// </summary>
    public void DrawDarkness()
    {
        if (alpha <= 0) return;
        Color old = GUI.color;
        GUI.color = new Color(0, 0, 0, alpha);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), black);
        GUI.color = old;
    }
}
