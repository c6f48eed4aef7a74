using UnityEngine;

/// <summary>
/// Shakes the camera around its start position by shakeInt, which explosions set and which dies
/// away on its own.
/// </summary>
public class CameraControll : MonoBehaviour
{
    // Share of the shake lost per second, and the level below which it stops.
    const float shakeDecayPerSecond = 4f;
    const float minShake = 0.005f;

    public static float shakeInt;

    Vector3 startPosition;

    void Start()
    {
        shakeInt = 0;
        startPosition = transform.localPosition;
    }

    void Update()
    {
        if (shakeInt <= minShake)
        {
            if (shakeInt != 0)
            {
                shakeInt = 0;
                transform.localPosition = startPosition;
            }
            return;
        }
        transform.localPosition = startPosition + new Vector3(Random.Range(-shakeInt, shakeInt), Random.Range(-shakeInt, shakeInt), Random.Range(-shakeInt, shakeInt));
        shakeInt -= shakeInt * Mathf.Clamp01(shakeDecayPerSecond * Time.deltaTime);
    }
}
