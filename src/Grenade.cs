/*
 * Thrown explosive built on MassiveWeapon. Shoot places it at the launch point and fires it with
 * an impulse of throwPower. On contact the trail is detached before the inherited explosion
 * damages the area and returns the grenade to the pool.
 */
using UnityEngine;

public class Grenade : MassiveWeapon
{
    public float throwPower;
    public Transform trail;
    private float step;
    private float posy;

    void Start()
    {
        
    }

    public void OnTriggerEnter()
    {
        // Unparents the trail so it is not pooled with the grenade and stays where it is.
        trail.parent = null;
        base.OnTriggerEnter();
    }

    public override void Shoot(Vector3 fromPosition, Vector3 direction)
    {
        thisTransform.position = fromPosition;
        thisTransform.forward = direction;
        Rigidbody rb = rigidbody;
        // Clears velocity left over from an earlier use of this pooled object before applying the
        // impulse.
        rb.velocity = Vector3.zero;
        rb.AddForce(thisTransform.forward * throwPower, ForceMode.Impulse);
    }
}
