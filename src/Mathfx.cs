using UnityEngine;
using System.Collections;

/// <summary>
/// Coroutine helpers that animate a material's colour or a transform's scale over a time in seconds.
/// Each one ends exactly on its final value.
/// </summary>
public static class Mathfx
{
    /// <summary>
    /// Fades the material's alpha from its current value to 0, then calls back. Stops without calling
    /// back if the object is destroyed or deactivated meanwhile (it went back to its pool). The colour
    /// is restored after the callback, so a pooled object comes back visible.
    /// </summary>
    public static IEnumerator FadeOut(Material mat, GameObject owner, float time, Callback callback)
    {
        Color c = mat.color;
        float from = c.a;
        float t = 0;
        while (t < time)
        {
            mat.color = new Color(c.r, c.g, c.b, Mathf.Lerp(from, 0, t / time));
            yield return null;
            if (!owner || !owner.activeSelf) yield break;
            t += Time.deltaTime;
        }
        mat.color = new Color(c.r, c.g, c.b, 0);
        if (callback != null)
            callback();
        mat.color = c;
    }

    /// <summary>
    /// Fades the material's alpha from 0 to 1, then calls back.
    /// </summary>
    public static IEnumerator FadeIn(Material mat, float time, Callback callback)
    {
        Color c = mat.color;
        float t = 0;
        while (t < time)
        {
            mat.color = new Color(c.r, c.g, c.b, Mathf.Lerp(0, 1, t / time));
            yield return null;
            t += Time.deltaTime;
        }
        mat.color = new Color(c.r, c.g, c.b, 1);
        if (callback != null)
            callback();
    }

    public static IEnumerator LerpColor(Color from, Color to, float time, Material mat, Color final)
    {
        float t = 0;
        while (t < time)
        {
            mat.color = Color.Lerp(from, to, t / time);
            yield return null;
            t += Time.deltaTime;
        }
        mat.color = final;
    }

    public static IEnumerator ScaleFrom(Transform target, Vector3 from, Vector3 to, float time)
    {
        float t = 0;
        while (t < time)
        {
            target.localScale = Vector3.Lerp(from, to, t / time);
            yield return null;
            t += Time.deltaTime;
        }
        target.localScale = to;
    }
}
