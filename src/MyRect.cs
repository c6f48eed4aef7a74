using UnityEngine;

/// <summary>
/// A Rect held by reference, so a button's zoom animation can change it while the screen keeps using it.
/// </summary>
public class MyRect
{
    public Rect rect;
}
