// Stand-in for a third-party fade script (Unify wiki Fade): Fade.use.Alpha fades a GUITexture's alpha; the instance is created on first use.
using UnityEngine;
using System.Collections;

public class Fade : MonoBehaviour
{
    private static Fade instance;

    public static Fade use
    {
        get
        {
            if (!instance)
                instance = new GameObject("Fade").AddComponent<Fade>();
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public IEnumerator Alpha(GUITexture target, float from, float to, float seconds)
    {
        float t = 0;
        while (t < seconds)
        {
            SetAlpha(target, Mathf.Lerp(from, to, t / seconds));
            yield return null;
            t += Time.deltaTime;
        }
        SetAlpha(target, to);
    }

    static void SetAlpha(GUITexture target, float alpha)
    {
        Color c = target.color;
        target.color = new Color(c.r, c.g, c.b, alpha);
    }
}
