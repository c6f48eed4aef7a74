/*
 * Bullet that explodes on hit. It raises "BulletHit", spawns the explosion effect and damages
 * every collider on its mask within damageRadius at full damage.
 */
using UnityEngine;

public class Rocket : SimpleBullet
{
    public float damageRadius;
    public GameObject explosionPrefab;

    protected override void HitTarget()
    {
        EventManager.Invoke("BulletHit");
        Explose();
        DamageAround();
    }

    private void Explose()
    {
        if (explosionPrefab)
        {
            Vector3 v = new Vector3(transform.position.x, 0.05f, transform.position.z);
            Instantiate(explosionPrefab, v, Quaternion.identity);
        }
    }

    private void DamageAround()
    {
        Voices.PlayWeapons(Voices.instance.rocket);
        Collider[] cols = Physics.OverlapSphere(transform.position, damageRadius, 1024);
        foreach (Collider col in cols)
        {
            BulletParams param = new BulletParams() { damage = damage, from = transform.position };
            col.transform.SendMessage("Damage", param, SendMessageOptions.DontRequireReceiver);
        }
    }

    public override void Stop()
    {
        enabled = false;
        // Disables updates and moves the rocket 200 units up, out of the play area, so the
        // instance can be re-used by the weapon's pool.
        thisTransform.Translate(new Vector3(0, 200, 0));
    }
}
