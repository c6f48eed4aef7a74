using UnityEngine;

/// <summary>
/// "Out of lives" popup. While isActive the screens ignore taps; a tap after it was drawn closes
/// it.
/// </summary>
public class LivesEndWindow : MonoBehaviour
{
    public static bool isActive;

    // Shown from OnGUI, so the tap that opened the window in the same frame cannot close it.
    bool shown;

    void Update()
    {
        if (!isActive || !shown) return;

        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                isActive = false;
                shown = false;
                return;
            }
        }
    }

    void OnGUI()
    {
        if (!isActive)
        {
            shown = false;
            return;
        }
        shown = true;
        // Title in the upper middle of the screen, the hint under it.
        GUI.Label(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.15f), Localizer.Instance.ImTired());
        GUI.Label(new Rect(Screen.width * 0.25f, Screen.height * 0.42f, Screen.width * 0.5f, Screen.height * 0.4f), Localizer.Instance.BuyOrWait());
    }

    void OnDestroy()
    {
        isActive = false;
    }
}
