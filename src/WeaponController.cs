/*
 * Awake rebuilds the static registries every time a controller wakes. It maps each weapon ID to
 * its prefab, queues the default gun and then the bought primaries, and queues the secondaries the
 * player owns. Ownership, ammo and the equipped primary are kept in EncryptedPlayerPrefs, under
 * the weapon ID plus "Bought" or "Ammo", and under "Primary". The static helpers read allPrefabs,
 * so they only know prefab ammo after Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owned weapons and their saved ammo. Primary guns carry a Weapon component, secondary items an
/// ExtraWeapon. The first secondary item in weapons is the one every player owns.
/// </summary>
public class WeaponController : MonoBehaviour
{
    public static WeaponController instance;
    public static Dictionary<string, GameObject> allPrefabs = new Dictionary<string, GameObject>();
    public static Queue<string> purchasedPrimaryWeapons = new Queue<string>();
    public static Queue<string> purchasedSecondaryWeapons = new Queue<string>();
    public static string secondEquiped;

    public GameObject[] weapons;
    public GameObject defaultWeapon;

    void Awake()
    {
        instance = this;
        // The collections are replaced rather than added to, so a second controller's Awake drops
        // everything an earlier one registered.
        allPrefabs = new Dictionary<string, GameObject>();
        purchasedPrimaryWeapons = new Queue<string>();
        purchasedSecondaryWeapons = new Queue<string>();

        // defaultWeapon must carry a Weapon component; otherwise GetComponent gives null and this
        // line throws.
        string defaultID = defaultWeapon.GetComponent<Weapon>().weaponID;
        allPrefabs[defaultID] = defaultWeapon;
        // The default gun is queued first whatever its Bought flag, so purchasedPrimaryWeapons is
        // never empty after Awake.
        purchasedPrimaryWeapons.Enqueue(defaultID);

        foreach (GameObject prefab in weapons)
        {
            Weapon primary = prefab.GetComponent<Weapon>();
            ExtraWeapon secondary = prefab.GetComponent<ExtraWeapon>();
            // A prefab with both components counts as primary; one with neither is skipped and
            // never reaches allPrefabs.
            IWeapon weapon = primary != null ? primary : secondary;
            if (weapon == null) continue;

            string id = weapon.weaponID;
            allPrefabs[id] = prefab;
            bool owned = LoadWeaponSettingsFor(id).isBought;
            if (primary != null)
            {
                if (owned && id != defaultID) purchasedPrimaryWeapons.Enqueue(id);
            }
            else if ((purchasedSecondaryWeapons.Count == 0 || owned) && !purchasedSecondaryWeapons.Contains(id))
            {
                // The first secondary reached is queued even if not bought, because the queue is
                // still empty; later ones join only if bought. Secondaries A, B (not bought) and C
                // (bought) give A, C.
                purchasedSecondaryWeapons.Enqueue(id);
            }
        }

        // The default gun is equipped until the player picks another one.
        string equipped = EncryptedPlayerPrefs.GetString("Primary");
        // An ID that is missing from allPrefabs, such as one saved for a prefab no longer listed,
        // also resets to the default.
        if (string.IsNullOrEmpty(equipped) || !allPrefabs.ContainsKey(equipped))
            EquipPrimary(defaultID);
    }

    /// <summary>
    /// Saved ammo, or the prefab's own amount when nothing is saved. Negative means unlimited.
    /// </summary>
    public static int GetWeaponAmmo(string id)
    {
        int ammo = 0;
        GameObject prefab;
        if (allPrefabs.TryGetValue(id, out prefab))
        {
            Weapon primary = prefab.GetComponent<Weapon>();
            ExtraWeapon secondary = prefab.GetComponent<ExtraWeapon>();
            if (primary != null) ammo = primary.ammo;
            else if (secondary != null) ammo = secondary.amount;
        }
        // A saved value wins even when it is 0: with prefab ammo 30 and no key this gives 30, and
        // after SetWeaponAmmo(id, 0) it gives 0.
        return EncryptedPlayerPrefs.GetInt(id + "Ammo", ammo);
    }

    public static void SetWeaponAmmo(string id, int ammo)
    {
        EncryptedPlayerPrefs.SetInt(id + "Ammo", ammo);
    }

    public static WeaponParams LoadWeaponSettingsFor(string id)
    {
        // Only isBought is filled in, and any stored value other than 1 counts as not bought.
        return new WeaponParams { isBought = EncryptedPlayerPrefs.GetInt(id + "Bought", 0) == 1 };
    }

    public static void EquipPrimary(string id)
    {
        EncryptedPlayerPrefs.SetString("Primary", id);
    }
}
