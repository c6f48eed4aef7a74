/*
 * Primary weapon that burns ammo continuously while the trigger is held. Shoot turns the particle
 * flame on and starts a coroutine that spends one unit of ammo every 1/shootsPerSeconds seconds.
 * The coroutine ends when StopShoot sets stopShooting, when ammo reaches zero or when the player
 * dies.
 */
using UnityEngine;
using System.Collections;

public class Flamethrower : Weapon
{
    public GameObject tank;
    public ParticleEmitter flame;
    public static int flameDamage;

    void Start()
    {
        base.Start();
        // Copies this instance's damage into a static field, readable without a reference to the
        // weapon.
        flameDamage = damage;
        // Re-parents the tank under the scene object named "Bip01"; Find returns null if no such
        // object exists.
        tank.transform.parent = GameObject.Find("Bip01").transform;
    }

    public override void Shoot()
    {
        if (isShooting || Game.instance.playerIsDead || Game.justExitedFromPause || ammo == 0) return;
        flame.emit = true;
        stopShooting = false;
        StartCoroutine(Shooting(1 / (float)shootsPerSeconds));
    }

    public override void StopShoot()
    {
        if (Game.instance.pause) return;
        // Skipped while paused, so a release during pause does not clear the just-exited flag or
        // stop the flame.
        Game.justExitedFromPause = false;
        flame.emit = false;
        stopShooting = true;
    }

    protected virtual IEnumerator Shooting(float interval)
    {
        pause = new WaitForSeconds(interval);
        isShooting = true;
        Voices.PlayWeapons(Voices.instance.flame);
        while (true)
        {
            sm.PlayFX(soundfx);
            DecAmmo();
            // DecAmmo has already stopped shooting at zero; this repeats it and also turns the
            // flame emitter off.
            if (ammo == 0)
            {
                stopShooting = true;
                StopShoot();
            }

            yield return pause;
            if (stopShooting || Game.instance.playerIsDead) break;
        }
        isShooting = false;
    }
}
