/*
 * Spread-shot weapon built on TommyGun. Each trigger cycle fires numberofdrops pellets from a
 * private pool, fanned sideways at random, and spends one unit of ammo per volley. It shares the
 * stop, death and splash handling of TommyGun.Shooting.
 */
using UnityEngine;
using System.Collections;

public class ShotGun : TommyGun
{

    public int numberofdrops;

    void Start()
    {
        base.Start();
        // Replaces the six-bullet pool built by TommyGun.Start with numberofdrops * 2 bullets,
        // enough for two full volleys.
        bullets = new System.Collections.Generic.Queue<Bullet>();
        for (int i = 0; i < numberofdrops * 2; i++)
        {
            GameObject bl = Instantiate(bullet, new Vector3(200, 200, 200), bullet.transform.rotation) as GameObject;
            Bullet b = bl.GetComponent<Bullet>();
            bullets.Enqueue(b);
        }
        vhalfRandomRange = new Vector3(halfRandomRange, 0, halfRandomRange);
    }

    protected override IEnumerator Shooting(float interval)
    {
        pause = new WaitForSeconds(interval);
        isShooting = true;
        while (true)
        {
            sm.PlayFX(soundfx);
            EventManager.Invoke("Shoot");
            Voices.PlayWeapons(Voices.instance.shotgun);
            Vector3 dir = aim.position - firePointTransform.position;
            for (int i = 0; i < numberofdrops; i++)
            {
                float r = Random.value * randomRange;
                Bullet b = bullets.Dequeue();

                b.transform.position = firePointTransform.position;
                b.transform.forward = dir;
                // Pushes the pellet sideways by r - halfRandomRange - 0.25. With randomRange 0.1,
                // halfRandomRange 0.05 and r 0.08, that is -0.22 along its right axis.
                b.transform.forward += b.transform.right * (r - halfRandomRange) - b.transform.right * 0.25F;
                b.Init();
                bullets.Enqueue(b);
            }
            // One unit of ammo per volley, not per pellet.
            DecAmmo();

            if (ammo == 0)
            {
                stopShooting = true;
                StopShoot();
            }

            PlayerWeaponController.instance.ShowSplash();
            yield return _wfeof;
            PlayerWeaponController.instance.HideSplash();
            yield return pause;
            if (stopShooting || Game.instance.playerIsDead) break;
        }
        isShooting = false;
    }
}
