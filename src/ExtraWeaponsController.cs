/*
 * Runs the player's secondary (extra) weapons. The purchased IDs live in the shared queue
 * WeaponController.purchasedSecondaryWeapons, and the selection is cycled by moving the head to
 * the back. Start loads saved ammo into each prefab's ExtraWeapon component and selects a weapon.
 * SetWeapon and SetAmmoQuantity keep the cached ammoAmount, curentWeapon and the HUD in step.
 * Shoot spends ammo and spawns the projectile, then moves to a weapon with ammo when the current
 * one runs dry. On "GameOver" the counts of bought weapons are written back to storage.
 */
using UnityEngine;

public class ExtraWeaponsController : MonoBehaviour {
    public GameObject grenade;
    public GameObject mine;
    public bool isInfinityAmmo;
    public static ExtraWeaponsController instance;

    private ExtraWeapon curentWeapon;
    private int ammoAmount;
    private float throwPower;
    private GameObject curentWeaponPrefab;

    void Awake()
    {
        // Static handle so other code can reach the single active controller; whichever instance
        // awakes last wins.
        instance = this;
    }

    void Start()
    {
        HUDController.instance.HideExtra(true);
        // Rotating the head to the back makes that weapon current. NextWeapon repeats the same
        // pattern, so it selects the weapon it just moved to the back.
        string wep = WeaponController.purchasedSecondaryWeapons.Dequeue();
        WeaponController.purchasedSecondaryWeapons.Enqueue(wep);
        curentWeapon = WeaponController.allPrefabs[wep].GetComponent<MonoBehaviour>() as ExtraWeapon;
        foreach (string w in WeaponController.purchasedSecondaryWeapons)
        {
            GameObject wprefab = WeaponController.allPrefabs[w];
            ExtraWeapon wc = wprefab.GetComponent<MonoBehaviour>() as ExtraWeapon;
            wc.curentAmmoAmount = WeaponController.GetWeaponAmmo(w);
            SetAmmoQuantity(wc.curentAmmoAmount, wc.maxAmmoAmount);
            // When the loop ends, ammoAmount holds the ammo of the last weapon in the queue; the
            // SetWeapon calls below then overwrite it with the selected weapon's ammo.
            ammoAmount = wc.curentAmmoAmount;
        }
        if (!string.IsNullOrEmpty(WeaponController.secondEquiped) && WeaponController.allPrefabs.ContainsKey(WeaponController.secondEquiped))
        {
            GameObject weprefab = WeaponController.allPrefabs[WeaponController.secondEquiped];
            SetWeapon(weprefab);
        }
        // With nothing equipped the first item is shown; NextWeapon shows none while it is the only one.
        else SetWeapon(WeaponController.allPrefabs[wep]);
        if (ammoAmount == 0)
        {
            NextWeaponWithAmmo();
        }
        EventManager.AddListener("GameOver", EndGame);
    }

    /// <summary>
    /// True when the prefab's live count has reached or passed its maximumAmmo, for example 99 of
    /// 99.
    /// </summary>
    public  bool IsThisWeaponMaximum(GameObject weaponPrefab)
    {
        ExtraWeapon weapon = weaponPrefab.GetComponent<MonoBehaviour>() as ExtraWeapon;
        return weapon.curentAmmoAmount >= weapon.maximumAmmo;
    }

    /// <summary>
    /// A weapon already in the queue gains one unit of ammo. A new weapon starts at its amount
    /// value and joins the back of the queue. Either way it then becomes the selected weapon.
    /// </summary>
    public void AddWeapon(GameObject weaponPrefab)
    {
        ExtraWeapon weapon = weaponPrefab.GetComponent<MonoBehaviour>() as ExtraWeapon;
        GameObject firstPref = WeaponController.allPrefabs[weapon.weaponID];
        StopAllCoroutines();
        StartCoroutine(HUDController.instance.PulsarExtraGlow());
        if (WeaponController.purchasedSecondaryWeapons.Contains(weapon.weaponID))
        {
            weapon.curentAmmoAmount++;
        }
        else
        {
            weapon.curentAmmoAmount = weapon.amount;
            WeaponController.purchasedSecondaryWeapons.Enqueue(weapon.weaponID);
        }
        SetWeapon(firstPref);
        // Spawns the "HowToUseWeapons" resource while the stored ExtraUsed flag is still 0 and the
        // weapon just selected has ammo.
        int youUseExtra = EncryptedPlayerPrefs.GetInt("ExtraUsed", 0);
        if (youUseExtra == 0 && ammoAmount > 0 && WeaponController.purchasedSecondaryWeapons.Count > 0)
        {
            Instantiate(Resources.Load("HowToUseWeapons"));
        }
    }

    public void NextWeapon()
    {
        if (WeaponController.purchasedSecondaryWeapons.Count <= 1) return;
        // Writes the cached count back into the outgoing weapon before switching, so its remaining
        // ammo is kept on its prefab.
        curentWeapon.curentAmmoAmount = ammoAmount;

        string wep = WeaponController.purchasedSecondaryWeapons.Dequeue();
        WeaponController.purchasedSecondaryWeapons.Enqueue(wep);
        StopAllCoroutines();
        StartCoroutine(HUDController.instance.PulsarExtraGlow());
        SetWeapon(WeaponController.allPrefabs[wep]);
        
    }

