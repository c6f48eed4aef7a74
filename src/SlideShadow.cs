using UnityEngine;

/// <summary>
/// Slides a detached shadow backwards for stopAfter seconds, as the body falls after death.
/// </summary>
public class SlideShadow : MonoBehaviour
{
    public float speed = 5f;
    public float stopAfter;

    Vector3 direction;
    float slidTime;
    bool sliding;

    public void StartSlide()
    {
        direction = -transform.forward;
        slidTime = 0;
        sliding = true;
    }

    void Update()
    {
        if (!sliding) return;
        slidTime += Time.deltaTime;
        if (slidTime >= stopAfter)
        {
            sliding = false;
            return;
        }
        transform.position += direction * (speed * Time.deltaTime);
    }
}
