/*
 * Owns the player's primary weapon. Start creates each purchased weapon and the default one once,
 * keyed by weaponID, then equips the saved primary. Update fires while the right stick is touched.
 * NextWeapon rotates WeaponController.purchasedPrimaryWeapons as a ring until it reaches an id
 * other than the current one. SetWeapon deactivates the old weapon, activates the cached or new
 * instance, reparents its fire and splash points, and picks green effects for ids containing
 * "Holy". The static needtochangeweapon flag makes the next Update switch to a weapon with ammo.
 */
using UnityEngine;
using System.Collections.Generic;


public class PlayerWeaponController : MonoBehaviour
{
	public static PlayerWeaponController instance;
	public static bool needtochangeweapon;
	public Weapon primaryWeapon;

	public GameObject weaponPoint;
	public Rect extraButtonRect;
	public Transform aim;
	public GameObject halo;
	public GameObject haloGreen;
	public GameObject gunsplash;
	public GameObject gunsplashGreen;
	public GameObject splashLight;

	private Joystick rjoystick;
	private Game game;

	private Weapon defaultWeapon;
	private bool isZero;

	private Dictionary<string, GameObject> initedWeapons;
	private GameObject weapon;
	private bool changingWeapon;
	private bool isGreen;

	private void Awake()
	{
		instance = this;
		EventManager.AddListener("FreezGame", new EventHandlerArg(Freez));
	}

	private void Start()
	{
		instance = this;
		string primaryWeaponString = EncryptedPlayerPrefs.GetString("Primary");
		initedWeapons = new Dictionary<string, GameObject>();
	
		splashLight.active = false;
		gunsplash.active = false;
		gunsplashGreen.active = false;
		halo.active = false;
		haloGreen.active = false;
		splashLight.active = false;
		needtochangeweapon = false;
	
		// Each SetWeapon call activates the weapon it loads and deactivates the previous one.
		// After these calls, only the saved primary stays active.
		foreach (string s in WeaponController.purchasedPrimaryWeapons)
		{
			SetWeapon(WeaponController.allPrefabs[s]);
		}
		// The default weapon is kept for SetDefaultWeapon.
		defaultWeapon = SetWeapon(WeaponController.instance.defaultWeapon);
		SetWeapon(WeaponController.allPrefabs[primaryWeaponString]);
		// If the saved primary has no ammo, the controller moves on at once to a weapon that has
		// some.
		if (primaryWeapon.ammoAmount == 0)
			NextWeaponWithAmmo();

		changingWeapon = false;
		needtochangeweapon = false;
		Game.instance.pause = false;
		game = Game.instance;
		rjoystick = GameObject.Find("RightStick").GetComponent<Joystick>();
		isZero = true;

	}

	public void SetDefaultWeapon()
	{
		primaryWeapon.StopShoot();
		primaryWeapon.Deactivate();
		defaultWeapon.Activate();
		defaultWeapon.StopShoot();
		primaryWeapon = defaultWeapon;
	}

	protected Weapon SetWeapon(GameObject weaponprefab)
	{
		if (primaryWeapon) primaryWeapon.Deactivate();
		
		string weaponID = weaponprefab.GetComponent<Weapon>().weaponID;
		// A weapon is instantiated only the first time its weaponID is seen. Later switches reuse
		// the cached object.
		if (!initedWeapons.ContainsKey(weaponID))
		{
			weapon = Instantiate(weaponprefab) as GameObject;
			initedWeapons.Add(weaponID, weapon);
			if (weapon != null)
			{
				
				weapon.transform.parent = weaponPoint.transform;
				weapon.transform.localPosition = Vector3.zero;
				weapon.transform.localRotation = Quaternion.Euler(new Vector3(0, 160, 98));
			}
		}
		else
			weapon = initedWeapons[weaponID];
		primaryWeapon = weapon.GetComponent<Weapon>();
		primaryWeapon.Activate();
		if (primaryWeapon.weaponID.Contains("Holy"))
		{
			isGreen = true;
			splashLight.renderer.material.color = new Color(0, 1, 0, 0.39f);
		}
		else
		{
			isGreen = false;
			splashLight.renderer.material.color = new Color(1, 1, 1, 0.39f);
		}
		WeaponController.EquipPrimary(primaryWeapon.weaponID);
		HUDController.instance.primaryWeaponIcon.texture = primaryWeapon.weaponIcon;
		// The fire point is moved under this controller's transform rather than staying under the
		// weapon object.
		primaryWeapon.firePoint.transform.parent = transform;

		if (primaryWeapon.splashPoint != null)
		{
			primaryWeapon.splashPoint.transform.parent = transform;
		
			if (!isGreen) halo.transform.position = primaryWeapon.splashPoint.transform.position;
			else
				haloGreen.transform.position = primaryWeapon.splashPoint.transform.position;
		}
		return primaryWeapon;
	}

