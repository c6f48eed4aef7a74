/*
 * Automatic rifle. Start scales fire rate and damage through GameCalculator and fills a six-bullet
 * pool. While the trigger is held, a coroutine fires one bullet per 1/shootsPerSeconds seconds at
 * the auto-aim point plus random jitter. It shows the muzzle splash for one frame per shot and
 * spends one unit of ammo each time. The loop stops when StopShoot or DecAmmo sets stopShooting,
 * or the player dies.
 */
using UnityEngine;
using System.Collections;

public class TommyGun : Weapon
{
    protected const int castLayer = 33792;
    protected float halfRandomRange;
    protected Vector3 vhalfRandomRange;
    public float autoAimRange = 0.8F;
    protected Vector3 rnd;
    private bool istommygun;

    protected static RaycastHit hit;
    protected static readonly WaitForEndOfFrame _wfeof = new WaitForEndOfFrame();

    void Start()
    {
        base.Start();
        // The minigun voice line in StopShoot depends on this exact name match.
        istommygun = weaponName == "TommyGun";
        bullets = new System.Collections.Generic.Queue<Bullet>();
        shootsPerSeconds = GameCalculator.PlayerFireRate(shootsPerSeconds);
        // The six bullets below get the scaled damage; Weapon.Start has already written the
        // unscaled value into the bullet prefab.
        damage = GameCalculator.PlayerDamage(damage);
        for (int i = 0; i < 6; i++)
        {
            GameObject bl = Instantiate(bullet, new Vector3(200, 200, 200), bullet.transform.rotation) as GameObject;
            Bullet b = bl.GetComponent<Bullet>();
            b.damage = damage;
            bullets.Enqueue(b);
        }
        vhalfRandomRange = new Vector3(halfRandomRange, 0, halfRandomRange);
    }

    public override void Shoot()
    {
        // The guards stop a second coroutine from starting while one is running, and stop firing
        // right after unpausing or with no ammo.
        if (isShooting || Game.instance.playerIsDead || Game.justExitedFromPause || ammo == 0) return;
        stopShooting = false;
        base.Shoot();
        StartCoroutine(Shooting(1 / (float)shootsPerSeconds));
    }

    public override void StopShoot()
    {
        if (istommygun)
        {
            // Plays even when paused, before the pause check below.
            Voices.PlayWeapons(Voices.instance.minigun);
        }
        if (Game.instance.pause) return;
        Game.justExitedFromPause = false;
        base.StopShoot();
        stopShooting = true;
    }


    protected virtual IEnumerator Shooting(float interval)
    {
        pause = new WaitForSeconds(interval);
        isShooting = true;
        while (true)
        {
            float r = Random.value * randomRange;
            // Jitter has equal x and z offsets in [-halfRandomRange, randomRange -
            // halfRandomRange); with randomRange 0.1 and r 0.07 each is 0.07 - halfRandomRange.
            rnd = new Vector3(r, 0, r) - vhalfRandomRange;
            sm.PlayFX(soundfx);
            Bullet b = bullets.Dequeue();
            b.transform.position = firePointTransform.position;
            b.transform.LookAt(AutoAim() + rnd);
            b.Init();
            EventManager.Invoke("Shoot");
            bullets.Enqueue(b);
            // May set stopShooting at zero ammo, which ends the loop after this shot's waits.
            DecAmmo();

            PlayerWeaponController.instance.ShowSplash();
            yield return _wfeof;
            PlayerWeaponController.instance.HideSplash();
            // The effective interval is one frame plus 1/shootsPerSeconds; at 10 shots per second
            // that is 0.1 s plus a frame.
            yield return pause;

            if (stopShooting || Game.instance.playerIsDead) break;
        }
        isShooting = false;
    }

    protected Vector3 AutoAim()
    {
        Vector3 forward = thisTransform.forward;
        // Sweeps a sphere of radius autoAimRange from five units behind the weapon, 10 units
        // further along -forward, against castLayer.
        if (Physics.SphereCast(thisTransform.position - forward * 5, autoAimRange, -forward, out hit, 10, castLayer))
        {
            // Aims at the hit's x and z at the aim point's height, so the shot stays level.
            return new Vector3(hit.transform.position.x, aim.position.y, hit.transform.position.z);
        }
        return aim.position;
    }
}
