using UnityEngine;

public class BulletParams
{
    public int damage;
    /// <summary>
    /// Reversed travel direction for bullets, explosion position for explosions.
    /// </summary>
    public Vector3 from;
}
