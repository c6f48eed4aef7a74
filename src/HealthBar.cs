using UnityEngine;

/// <summary>
/// A bar shown by scaling its x from the full length it has in the scene.
/// </summary>
public class HealthBar : MonoBehaviour
{
    public Transform bar;

    float fullLength;

    void Awake()
    {
        fullLength = bar.localScale.x;
    }

    public void UpdateHealthShow(float fraction)
    {
        Vector3 scale = bar.localScale;
        scale.x = fullLength * Mathf.Clamp01(fraction);
        bar.localScale = scale;
    }
}