    public void NextWeaponWithAmmo()
    {
        // Returns at once only when the queue is empty.
        if (WeaponController.purchasedSecondaryWeapons.Count < 1) return;

        int youUseExtra = EncryptedPlayerPrefs.GetInt("ExtraUsed", 0);
        if (youUseExtra == 0 && ammoAmount > 0 && WeaponController.purchasedSecondaryWeapons.Count > 0)
        {
            Instantiate(Resources.Load("HowToUseWeapons"));
        }
        if (curentWeapon.curentAmmoAmount == 0 && WeaponController.purchasedSecondaryWeapons.Count <= 1)
        {
            StopAllCoroutines();
            HUDController.instance.HideExtra(true);
            return;
        }
        int counter = 0;
        // Bounds the search so it cannot loop forever. With 3 weapons this is 4: one NextWeapon
        // before the loop plus four inside it, five calls in all, after which the HUD is hidden.
        int weaponscount = WeaponController.purchasedSecondaryWeapons.Count + 1;
        NextWeapon();
        counter++;
        // NextWeapon refreshes ammoAmount through SetWeapon. With a single weapon it returns
        // without changing anything, so only the counter ends the loop.
        while (ammoAmount == 0)
        {
            NextWeapon();
            if (counter >= weaponscount)
            {
                StopAllCoroutines();
                HUDController.instance.HideExtra(true);
                break;
            }
            counter++;
        }
    }

    public void SetWeaponByID(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            GameObject weprefab = WeaponController.allPrefabs[id];
            SetWeapon(weprefab);
        }
    }

    /// <summary>
    /// Always re-shows the extra-weapon HUD. A null prefab shows 0 with the previous weapon's
    /// maximum and, through SetAmmoQuantity, also sets that previous weapon's stored count to 0.
    /// </summary>
    void SetWeapon(GameObject weaponprefab)
    {
        HUDController.instance.HideExtra(false);
        curentWeaponPrefab = weaponprefab;
        if (curentWeaponPrefab != null)
        {
            curentWeapon = curentWeaponPrefab.GetComponent<MonoBehaviour>() as ExtraWeapon;
            SetAmmoQuantity(curentWeapon.curentAmmoAmount, curentWeapon.maxAmmoAmount);
            ammoAmount = curentWeapon.curentAmmoAmount;
            HUDController.instance.secondWeaponIcon.texture = curentWeapon.weaponIcon;
        }
        else
        {
            SetAmmoQuantity(0, curentWeapon.maxAmmoAmount);
        }
    }

    /// <summary>
    /// Zero disables the HUD's extraWeapon element, which Shoot checks; this method never
    /// re-enables it. The count is written into curentWeapon, whatever weapon the arguments came
    /// from.
    /// </summary>
    public void SetAmmoQuantity(int quantity, int maximum)
    {
        if (quantity == 0)
        {
            HUDController.instance.extraWeapon.enabled = false;
        }
        curentWeapon.curentAmmoAmount = quantity;
        HUDController.instance.extraAmmo.text = quantity + "/" + maximum;
        float textLength = HUDController.instance.extraAmmo.text.Length;
        // Stretches the background with the text length. "3/99" has 4 characters, giving x = -0.12
        // + 4/4*0.1 = -0.02; "12/99" gives -0.12 + 0.125 = 0.005.
        HUDController.instance.sammoback.transform.localScale = new Vector3(-0.12f + textLength / 4 * 0.1f, 0, 0);
    }

    public void Shoot()
    {
        // Needs at least one round and an enabled HUD element, which SetAmmoQuantity turns off at
        // zero.
        if (ammoAmount < 1 || !HUDController.instance.extraWeapon.enabled) return;
        if (!isInfinityAmmo)
        {
            ammoAmount--;
            SetAmmoQuantity(ammoAmount, curentWeapon.maxAmmoAmount);
        }
        // Uses the controller's x and z with the prefab's own height, so pooled projectiles spawn
        // at the prefab's y.
        Vector3 pos = new Vector3(transform.position.x, curentWeaponPrefab.transform.position.y, transform.position.z);
        GameObject curent;
        if (curentWeapon.dontCacheIt)
        {
            // Uncached weapons always create a new copy of the grenade field at the controller's
            // position, whatever prefab is selected.
            curent = Instantiate(grenade, transform.position, Quaternion.identity) as GameObject;
        }
        else
            curent = ObjectPoolManager.CreatePooled(curentWeaponPrefab, pos, Quaternion.identity);
        // The spawned copy's override decides what happens next: Grenade throws itself and Mine
        // places itself at x and z.
        curent.GetComponent<ExtraWeapon>().Shoot(transform.position, transform.forward);
        if (ammoAmount == 0)
        {
            NextWeaponWithAmmo();
        }
    }

    void EndGame()
    {
        // Only weapons whose saved settings are marked bought get their live count stored.
        foreach (string w in WeaponController.purchasedSecondaryWeapons)
        {
            if (!WeaponController.LoadWeaponSettingsFor(w).isBought)
            {
                continue;
            }
            GameObject wprefab = WeaponController.allPrefabs[w];
            ExtraWeapon wc = wprefab.GetComponent<MonoBehaviour>() as ExtraWeapon;
            WeaponController.SetWeaponAmmo(w, wc.curentAmmoAmount);
        }
    }

    void OnDisable()
    {
        // Pairs with the listener added in Start.
        EventManager.RemoveListener("GameOver", EndGame);
    }

    public void Reset()
    {
        // Clears only the cached count; the weapon component's curentAmmoAmount is left as it is.
        ammoAmount = 0;
    }
}
