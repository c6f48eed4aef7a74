using UnityEngine;

/// <summary>
/// On-screen stick drawn by the GUITexture of the same object. position is the touch's offset from
/// the texture's centre in half-sizes, -1 to 1 on each axis; zero while nothing touches it.
/// </summary>
public class Joystick : MonoBehaviour
{
    public Vector2 position;
    public bool isTouched;

    GUITexture gui;

    void Awake()
    {
        gui = GetComponent<GUITexture>();
    }

    void Update()
    {
        position = Vector2.zero;
        isTouched = false;

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            Vector2 touch = t.position;
            // A lifted finger no longer holds the stick.
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled || !gui.HitTest(touch)) continue;

            // Screen rect as HitTest sees it: viewport position plus pixelInset.
            Rect inset = gui.pixelInset;
            float halfWidth = inset.width / 2;
            float halfHeight = inset.height / 2;
            float centerX = transform.position.x * Screen.width + inset.x + halfWidth;
            float centerY = transform.position.y * Screen.height + inset.y + halfHeight;

            position = new Vector2(
                halfWidth > 0 ? Mathf.Clamp((touch.x - centerX) / halfWidth, -1, 1) : 0,
                halfHeight > 0 ? Mathf.Clamp((touch.y - centerY) / halfHeight, -1, 1) : 0);
            isTouched = true;
            return;
        }
    }
}
