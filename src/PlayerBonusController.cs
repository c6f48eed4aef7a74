/*
 * Applies the pickups the player runs into. Each bonus on the pickup layer is announced with a
 * BonusTaken event. Then, by type, it heals, grants a timed shield or speed boost, refills ammo,
 * counts collected money, gives the player C4 or adds an extra weapon. Timed effects set static
 * flags on PlayerController and clear them through Invoke callbacks, and a repeat pickup restarts
 * the timer instead of stacking.
 */
using UnityEngine;

public class PlayerBonusController : MonoBehaviour
{
    public static bool hasC4 = false;

    private PlayerController player;
    public GameObject defaultGun;
    int _kills;
    public GameObject shieldPrefab;
    public GameObject c4prefab;
    public GameObject sentryGun;
    public GameObject dynamite;
    public GameObject grenade;
    public GameObject mine;



    int _curentCombo;




    GameObject shield;

    void Awake()
    {


    }

    void Start()
    {

        player = PlayerController.instance;

        _kills = 0;
        _curentCombo = 1;
        // hasC4 is static, so it keeps its value across player instances unless reset here.
        hasC4 = false;
    }



    void OnTriggerEnter(Collider trigger)
    {
        GameObject other = trigger.gameObject;

        if (other.layer == (int)Layer.pickup)
        {
            Bonus b = other.GetComponent<Bonus>();
            // A second C4 is ignored before the event is raised, so it stays on the ground and no
            // BonusTaken fires.
            if (b.bonusType == BonusType.c4 && hasC4)
                return;

            // The event is raised before the per-type checks. It therefore also fires when health
            // is full or an extra weapon is at its maximum, and in those cases the bonus is left
            // in place.
            EventManager.Invoke("BonusTaken", b.bonusType);
            switch (b.bonusType)
            {
                case BonusType.health:
                    if (PlayerController.instance.IsMaximumHealth()) return;
                    Voices.PlayRandom(Voices.instance.pickupobj);
                    player.AddHealth(b.duration);
                    b.SetTaken();
                    break;

                case BonusType.invicible:
                    Voices.PlayRandom(Voices.instance.pickupobj);
                    this.CreateShield(b.duration);
                    b.SetTaken();
                    break;

                case BonusType.speed:
                    Voices.PlayRandom(Voices.instance.pickupobj);
                    this.SpeedUp(b.duration);
                    b.SetTaken();
                    break;

                case BonusType.ammo:
                    PlayerWeaponController.instance.primaryWeapon.AddAmmo();
                    b.SetTaken();
                    break;

                case BonusType.money:
                    Voices.PlayRandom(Voices.instance.moneyfromfloor);
                    SoundManger.instance.PlayFX(SoundManger.instance.moneybag);
                    RewardsController.collectedLoots++;
                    b.SetTaken();
                    break;

                case BonusType.c4:
                    hasC4 = true;
                    Voices.PlayRandom(Voices.instance.findc4);
                    PlayerController.instance.c4model.gameObject.active = true;
                    b.SetTaken();
                    break;

                case BonusType.senturygun:
                    // At the weapon's maximum the bonus is not marked taken, so it can still be
                    // picked up later.
                    if (ExtraWeaponsController.instance.IsThisWeaponMaximum(sentryGun)) break;
                    ExtraWeaponsController.instance.AddWeapon(sentryGun);
                    b.SetTaken();
                    break;

                case BonusType.dynamite:
                    if (ExtraWeaponsController.instance.IsThisWeaponMaximum(dynamite)) break;
                    ExtraWeaponsController.instance.AddWeapon(dynamite);
                    b.SetTaken();
                    break;

                case BonusType.grenade:
                    if (ExtraWeaponsController.instance.IsThisWeaponMaximum(grenade)) break;
                    ExtraWeaponsController.instance.AddWeapon(grenade);
                    b.SetTaken();
                    break;

                case BonusType.mine:
                    if (ExtraWeaponsController.instance.IsThisWeaponMaximum(mine)) break;
                    ExtraWeaponsController.instance.AddWeapon(mine);
                    b.SetTaken();
                    break;
            }


        }
    }

    void CreateShield(float duration)
    {


        // A second shield while immortal only restarts the timer for the full new duration, and
        // the existing shield object is kept.
        if (PlayerController.isImmortal)
        {
            CancelInvoke("UnImmortal");
            Invoke("UnImmortal", duration);
            return;
        }

        // The shield sits at the player's x and z and the prefab's own height. Being parented to
        // the player, it then follows the player.
        Vector3 newPosition = new Vector3(player.transform.position.x,
                                          shieldPrefab.transform.position.y,
                                          player.transform.position.z);

        shield = ObjectPoolManager.CreatePooled(shieldPrefab, newPosition, Quaternion.identity);
        shield.transform.parent = player.transform;
        StartCoroutine(Mathfx.FadeIn(shield.renderer.material, 0.75f, null));
        PlayerController.isImmortal = true;

        Invoke("UnImmortal", duration);


    }

    /// <summary>
    /// Ends the effect started by CreateShield by clearing the flag and returning the shield to the
    /// pool.
    /// </summary>
    void UnImmortal()
    {
        PlayerController.isImmortal = false;
        ObjectPoolManager.DestroyPooled(shield);
    }

    void SpeedUp(float duration)
    {
        // Picking up speed again cancels the pending reset, so the boost lasts the new duration
        // from now.
        if (PlayerController.isSpeedBoost)
        {
            CancelInvoke("UnSpeed");
        }
        PlayerController.isSpeedBoost = true;


        Invoke("UnSpeed", duration);
    }


    void UnSpeed()
    {
        PlayerController.isSpeedBoost = false;
    }


}
