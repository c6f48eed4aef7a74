// A stand-in for the Unity engine: legacy GUI (GUI, GUISkin, GUIStyle, GUITexture, GUIText), Screen and Input.
using System;
using System.Collections.Generic;

namespace UnityEngine;

// What GUI.DrawTexture and GUI.Label drew, recorded into Engine.gui.
public static class GUI
{
    static GUISkin builtin, current;

    public static Color color = Color.white;
    public static int depth;

    public static GUISkin skin
    {
        get => current ??= builtin ??= ScriptableObject.CreateInstance<GUISkin>();
        set => current = value;
    }

    public static void DrawTexture(Rect position, Texture image) => Engine.gui.Add(new GuiRecord { rect = position, texture = image, color = color });
    public static void Label(Rect position, string text) => Label(position, text, skin.label);
    /// <summary>
    /// The style argument is ignored and only the rect, text and GUI.color are recorded, whereas
    /// Unity lays the text out with that style.
    /// </summary>
    public static void Label(Rect position, string text, GUIStyle style) => Engine.gui.Add(new GuiRecord { rect = position, text = text, color = color });

    // Before each OnGUI call, as Unity does: the default skin and colour again.
    internal static void Begin()
    {
        current = null;
        color = Color.white;
        depth = 0;
    }

    internal static void Reset()
    {
        builtin = null;
        Begin();
    }
}

[Serializable]
public class GUIStyleState
{
    public Color textColor = Color.black;
}

[Serializable]
public class GUIStyle
{
    public string name = "";
    public TextAnchor alignment;
    public Font font;
    public int fontSize;
    public GUIStyleState normal = new GUIStyleState();
}

public class GUISkin : ScriptableObject
{
    public Font font;
    public GUIStyle label = new GUIStyle { name = "Label" };
    readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

    // "Label" is the label style; any other name gets a style of its own, made on first use.
    public GUIStyle GetStyle(string styleName)
    {
        if (string.Equals(styleName, "label", StringComparison.OrdinalIgnoreCase))
        {
            return label;
        }
        return styles.TryGetValue(styleName, out GUIStyle s) ? s : styles[styleName] = new GUIStyle { name = styleName };
    }
}

public class GUIElement : Behaviour
{
    public virtual bool HitTest(Vector3 screenPosition) => false;
}

public class GUITexture : GUIElement
{
    public Texture texture;
    public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    public Rect pixelInset;

    // Screen pixels, origin bottom-left: transform.position as viewport coordinates plus pixelInset.
    public Rect GetScreenRect()
    {
        Vector3 p = transform.position;
        // The size comes from pixelInset alone and ignores transform.localScale, which Unity adds,
        // scaled to the screen, to the texture's size.
        return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
    }

    public override bool HitTest(Vector3 screenPosition) => isActiveAndEnabled && GetScreenRect().Contains(screenPosition);
}

public class GUIText : GUIElement
{
    public string text = "";
    public Font font;
    public int fontSize;
    public Color color = Color.white;
    Material ownMaterial;

    public Material material { get => ownMaterial ??= new Material(); set => ownMaterial = value; }
}

public static class Screen
{
    public static int width { get; private set; } = 960;
    public static int height { get; private set; } = 640;

    /// <summary>
    /// The fullscreen flag is ignored and the new size takes effect at once, whereas Unity applies
    /// a resolution change only when the current frame ends.
    /// </summary>
    public static void SetResolution(int width, int height, bool fullscreen)
    {
        Screen.width = width;
        Screen.height = height;
    }
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch
{
    public int fingerId { get; internal set; }
    public Vector2 position { get; internal set; }
    public Vector2 deltaPosition { get; internal set; }
    public TouchPhase phase { get; internal set; }
}

public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }

// Touches and keys given with Engine.Touch / Engine.Key, for one frame.
public static class Input
{
    public static int touchCount => Engine.touches.Count;
    public static Touch[] touches => Engine.touches.ToArray();
    public static Touch GetTouch(int index) => Engine.touches[index];
    /// <summary>
    /// GetKeyDown and GetKey both read Engine.keys, so they always agree, whereas in Unity
    /// GetKeyDown is true only in the frame the key goes down.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
}
