/*
 * Bullet whose hit adds zombieSpecialDamage to the damage dealt when the target's GetDamage
 * component is a Zombie; any other target takes the normal damage.
 */
using UnityEngine;

public class HolyBullet : SimpleBullet
{
    public int zombieSpecialDamage;

    protected override void HitTarget()
    {
        GetDamage gethit = hitTransform.GetComponent<GetDamage>();
        if (gethit != null)
        {
            if (gethit is Zombie)
            {
                param.damage += zombieSpecialDamage;
            }
                gethit.Damage(param);
        }
    }
}
