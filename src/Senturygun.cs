/*
 * Deployed sentry gun that turns and fires at the nearest collider on its layer mask. A repeating
 * CheckAround picks a target. Update turns the head toward the target and starts the firing
 * coroutine once the head is roughly aligned. Each shot re-uses a bullet from a ten-item pool and
 * lowers a status bar. At zero bullets the gun returns itself to the object pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Senturygun : ExtraWeapon
{
    public GameObject bullet;
    public Transform firePoint;
    public Transform head;
    public HealthBar statusBar;
    public float rotateSpeed;
    public float lookradius;
    public int totalBullets;
    public SoundFX soundfx;
    public ParticleEmitter shells;

    private Transform target;
    private WaitForSeconds pause;
    private Queue<Bullet> bullets;
    private int curentBullets;
    private bool stopShooting;
    private bool isShooting;
    protected static RaycastHit hit;
    protected static readonly WaitForEndOfFrame _wfeof = new WaitForEndOfFrame();

    void Start()
    {
        Voices.PlayRandom(Voices.instance.sentry);
        // First target search after 1 second, then every 0.5 seconds.
        InvokeRepeating("CheckAround", 1f, 0.5f);
        statusBar.UpdateHealthShow(1);
        statusBar.bar.rotation = Quaternion.Euler(0, 180, 180);
        shells.emit = false;
        curentBullets = totalBullets;
        // Writes damage into the bullet prefab, so the instances made below carry it.
        bullet.GetComponent<Bullet>().damage = damage;
        isShooting = false;
        stopShooting = false;
        // The pool is built once per instance and kept when the gun is re-used. Bullets wait at
        // (200, 200, 200) until fired.
        if (bullets == null)
        {
            bullets = new Queue<Bullet>();
            for (int i = 0; i < 10; i++)
            {
                GameObject bl = Instantiate(bullet, new Vector3(200, 200, 200), bullet.transform.rotation) as GameObject;
                Bullet b = bl.GetComponent<Bullet>();
                bullets.Enqueue(b);
            }
        }
        shells.minEmission = shells.maxEmission = firerate;
    }

    void Update()
    {
        if (target)
        {
            Vector3 direction = target.position - head.position;
            direction.y = 0;
            // Turns only around the vertical axis because y is zeroed. Each frame it covers
            // rotateSpeed * deltaTime of the remaining angle.
            head.rotation = Quaternion.Lerp(head.rotation, Quaternion.LookRotation(direction), rotateSpeed * Time.deltaTime);

            // Firing starts once the head is within 10 degrees of the direction from the gun base
            // to the target.
            if (!isShooting && Vector3.Angle(head.forward, (target.position - thisTransform.position)) < 10)
            {
                shells.emit = true;
                StartCoroutine(Shooting(1 / (float)firerate));
            }
        }
        else
        {
            // Losing the target ends a running burst after its current wait.
            stopShooting = true;
            shells.emit = false;
        }
    }

    protected virtual IEnumerator Shooting(float interval)
    {
        pause = new WaitForSeconds(interval);
        isShooting = true;
        while (true)
        {
            SoundManger.instance.PlayFX(soundfx);
            // Re-uses the oldest bullet and puts it back at the end of the queue, so ten bullets
            // cycle however many shots are fired.
            Bullet b = bullets.Dequeue();
            b.transform.position = firePoint.position;
            b.transform.forward = head.forward;
            b.Init();
            bullets.Enqueue(b);
            curentBullets--;
            // Shows the fraction of bullets left; for example 30 of 40 gives 0.75.
            statusBar.UpdateHealthShow((float)curentBullets / totalBullets);
            yield return _wfeof;
            yield return pause;
            if (curentBullets == 0)
            {
                stopShooting = true;
                // The gun is pooled at once on its last bullet; the loop then exits through
                // stopShooting.
                DestroyIt();
            }
            if (stopShooting)
                break;
        }
        isShooting = false;
    }

    private void CheckAround()
    {
        // The first collider on the mask within lookradius is the target, and none clears it.
        Collider[] around = Physics.OverlapSphere(thisTransform.position, lookradius, 1024);
        target = around.Length > 0 ? around[0].transform : null;
    }

    private void DestroyIt()
    {
        // Stops target searches and firing before the object goes back to the pool, so a re-used
        // gun starts with no target.
        CancelInvoke();
        stopShooting = true;
        shells.emit = false;
        target = null;
        ObjectPoolManager.DestroyPooled(gameObject);
    }
}
