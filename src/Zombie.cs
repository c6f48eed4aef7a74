using UnityEngine;

/// <summary>
/// An enemy. It is counted by EnemiesManager from Start (also sent by the pool on reuse) until it
/// dies and goes back to the pool.
/// </summary>
public class Zombie : GetDamage
{
    // Enemy kind, 1 to 5: EnemiesManager's counters and the EnemyKilled payload.
    public int type = 1;
    public int health = 100;

    int curentHealth;
    bool dead = true;

    void Start()
    {
        curentHealth = health;
        dead = false;
        if (EnemiesManager.instance) EnemiesManager.instance.AddEnemy(type);
    }

    public override void Damage(BulletParams param)
    {
        if (dead) return;
        curentHealth -= param.damage;
        if (curentHealth > 0) return;

        dead = true;
        if (EnemiesManager.instance) EnemiesManager.instance.DelEnemy(type);
        EventManager.Invoke("EnemyKilled", type);
        ObjectPoolManager.DestroyPooled(gameObject);
    }

    // A flame particle deals the flamethrower's damage, as a crate takes its 30.
    void OnParticleCollision(GameObject other)
    {
        Damage(new BulletParams() { damage = Flamethrower.flameDamage, from = -other.transform.forward });
    }
}
