/*
 * Placed mine. It blinks a red light every beepTime seconds and checks every 0.4 seconds for any
 * collider on the same layer mask within checkRadius. When one is found it detonates through
 * MassiveWeapon.OnTriggerEnter.
 */
using UnityEngine;

public class Mine : MassiveWeapon
{
    public GameObject redlight;
    public float beepTime;
    public float checkRadius;
    private bool lightOnOff;

    public override void Shoot(Vector3 fromPosition, Vector3 direction)
    {
        // Keeps the mine's own height and takes only x and z from the launch point.
        transform.position = new Vector3(fromPosition.x, transform.position.y, fromPosition.z);
    }

    void Start()
    {
        enabled = true;
        Voices.PlayWeapons(Voices.instance.mine);
        InvokeRepeating("SwitchLight", beepTime, beepTime);
        InvokeRepeating("CheckAround", 0.4F, 0.4F);
    }

    void SwitchLight()
    {
        lightOnOff = !lightOnOff;
        redlight.active = lightOnOff;
    }

    void OnDisable()
    {
        // Stops the blinking and checking when the object is disabled, such as when it is returned
        // to the pool.
        CancelInvoke();
    }

    private void CheckAround()
    {
        if (Physics.CheckSphere(thisTransform.position, checkRadius, 1024))
        {
            OnTriggerEnter();
        }
    }
}
