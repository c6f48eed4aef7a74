/*
 * Holds the inspector-set data for a thrown or placed extra weapon and exposes it through the
 * IWeapon properties, with accuracy fixed at zero. Both Shoot overloads and StopShoot do nothing
 * here; subclasses override the positional Shoot and rely on thisTransform being cached in Awake.
 */
using UnityEngine;

public class ExtraWeapon : MonoBehaviour, IWeapon
{
    public string weaponName;
    public Texture weaponIcon;
    public int cost;
    public bool primary;
    public int damage;
    public int amount;
    public int buypack;
    public int firerate;
    public int packPrice;
    public bool dontCacheIt;
    public int maximumAmmo = 99;
    /// <summary>
    /// Live ammo count stored on the prefab's component. ExtraWeaponsController reads and writes it
    /// while switching weapons, and saves it on game over.
    /// </summary>
    [HideInInspector] public int curentAmmoAmount;

    #region Interface
    public string weaponID { get { return weaponName; } }
    public int fireRate { get { return firerate; } }
    public int weaponDamage { get { return damage; } }
    public float accuracy { get { return 0; } }
    public int ammoAmount { get { return amount; } }
    public int maxAmmoAmount { get { return maximumAmmo; } }
    public int getAmmoPack { get { return buypack; } }
    public int getAmmoPackPrice { get { return packPrice; } }
    public int price { get { return cost; } }
    public bool isPrimary { get { return primary; } }
    public Texture icon { get { return weaponIcon; } }
    #endregion

    protected Transform thisTransform;

    public virtual void Shoot()
    {
    }

    public virtual void Shoot(Vector3 fromPosition, Vector3 direction)
    {
    }

    public void StopShoot()
    {
    }

    public void Awake()
    {
        thisTransform = transform;
    }
}
