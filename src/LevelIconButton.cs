using UnityEngine;

/// <summary>
/// One level on the map. coords is the icon's screen position, computed at runtime.
/// </summary>
[System.Serializable]
public class LevelIconButton
{
    public string levelName;
    public int levelNumber;
    public int needCards;
    public Vector2 coords;
    public Texture icon;
    public Texture blockedIcon;
}
