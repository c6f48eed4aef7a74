/*
 * Links a weapon to its icon, lock icon and transform. ID and price are read from weapon, and
 * isBought goes through upgradeStats, so both must be assigned before those members are used.
 */
using UnityEngine;

public class WeaponIcon
{
    public static string sec = "YOUR_SECRET_HERE";
    public bool primary;

    public IWeapon weapon;
    public GUITexture guiTexture;
    public GUITexture lockIcon;
    public Transform _transform;

    public string weaponID
    {
        get { return weapon.weaponID; }
    }

    public int price
    {
        get { return weapon.price; }
    }

    public WeaponParams upgradeStats;

    public bool isBought
    {
        get
        {
            return upgradeStats.isBought;
        }
        set
        {
            upgradeStats.isBought = value;
        }
    }
}