	public void Freez(object isFreez)
	{
		enabled = !(bool)isFreez;
		if (primaryWeapon) primaryWeapon.StopShoot();
	}

	public void Update()
	{
		// No shooting happens while paused, mid-switch or after the level is done. changingWeapon,
		// set by NextWeapon, is cleared here, which skips one frame after a switch.
		if (Game.instance.pause || changingWeapon || Game.instance.levelIsDone)
		{
			changingWeapon = false;
			return;
		}
		if (needtochangeweapon) {
			NextWeaponWithAmmo ();
			needtochangeweapon = false;
			return;
		}
		if (rjoystick.isTouched)
		{
			primaryWeapon.Shoot();
		}
		else primaryWeapon.StopShoot();
	}

	public void NextWeapon()
	{
		// With one purchased weapon, nothing changes.
		if (WeaponController.purchasedPrimaryWeapons.Count == 1) return;
		string dequeue;
		// For example, with queue [A, B, C] and A current: A is dequeued and requeued, giving [B,
		// C, A], and the loop continues because A is current. B is then requeued, giving [C, A,
		// B], and B is equipped.
		do
		{
			changingWeapon = true;
			dequeue = WeaponController.purchasedPrimaryWeapons.Dequeue();
			WeaponController.purchasedPrimaryWeapons.Enqueue(dequeue);
		}
		while (WeaponController.purchasedPrimaryWeapons.Count > 1 && dequeue == primaryWeapon.weaponID);
		primaryWeapon.StopShoot();
		primaryWeapon.isShooting = false;
		SetWeapon(WeaponController.allPrefabs[dequeue]);
		HUDController.instance.SetAmmoAmount(primaryWeapon.ammoAmount);
	}

	/// <summary>
	/// Weapons whose ammo is 0 are passed over. With every weapon empty, it stops after one round
	/// of the ring.
	/// </summary>
	public void NextWeaponWithAmmo()
	{
		NextWeapon();
		int tries = WeaponController.purchasedPrimaryWeapons.Count;
		// The pre-decrement allows at most Count - 1 extra switches. With three weapons, that
		// means the first call plus up to two more.
		while (primaryWeapon.ammo == 0 && --tries > 0) {
			NextWeapon ();
		}
	}

	/// <summary>
	/// ShowSplash and HideSplash toggle the white or green effect set, chosen by the isGreen value
	/// that SetWeapon last set.
	/// </summary>
	public void ShowSplash() {
		if (!isGreen) {
			gunsplash.active = true;
			halo.active = true;
			splashLight.active = true;
		} else {
			haloGreen.active = true;
			gunsplashGreen.active = true;
			splashLight.active = true;		
		}

	}

	public void HideSplash() {
		if (!isGreen) {
			halo.active = false;
			gunsplash.active = false;
			splashLight.active = false;
		} else {
			haloGreen.active = false;
			gunsplashGreen.active = false;
			splashLight.active = false;
		}

	}

	private void OnDestroy()
	{
		EventManager.RemoveListener("AmmoEnded", new EventHandler(SetDefaultWeapon));
		EventManager.RemoveListener("FreezGame", new EventHandlerArg(Freez));
	}
}
