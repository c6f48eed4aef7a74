using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Button and tap-animation helpers shared by the menu screens. Buttons are drawn in OnGUI (y from
/// the top of the screen) and answer true when a touch began inside them this frame.
/// </summary>
public static class MainMenu
{
    private const float tapZoomTime = 0.2f;
    private const float buttonZoom = 0.1f;
    private const float buttonZoomTime = 0.2f;

    // Textures and rects being animated: a second tap does not zoom them again, so the animation
    // never starts from an already zoomed size.
    private static readonly List<object> zooming = new List<object>();

    /// <summary>
    /// Grows the texture's inset by zoom pixels and back, then calls back.
    /// </summary>
    public static IEnumerator TapZoomIN(GUITexture button, float zoom, Callback callback)
    {
        bool animate = !zooming.Contains(button);
        if (animate) zooming.Add(button);
        Rect start = button.pixelInset;
        float t = 0;
        while (t < tapZoomTime)
        {
            t += Time.deltaTime;
            float k = 1 - Mathf.Abs(2 * Mathf.Clamp01(t / tapZoomTime) - 1);
            if (animate) button.pixelInset = Grow(start, zoom * k, zoom * k);
            yield return null;
        }
        if (animate)
        {
            button.pixelInset = start;
            zooming.Remove(button);
        }
        if (callback != null)
            callback();
    }

    /// <summary>
    /// An enabled button plays the menu click when tapped; a disabled one leaves the sound to the caller.
    /// </summary>
    public static bool Button(Rect rect, Texture texture, bool enabled)
    {
        GUI.DrawTexture(rect, texture);
        if (!Touched(rect)) return false;
        if (enabled && SoundManger.instance != null)
            SoundManger.instance.PlayFX(SoundManger.instance.menuClick);
        return true;
    }

    /// <summary>
    /// The same on myRect.rect. A tap also zooms the rect on the owner and calls the callback;
    /// clickSound plays the menu click.
    /// </summary>
    public static bool Button(MonoBehaviour owner, MyRect myRect, Texture texture, Callback callback, bool clickSound)
    {
        if (!Button(myRect.rect, texture, clickSound)) return false;
        if (owner != null && !zooming.Contains(myRect))
        {
            zooming.Add(myRect);
            owner.StartCoroutine(ZoomRect(myRect));
        }
        if (callback != null)
            callback();
        return true;
    }

    static IEnumerator ZoomRect(MyRect myRect)
    {
        Rect start = myRect.rect;
        float t = 0;
        while (t < buttonZoomTime)
        {
            t += Time.deltaTime;
            float k = buttonZoom * (1 - Mathf.Abs(2 * Mathf.Clamp01(t / buttonZoomTime) - 1));
            myRect.rect = Grow(start, start.width * k, start.height * k);
            yield return null;
        }
        myRect.rect = start;
        zooming.Remove(myRect);
    }

    static Rect Grow(Rect r, float dw, float dh)
    {
        return new Rect(r.x - dw / 2, r.y - dh / 2, r.width + dw, r.height + dh);
    }

    static bool Touched(Rect rect)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase != TouchPhase.Began) continue;
            float x = touch.position.x;
            float y = Screen.height - touch.position.y;
            if (x >= rect.x && x < rect.x + rect.width && y >= rect.y && y < rect.y + rect.height)
                return true;
        }
        return false;
    }
}
