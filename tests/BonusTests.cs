/*
 * Starts whole levels through Scenes.StartLevel, often after setting purchases and selections in
 * EncryptedPlayerPrefs. It then advances time at 1/30 s per frame with Engine.Step or Engine.Run
 * and checks bonus crates, pickups, secondary weapons and the objects kept per game mode. Results
 * are read from the scene: colliders found with Physics.OverlapSphere on a given layer, objects
 * found by name, HUD text, and lines in Engine.log. Several checks rely on ObjectPoolManager
 * handing back the same GameObject after it was retired, so identity is compared with Assert.Same
 * or by reference.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusCrateTests : TestBase
{
	// The crates BonusManager places in mode, with the time each appeared and the type it was given.
	static List<(float t, GameObject box, BonusType type)> Crates(GameMode mode, float seconds, GameObject[] bonuses = null)
	{
		// Engine and EventManager state is reset before every start, so one test can call Crates
		// several times in a row with different modes.
		Engine.Reset();
		EventManager.ClearManager();
		Scenes.Register();
		Scenes.StartLevel(1, mode);
		// The list is replaced before the first Engine.Step, so every crate sampled below is made
		// from the given prefabs.
		if (bonuses != null) BonusManager.instance.bonuses = bonuses;
		var crates = new List<(float, GameObject, BonusType)>();
		// Each frame adds 1/30 s until the given number of seconds has passed. For example, 20
		// seconds gives 600 frames.
		for (float t = 0; t < seconds; t += 1 / 30f)
		{
			Engine.Step(1 / 30f);
			// A crate is recorded only the first time its GameObject is seen within 20 units of
			// the base centre on CrateLayer, so a pooled crate that comes back is not counted
			// twice. The recorded time is Time.time at the first frame it was seen, and its type
			// is read from the Bonus component of its BonusBox.bonus prefab.
			foreach (Collider c in Physics.OverlapSphere(Base.instance.center, 20, 1 << Scenes.CrateLayer))
				if (!crates.Any(x => x.Item2 == c.gameObject))
					crates.Add((Time.time, c.gameObject, c.GetComponent<BonusBox>().bonus.GetComponent<Bonus>().bonusType));
		}
		return crates;
	}

	/// <summary>
	/// Distance in the x/z plane only, so height does not count. For example, (3, 0.5, 4) against
	/// the origin gives 5.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) { return new Vector2(a.x - b.x, a.z - b.z).magnitude; }

	[Fact]
	public void CratesComeAfterTheDelayInTheRingAroundTheBaseAndNotInDefend()
	{
		// Defend mode must produce no crate at all in 20 seconds.
		Assert.Empty(Crates(GameMode.Defend, 20));

		var crates = Crates(GameMode.Robbery, 60);
		Assert.True(crates.Count >= 4);
		// In Robbery, 60 seconds must yield at least four crates, the first no earlier than 9
		// seconds in.
		Assert.True(crates[0].t >= 9);
		foreach (var c in crates)
		{
			// Each crate must lie 6 to 9 units from the base centre horizontally, and every pair
			// must be more than 2.1 units apart.
			Assert.InRange(Flat(c.box.transform.position, Base.instance.center), 6f, 9f);
			Assert.All(crates.Where(o => o.box != c.box), o => Assert.True(Flat(o.box.transform.position, c.box.transform.position) > 2.1f));
		}

		Assert.Contains(Crates(GameMode.Attack, 40), c => c.type == BonusType.c4);

		GameObject money = Scenes.bonusPrefabs[BonusType.money];
		// With only the money prefab supplied, every crate must be money. Afterwards the one-item
		// array is expected to have become a two-item array holding money twice.
		Assert.All(Crates(GameMode.Endless, 30, new[] { money }), c => Assert.Equal(BonusType.money, c.type));
		Assert.Equal(new[] { money, money }, BonusManager.instance.bonuses);
	}

	[Fact]
	public void TheSameTypeIsRetriedUntilTheFirstIsTaken()
	{
		// Only money is allowed, so after 30 seconds exactly one crate must exist.
		Scenes.StartLevel(1, GameMode.Robbery);
		BonusManager.instance.bonuses = new[] { Scenes.bonusPrefabs[BonusType.money] };
		Engine.Run(30);
		Assert.Single(Physics.OverlapSphere(Base.instance.center, 20, 1 << Scenes.CrateLayer));

		// A money pickup made at the player's position is used here as the first bonus being
		// taken. Within the next 15 seconds a second crate must appear.
		ObjectPoolManager.CreatePooled(Scenes.bonusPrefabs[BonusType.money], PlayerController.instance.transform.position, Quaternion.identity);
		Engine.Run(15);
		Assert.Equal(2, Physics.OverlapSphere(Base.instance.center, 20, 1 << Scenes.CrateLayer).Length);
	}

	/// <summary>
	/// Each frame feeds a Moved touch at stick plus offset, then steps. The until check runs before
	/// each frame, so if it is already true, no input is sent.
	/// </summary>
	static void Hold(Vector2 stick, Vector2 offset, float seconds, System.Func<bool> until)
	{
		for (float t = 0; t < seconds && !until(); t += 1 / 30f)
		{
			Engine.Touch(stick + offset, TouchPhase.Moved);
			Engine.Step(1 / 30f);
		}
	}

	[Fact]
	public void AShotCrateBreaksIntoItsBonusThenFadesBackToThePool()
	{
		// Burnt by the flamethrower's particles (30 each), two to a 50-health crate.
		EncryptedPlayerPrefs.SetInt("FlamethrowerBought", 1);
		EncryptedPlayerPrefs.SetString("Primary", "Flamethrower");
		Scenes.StartLevel(1, GameMode.Robbery);
		Engine.Run(0.5f);
		// The crate is placed at (0, 0.5, 3), and one frame lets it settle before firing.
		GameObject crate = ObjectPoolManager.CreatePooled(Scenes.cratePrefab, new Vector3(0, 0.5f, 3), Quaternion.identity);
		Engine.Step(1 / 30f);

		// Firing stops as soon as the crate's collider is disabled, so particles arriving after
		// the break add no boxHit. That keeps the count at exactly two.
		Hold(Scenes.rightStick, new Vector2(0, 60), 2, () => !crate.collider.enabled);

		Assert.Equal(2, Engine.log.Count(l => l == "play boxHit"));
		Assert.True(Logged("play boxCrash"));
		Assert.NotNull(GameObject.Find("BrokenBox(Clone)"));
		// Single requires exactly one pickup collider within 0.1 of (0, 0.3, 3), the spot under
		// the broken crate.
		Collider bonus = Physics.OverlapSphere(new Vector3(0, 0.3f, 3), 0.1f, 1 << (int)Layer.pickup).Single();
		// After "(Clone)" is removed, the dropped bonus's name must match one of the prefabs
		// listed in the crate's BonusBox.bonuses.
		Assert.Contains(bonus.name.Replace("(Clone)", ""), crate.GetComponent<BonusBox>().bonuses.Select(b => b.name));
		// Three seconds later the crate must be inactive. The next CreatePooled call must return
		// that very object, with its renderer's alpha back at 1.
		Engine.Run(3);
		Assert.False(crate.activeSelf);
		Assert.Same(crate, ObjectPoolManager.CreatePooled(Scenes.cratePrefab, Vector3.zero, Quaternion.identity));
		Assert.Equal(1, crate.GetComponent<BonusBox>().render.material.color.a);
	}

	[Fact]
	public void ADestroyedCrateIgnoresFurtherDamage()
	{
		Scenes.StartLevel(1, GameMode.Robbery);
		Engine.Run(0.5f);
		BonusBox box = ObjectPoolManager.CreatePooled(Scenes.cratePrefab, new Vector3(3, 0.5f, 3), Quaternion.identity).GetComponent<BonusBox>();
		box.bonus = Scenes.bonusPrefabs[BonusType.money];
		Engine.Step(1 / 30f);

		// Both 50-damage hits land in the same frame. The first breaks the 50-health crate, so the
		// second must play no boxHit and drop no second money pickup.
		box.Damage(new BulletParams { damage = 50 });
		box.Damage(new BulletParams { damage = 50 });
		Engine.Step(1 / 30f);

		Assert.Equal(1, Engine.log.Count(l => l == "play boxHit"));
		Assert.Single(Physics.OverlapSphere(new Vector3(3, 0.3f, 3), 0.1f, 1 << (int)Layer.pickup));
	}
}

public class PickupTests : TestBase
{
	/// <summary>
	/// One frame before creating the pickup and one after give it a frame at the player's position.
	/// The pickup is returned so callers can read activeSelf: inactive means it was taken, and
	/// still active means it was refused.
	/// </summary>
	static GameObject Drop(BonusType type)
	{
		Engine.Step(1 / 30f);
		GameObject p = ObjectPoolManager.CreatePooled(Scenes.bonusPrefabs[type], PlayerController.instance.transform.position, Quaternion.identity);
		Engine.Step(1 / 30f);
		return p;
	}

	[Fact]
	public void EachPickupDoesWhatItsTypeSays()
	{
		EncryptedPlayerPrefs.SetInt("TommyGunBought", 1);
		EncryptedPlayerPrefs.SetString("Primary", "TommyGun");
		EncryptedPlayerPrefs.SetInt("TommyGunAmmo", 100);
		Scenes.StartLevel(1, GameMode.Attack);
		var taken = new List<object>();
		EventManager.AddListener("BonusTaken", new EventHandlerArg(taken.Add));
		Engine.Run(0.5f);
		HUDController hud = HUDController.instance;
		Mine mine = WeaponController.allPrefabs["Mines"].GetComponent<Mine>();
		// Mines are set to one of a maximum of one, so a second mine pickup finds the slot full.
		mine.amount = mine.maximumAmmo = 1;
		int loots = RewardsController.collectedLoots;

		// At full health a health pickup stays. After 30 damage the next one is taken, and the
		// health bar is expected to be 190 pixels wide.
		Assert.True(Drop(BonusType.health).activeSelf);
		PlayerController.instance.Damage(30);
		Assert.False(Drop(BonusType.health).activeSelf);
		Assert.Equal(190, hud.healthBar.pixelInset.width);

		// Invincibility and speed are picked up at about 0.07 s and again at about 6.1 s. Both
		// must still hold at about 12.2 s and be gone by about 16.7 s.
		Drop(BonusType.invicible);
		Drop(BonusType.speed);
		Engine.Run(6);
		Drop(BonusType.invicible);
		Drop(BonusType.speed);
		Engine.Run(6);
		Assert.True(PlayerController.isImmortal && PlayerController.isSpeedBoost);
		Engine.Run(4.5f);
		Assert.False(PlayerController.isImmortal || PlayerController.isSpeedBoost);

		Drop(BonusType.ammo);
		// Primary ammo was stored as 100, and an ammo pickup must raise it to 125.
		Assert.Equal(125, PlayerWeaponController.instance.primaryWeapon.ammo);
		Drop(BonusType.money);
		Assert.Equal(loots + 1, RewardsController.collectedLoots);
		// The first C4 is taken and shows the C4 model on the player. A second one is refused
		// while C4 is held.
		Assert.False(Drop(BonusType.c4).activeSelf);
		Assert.True(PlayerBonusController.hasC4 && PlayerController.instance.c4model.gameObject.activeSelf);
		Assert.True(Drop(BonusType.c4).activeSelf);

		Drop(BonusType.grenade);
		// Grenades go to "4/99". The mine pickup fills the one-slot mines to "1/1", and a further
		// mine pickup is refused.
		Assert.Equal("4/99", hud.extraAmmo.text);
		Assert.False(Drop(BonusType.mine).activeSelf);
		Assert.Equal("1/1", hud.extraAmmo.text);
		Assert.True(Drop(BonusType.mine).activeSelf);
		Drop(BonusType.dynamite);
		Drop(BonusType.senturygun);
		Assert.Equal(new[] { "Dynamite", "Grenades", "Mines", "Sentrygun" }, WeaponController.purchasedSecondaryWeapons.OrderBy(w => w));

		// BonusTaken payloads in order. The list has health and mine twice but c4 once, though
		// each of these three had one drop left active.
		Assert.Equal(new object[] { BonusType.health, BonusType.health, BonusType.invicible, BonusType.speed, BonusType.invicible, BonusType.speed, BonusType.ammo, BonusType.money, BonusType.c4, BonusType.grenade, BonusType.mine, BonusType.mine, BonusType.dynamite, BonusType.senturygun }, taken);
	}
}

public class SecondaryWeaponTests : TestBase
{
	static HUDController Hud { get { return HUDController.instance; } }

	[Fact]
	public void TheQueueRingsRoundAndShootingPlacesAPooledCopy()
	{
		Scenes.StartLevel(1, GameMode.Robbery);
		Engine.Step(1 / 30f);
		ExtraWeaponsController x = ExtraWeaponsController.instance;
		// Grenades start as the shown secondary weapon with 3 of 99.
		Assert.True(Hud.extraWeapon.enabled && Hud.secondWeaponIcon.enabled);
		Assert.Equal("3/99", Hud.extraAmmo.text);

		GameObject mines = WeaponController.allPrefabs["Mines"];
		// Adding mines switches the HUD to mines ("2/99"). Each touch on the second icon then
		// moves to the next weapon in the ring: grenades ("3/99"), then mines again.
		x.AddWeapon(mines);
		Assert.Equal("2/99", Hud.extraAmmo.text);
		Engine.Touch(Scenes.secondIcon);
		Engine.Step(1 / 30f);
		Assert.Equal("3/99", Hud.extraAmmo.text);
		Engine.Touch(Scenes.secondIcon);
		Engine.Step(1 / 30f);
		Assert.Equal(mines.GetComponent<Mine>().weaponIcon, Hud.secondWeaponIcon.texture);

		// Shooting places a mines clone at (0, 0.3, 0) and drops the count to 1. Shooting the last
		// mine moves back to grenades at 3. Adding a grenades pickup raises that to 4.
		x.Shoot();
		Assert.Equal("1/99", Hud.extraAmmo.text);
		GameObject placed = GameObject.Find("Mines(Clone)");
		Assert.Equal(new Vector3(0, 0.3f, 0), placed.transform.position);
		x.Shoot();
		Assert.Equal("3/99", Hud.extraAmmo.text);
		x.AddWeapon(WeaponController.allPrefabs["Grenades"]);
		Assert.Equal("4/99", Hud.extraAmmo.text);
	}

	[Fact]
	public void TheFirstItemWithAmmoStaysAtStartAndAnItemCanBePickedByItsID()
	{
		EncryptedPlayerPrefs.SetInt("MinesBought", 1);
		Scenes.StartLevel(1, GameMode.Robbery);
		Engine.Step(1 / 30f);
		// With mines bought, grenades are still shown first at start. SetWeaponByID then selects
		// mines directly, shown as "2/99".
		Assert.Equal("3/99", Hud.extraAmmo.text);

		ExtraWeaponsController.instance.SetWeaponByID("Mines");
		Assert.Equal("2/99", Hud.extraAmmo.text);
	}

	static GameObject Use(string id)
	{
		// Moves to the next weapon up to four times until the HUD icon matches the wanted weapon's
		// icon. It then touches the extra button and returns the clone found by name.
		for (int i = 0; i < 4 && Hud.secondWeaponIcon.texture != WeaponController.allPrefabs[id].GetComponent<ExtraWeapon>().weaponIcon; i++)
			ExtraWeaponsController.instance.NextWeapon();
		Engine.Touch(Scenes.extraButton);
		Engine.Step(1 / 30f);
		return GameObject.Find(id + "(Clone)");
	}

	static GameObject Zombie(float x, float z)
	{
		// Each extra zombie is a copy of the scene's Zombie2 placed at (x, 0, z).
		return (GameObject)Object.Instantiate(GameObject.Find("Zombie2"), new Vector3(x, 0, z), Quaternion.identity);
	}

	[Fact]
	public void GrenadeMineDynamiteAndSentryGunDamageWhatComesNear()
	{
		foreach (string id in new[] { "Mines", "Dynamite", "Sentrygun" })
		{
			EncryptedPlayerPrefs.SetInt(id + "Bought", 1);
			EncryptedPlayerPrefs.SetInt(id + "Ammo", 1);
		}
		Scenes.StartLevel(1, GameMode.Robbery);
		Senturygun sentry = WeaponController.allPrefabs["Sentrygun"].GetComponent<Senturygun>();
		// The prefab is changed before use, so the placed copy has four bullets. The test expects
		// four soundfx plays at the end.
		sentry.totalBullets = 4;
		int killed = 0;
		EventManager.AddListener("EnemyKilled", new EventHandler(() => killed++));
		Engine.Step(1 / 30f);

		GameObject grenade = Use("Grenades");
		Engine.Run(0.3f);
		// The grenade is expected about 3 units along z after 0.3 s. It must be gone, with one
		// kill counted, by 1 s.
		Assert.InRange(grenade.transform.position.z, 2.9f, 3.1f);
		Engine.Run(0.7f);
		Assert.False(grenade.activeSelf);
		Assert.Equal(1, killed);

		GameObject mine = Use("Mines");
		GameObject light = mine.GetComponent<Mine>().redlight;
		var seen = new HashSet<bool>();
		// The red light is sampled every 0.25 s for 2 s. Seeing both on and off shows that it
		// blinks.
		for (int i = 0; i < 8; i++) { Engine.Run(0.25f); seen.Add(light.activeSelf); }
		Assert.Equal(2, seen.Count);
		Assert.True(mine.activeSelf);
		// Two zombies are placed at (0, 1) and (4.2, 0). Within 0.5 s the mine must be gone, and
		// the kill count must rise by exactly one.
		Zombie(0, 1);
		Zombie(4.2f, 0);
		Engine.Run(0.5f);
		Assert.False(mine.activeSelf);
		Assert.Equal(2, killed);

		GameObject dynamite = Use("Dynamite");
		Zombie(-5.5f, 0);
		// The dynamite's text must read "1" at 4.9 s. It must be gone, with a third kill, by 5.1
		// s.
		Engine.Run(4.9f);
		Assert.Equal("1", dynamite.GetComponent<Dynamite>().time.text);
		Engine.Run(0.2f);
		Assert.False(dynamite.activeSelf);
		Assert.Equal(3, killed);

		GameObject gun = Use("Sentrygun");
		Senturygun s = gun.GetComponent<Senturygun>();
		Engine.Run(2);
		// A forward x below -0.95 means the sentry head points within about 18 degrees of -x.
		// After 2 s its bar must be partly used; after 4 s it is empty and the gun is retired.
		Assert.True(s.head.forward.x < -0.95f);
		Assert.InRange(s.statusBar.bar.localScale.x, 0.01f, 0.99f);
		Engine.Run(2);
		Assert.Equal(0, s.statusBar.bar.localScale.x);
		Assert.False(gun.activeSelf);
		Assert.Equal(4, Engine.log.Count(l => l == "play soundfx"));
	}

	[Fact]
	public void WithNoAmmoLeftTheSlotHidesAndBoughtAmmoIsStoredAtGameOver()
	{
		EncryptedPlayerPrefs.SetInt("MinesBought", 1);
		EncryptedPlayerPrefs.SetInt("MinesAmmo", 1);
		// With no grenades stored, mines with one charge are the only slot shown.
		EncryptedPlayerPrefs.SetInt("GrenadesAmmo", 0);
		Scenes.StartLevel(1, GameMode.Robbery);
		Engine.Step(1 / 30f);
		Assert.Equal("1/99", Hud.extraAmmo.text);

		// The second Shoot call has no ammo left. Only one "play mine" must be logged, and the
		// whole HUD slot must be hidden.
		ExtraWeaponsController.instance.Shoot();
		ExtraWeaponsController.instance.Shoot();
		Assert.False(Hud.extraWeapon.enabled || Hud.secondWeaponIcon.enabled || Hud.extraAmmo.enabled);
		Engine.Step(1 / 30f);
		Assert.Equal(1, Engine.log.Count(l => l == "play mine"));

		// The player's death ends the game. Within 0.2 s the spent mine count, 0, must be saved to
		// MinesAmmo.
		PlayerController.instance.Damage(1000);
		Engine.Run(0.2f);
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("MinesAmmo"));
	}
}

public class AutoModeDestroyerTests : TestBase
{
	[Fact]
	public void ObjectsPlacedForAnotherModeAreRemoved()
	{
		Scenes.StartLevel(1, GameMode.Attack);
		Engine.Step(1 / 30f);
		// Attack keeps the money truck and C4 point and has no bags. Robbery has three bags on
		// BagLayer within 20 units of the base, and neither the truck nor the C4 point.
		Assert.Empty(Physics.OverlapSphere(Base.instance.center, 20, 1 << Scenes.BagLayer));
		Assert.NotNull(GameObject.Find("MoneyTruck"));
		Assert.NotNull(GameObject.Find("C4Point"));

		Scenes.StartLevel(1, GameMode.Robbery);
		Engine.Step(1 / 30f);
		Assert.Equal(3, Physics.OverlapSphere(Base.instance.center, 20, 1 << Scenes.BagLayer).Length);
		Assert.Null(GameObject.Find("MoneyTruck"));
		Assert.Null(GameObject.Find("C4Point"));
	}
}
