using UnityEngine;

/// <summary>
/// Anything bullets and explosions can hurt.
/// </summary>
public abstract class GetDamage : MonoBehaviour
{
    public abstract void Damage(BulletParams param);
}
