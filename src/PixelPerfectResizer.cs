using UnityEngine;

/// <summary>
/// Sizes the GUI camera so one world unit is one screen pixel.
/// </summary>
public class PixelPerfectResizer : MonoBehaviour
{
    public static PixelPerfectResizer instance;

    public Camera cam;

    void Awake()
    {
        instance = this;
        if (cam == null)
            cam = GetComponent<Camera>();
        if (cam != null)
            cam.orthographicSize = Screen.height * 0.5f;
    }
}
