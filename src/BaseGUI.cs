using UnityEngine;

/// <summary>
/// Base of the menu screens: their fonts and the background picture.
/// </summary>
public class BaseGUI : MonoBehaviour
{
    public Font[] fonts;
    public GUITexture background;

    /// <summary>
    /// Scales the background to cover the screen, keeping its aspect ratio, and centres the overflow
    /// off-screen. Example: 1024x768 on 960x640 scales by 0.9375 to 960x720, and y becomes -40.
    /// </summary>
    protected void CalcBackgroundRect()
    {
        float texWidth = background.texture.width;
        float texHeight = background.texture.height;

        float texAspect = texWidth / texHeight;
        float screenAspect = (float)Screen.width / Screen.height;

        if (screenAspect < texAspect)
        {
            float scale = Screen.height / texHeight;
            float overflow = (scale * texWidth - Screen.width) / 2;
            background.pixelInset = new Rect(-overflow, 0, scale * texWidth, Screen.height);
        }
        else
        {
            float scale = Screen.width / texWidth;
            float overflow = (scale * texHeight - Screen.height) / 2;
            background.pixelInset = new Rect(0, -overflow, Screen.width, scale * texHeight);
        }
    }
}
