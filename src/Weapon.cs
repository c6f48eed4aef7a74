/*
 * Base class for primary and secondary guns. Awake caches transforms, loads the saved ammo count
 * and registers for "GameOver", when the count is saved back. Start binds the shared aim, sound
 * manager and HUD. Subclasses override Shoot, StopShoot and their firing coroutines, and call
 * DecAmmo per shot and AddAmmo per pack bought. Shoot and StopShoot here only switch the shell
 * particle rate between shootsPerSeconds and zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class Weapon : MonoBehaviour, IWeapon
{
    public string weaponName;
    public Texture weaponIcon;
    public int cost;
    public bool primary;
    public int damage;
    public int ammo;
    public int maximumAmmo = 100;
    public int ammoPack;
    public int ammoPackPrice;
    public GameObject bullet;
    public GameObject firePoint;
    public GameObject splashPoint;
    public float randomRange = 0.1F;
    public SoundFX soundfx;
    public ParticleEmitter shells;
    public int shootsPerSeconds;
    [HideInInspector] public bool isShooting;
    public GameObject[] activeParts;

    protected Queue<Bullet> bullets;
    protected Transform thisTransform;
    protected Transform firePointTransform;
    protected Transform parentTransform;
    protected Transform aimTransform;
    protected WaitForSeconds pause;
    protected bool stopShooting;
    /// <summary>
    /// Static, so every weapon shares one reference; it is reassigned each time a weapon starts.
    /// </summary>
    protected static AudioSource asource;
    protected static SoundManger sm;
    protected Transform aim;
    protected int _maxammo;

	#region Interface

    public string weaponID { get { return weaponName; } }
    public int fireRate { get { return shootsPerSeconds; } }
    public Texture icon { get { return weaponIcon; } }
    public int weaponDamage { get { return damage; } }
    public int price { get { return cost; } }
    public int ammoAmount { get { return ammo; } }
    public int maxAmmoAmount { get { return maximumAmmo; } }
    public int getAmmoPack { get { return ammoPack; } }
    public int getAmmoPackPrice { get { return ammoPackPrice; } }
    public bool isPrimary { get { return primary; } }
	#endregion
    
    void Awake()
    {
        thisTransform = transform;
        firePointTransform = firePoint.transform;
        parentTransform = thisTransform.parent;
        EventManager.AddListener("GameOver", OnEndGame);
        // Reads the stored ammo before any Start runs, so Start and the HUD see the saved value.
        ammo = WeaponController.GetWeaponAmmo(weaponID);
    }

    protected void Start()
    {
        // Records the ammo count as loaded at startup.
        _maxammo = ammo;
        aim = PlayerWeaponController.instance.aim;
        aimTransform = aim.transform;
        sm = SoundManger.instance;
        // Sets the damage on the bullet prefab, which later instances of it take on.
        bullet.GetComponent<Bullet>().damage = damage;
        HUDController.instance.SetAmmoAmount(ammo);
        // Starts with shell emission at zero.
        StopShoot();
        PlayerWeaponController.instance.HideSplash();
    }

  

    public virtual void Shoot()
    {
        if (shells)
        {
            shells.minEmission = shells.maxEmission = shootsPerSeconds;
        }
    }

    public virtual void StopShoot()
    {
        if (shells)
        {
            shells.maxEmission = shells.minEmission = 0;
        }
    }

    void OnEndGame() // when game over - all weapons sets 
    {
        WeaponController.SetWeaponAmmo(weaponID, ammo);
        StopShoot();
    }

    protected void DecAmmo()
    {
        // A negative count is never changed here and never triggers the empty handling.
        if (ammo < 0) return;
        ammo--;
        // Going from 1 to 0 stops firing and sets the static flag that asks PlayerWeaponController
        // to change weapon.
        if (ammo == 0)
        {
            stopShooting = true;
            StopShoot();
            PlayerWeaponController.needtochangeweapon = true;
            HUDController.instance.SetAmmoAmount(ammo);
        }
        else
        {
            HUDController.instance.SetAmmoAmount(ammo);
        }
    }

    public void AddAmmo()
    {
        if (ammo < 0) return;
        // Adds one pack and clamps to [0, maximumAmmo]; for example 95 + 10 with a maximum of 100
        // gives 100.
        ammo += ammoPack;
        ammo = Mathf.Clamp(ammo, 0, maximumAmmo);
        HUDController.instance.SetAmmoAmount(ammo);
    }

    /// <summary>
    /// Turns on shell emission and every object in activeParts; Deactivate reverses both.
    /// </summary>
    public virtual void Activate()
    {
        shells.emit = true;
        foreach (GameObject go in activeParts)
        {
            go.active = true;
        }
    }

    public virtual void Deactivate()
    {
        shells.emit = false;
        foreach (GameObject go in activeParts)
        {
            go.active = false;
        }
    }

    void OnDestroy()
    {
        // Pairs with the listener added in Awake.
        EventManager.RemoveListener("GameOver", OnEndGame);
    }
}
