/*
 * Area-damage extra weapon. On trigger contact it spawns an optional explosion effect on the
 * ground, damages every collider in range, cancels pending Invoke calls and returns itself to the
 * object pool.
 */
using UnityEngine;

public class MassiveWeapon : ExtraWeapon
{
    public float damageRadius;
    public GameObject explosionPrefab;

    public void OnTriggerEnter()
    {
        if (explosionPrefab)
        {
            // Places the effect at a fixed height of 0.05, whatever the weapon's own height.
            Vector3 v = new Vector3(transform.position.x, 0.05f, transform.position.z);
            Instantiate(explosionPrefab, v, Quaternion.identity);
        }
        DamageAround();
        // Cancels repeating calls such as a Mine's checks before the object goes back to the pool.
        CancelInvoke();
        ObjectPoolManager.DestroyPooled(gameObject);
    }

    private void DamageAround()
    {
        Collider[] cols = Physics.OverlapSphere(transform.position, damageRadius, 1024);
        foreach (Collider col in cols)
        {
            // Each collider gets the full damage with the blast centre as its source; there is no
            // falloff with distance.
            BulletParams param = new BulletParams() { damage = damage, from = transform.position };
            col.transform.SendMessage("Damage", param, SendMessageOptions.DontRequireReceiver);
        }
    }
}
