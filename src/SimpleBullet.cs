using UnityEngine;

/// <summary>
/// Bullet that moves straight on and hits whatever lies on its cast layers. Each frame it casts a
/// ray of length 1 from position - forward, then advances by moveForward * deltaTime. On a hit it
/// records the transform, applies damage through HitTarget and parks itself, and it does the same
/// parking when it leaves the view.
/// </summary>
public class SimpleBullet : Bullet
{
    const int castLayer = 2524160;
    static RaycastHit hit;
    /// <summary>
    /// Static and set just before HitTarget, so overrides in subclasses read the transform of the
    /// current hit.
    /// </summary>
    protected static Transform hitTransform;

    void Update()
    {
        if (Physics.Raycast(thisTransform.position - forward, forward, out hit, 1, castLayer))
        {
            hitTransform = hit.transform;
            // Damage source is the reversed flight direction, not a world position.
            param.from = -forward;
            this.HitTarget();
            Stop();
        }

        thisTransform.position += moveForward * Time.deltaTime;
    }

    protected virtual void HitTarget()
    {
        GetDamage gethit = hitTransform.GetComponent<GetDamage>();
        if (gethit != null)
        {
            gethit.Damage(param);
        }
    }

    void OnBecameInvisible()
    {
        Stop();
    }

    /// <summary>
    /// Disables updates and moves the bullet 200 units up rather than destroying it, because weapon
    /// pools call Init on the same instances again.
    /// </summary>
    public virtual void Stop()
    {
        enabled = false;
        thisTransform.Translate(new Vector3(0, 200, 0));
    }
}
