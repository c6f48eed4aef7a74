/*
 * Drives a started level through the simulated engine and checks movement, firing, ammo, bullets,
 * damage and kills. Level must run first: it saves the player level, the bought guns and the
 * equipped primary, starts level 1 in Robbery mode, runs the optional setup, counts every "Shoot"
 * event into shots, runs two frames and only then caches player and pwc, which Hold, Pos and Gun
 * rely on. Hold stands in for thumbs on the sticks, frame by frame. Target and Dummy record the
 * damage a hit delivers, and the assertions compare speeds, facings, shot counts, HUD text and
 * logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public abstract class PlayerLevelTest : TestBase
{
	/// <summary>
	/// Offsets from a stick's centre, 80 touch units long, straight up or straight right.
	/// </summary>
	protected static readonly Vector2 Up = new Vector2(0, 80), Right = new Vector2(80, 0);
	/// <summary>
	/// xUnit builds a new instance for each test, so the count starts at zero in every test.
	/// </summary>
	protected int shots;
	protected PlayerController player;
	protected PlayerWeaponController pwc;

	/// <summary>
	/// Keeps each damage value in the order it arrives, so tests can compare whole hit sequences
	/// with an array.
	/// </summary>
	public class Dummy : GetDamage
	{
		public List<int> hits = new List<int>();
		public override void Damage(BulletParams p) { hits.Add(p.damage); }
	}

	/// <summary>
	/// The primary gun is marked bought as well as saved as "Primary", so the gun equipped need not
	/// appear in bought.
	/// </summary>
	protected void Level(string primary = "Magnum", int playerLevel = 1, Action setup = null, params string[] bought)
	{
		EncryptedPlayerPrefs.SetInt("playerLevel", playerLevel);
		foreach (string id in bought)
			EncryptedPlayerPrefs.SetInt(id + "Bought", 1);
		EncryptedPlayerPrefs.SetInt(primary + "Bought", 1);
		EncryptedPlayerPrefs.SetString("Primary", primary);
		Scenes.StartLevel(1, GameMode.Robbery);
		// Setup runs after the level starts but before any frame is stepped, so the objects and
		// guns it changes are in place from the first frame.
		setup?.Invoke();
		EventManager.AddListener("Shoot", new EventHandler(() => shots++));
		Engine.Run(2f / 30);
		player = PlayerController.instance;
		pwc = PlayerWeaponController.instance;
	}

	protected static void Hold(float seconds, Vector2? left, Vector2? right, float dt = 1f / 30)
	{
		// The frame count is seconds/dt rounded: 0.5 s at dt 0.01 gives 50 steps, and 1 s at the
		// default 1/30 gives 30. A null stick gets no touch, so that stick counts as released for
		// the whole span.
		for (int n = (int)Math.Round(seconds / dt); n > 0; n--)
		{
			if (left != null) Engine.Touch(Scenes.leftStick + left.Value, TouchPhase.Stationary, 0);
			// The left stick uses finger id 0 and the right stick id 1, so both can be held
			// together.
			if (right != null) Engine.Touch(Scenes.rightStick + right.Value, TouchPhase.Stationary, 1);
			Engine.Step(dt);
		}
	}

	protected static Dummy Target(Vector3 at, float radius)
	{
		// Putting it on the enemy layer lets player bullets strike it.
		GameObject g = new GameObject("Dummy") { layer = Scenes.EnemyLayer };
		g.transform.position = at;
		SphereCollider c = g.AddComponent<SphereCollider>();
		c.radius = radius;
		// The sphere sits one unit above the given point.
		c.center = Vector3.up;
		return g.AddComponent<Dummy>();
	}

	// A "Holy" gun built as Scenes builds the others, bought and equipped.
	protected static void AddHolyGun()
	{
		// The bullet prefab moves at 30 and adds 50 of special damage that only zombies take, as
		// BulletTests shows.
		GameObject b = Engine.Prefab(new GameObject("HolyBullet"));
		HolyBullet hb = b.AddComponent<HolyBullet>();
		hb.moveSpeed = 30;
		hb.zombieSpecialDamage = 50;
		GameObject g = new GameObject("HolyGun");
		new GameObject("firePoint").transform.parent = g.transform;
		new GameObject("shells").transform.parent = g.transform;
		Engine.Prefab(g);
		TommyGun w = g.AddComponent<TommyGun>();
		w.weaponName = "HolyGun";
		// An ammo of -1 is unlimited: the HUD shows "∞" and firing never counts it down.
		w.ammo = -1;
		w.damage = 25;
		w.shootsPerSeconds = 3;
		w.bullet = b;
		// firePoint and shells are found by the child names created above, so those names must
		// match.
		w.firePoint = g.transform.Find("firePoint").gameObject;
		w.shells = g.transform.Find("shells").gameObject.AddComponent<ParticleEmitter>();
		w.activeParts = new GameObject[0];
		w.soundfx = new SoundFX { clip = new AudioClip { name = "HolyShot" } };
		WeaponController.allPrefabs["HolyGun"] = g;
		// Enqueuing puts the gun at the end of the purchased ring, so it comes just before the
		// ring wraps back to Magnum.
		WeaponController.purchasedPrimaryWeapons.Enqueue("HolyGun");
	}

	protected static void Pickup(BonusType type)
	{
		// The bonus appears right on the player, and the single step that follows lets it be
		// collected before the caller goes on.
		Object.Instantiate(Scenes.bonusPrefabs[type], PlayerController.instance.transform.position, Quaternion.identity);
		Engine.Step(1f / 30);
	}

	protected Vector3 Pos { get { return player.transform.position; } }
	protected Weapon Gun { get { return pwc.primaryWeapon; } }
	protected static string Ammo { get { return HUDController.instance.ammoText.text; } }
	/// <summary>
	/// The health bar's drawn width, not a health number: one hit of 30 leaves it at 140.
	/// </summary>
	protected static float HealthBar { get { return HUDController.instance.healthBar.pixelInset.width; } }
	/// <summary>
	/// Finds a scene zombie by the number in its name; with no such object the GetComponent call
	/// throws.
	/// </summary>
	protected static Zombie Zombie(int n) { return GameObject.Find("Zombie" + n).GetComponent<Zombie>(); }
}

public class PlayerMoveTests : PlayerLevelTest
{
	[Fact]
	public void LeftStickMovesAtTheSpeedThatAppliesPlusSpeedStat()
	{
		// At player level 3, one second of the left stick held right moves 4.8 units.
		Level("Magnum", 3);
		Hold(1, Right, null);
		// The player still faces +z after moving right for one second, so this first stretch of
		// movement does not turn the player.
		Assert.Equal(4.8f, Pos.x, 1);
		Assert.Equal(Vector3.forward, player.transform.forward);

		// Carrying the money bag slows the run to 3.4 units a second.
		GameObject.Find("MoneyBag1").transform.position = Pos;
		Hold(1, Right, null);
		Assert.Equal(4.8f + 3.4f, Pos.x, 1);

		Pickup(BonusType.speed);
		float x = Pos.x;
		Hold(1, Right, null);
		// After the speed bonus the same second covers 6.4 units, and the player now faces almost
		// straight along +x.
		Assert.Equal(x + 6.4f, Pos.x, 1);
		Assert.True(player.transform.forward.x > 0.9f);

		// Once the level is done, the stick no longer moves the player at all.
		Game.instance.levelIsDone = true;
		x = Pos.x;
		Hold(0.5f, Right, null);
		Assert.Equal(x, Pos.x);
	}

	[Fact]
	public void RightStickTurnsToItsDirectionOrToATargetAndHoldsFacingTwoSeconds()
	{
		Level();
		// The right stick alone turns the player to face along its own direction.
		Hold(0.1f, null, Right);
		Assert.Equal(1f, player.transform.forward.x, 3);
		// A stick pointed nearly straight up turns the player to +z.
		Hold(0.1f, null, new Vector2(10, 80));
		Assert.Equal(1f, player.transform.forward.z, 3);
		// 1.5 s of the left stick, 1.6 s after the last right-stick input, still leaves the +z
		// facing in place.
		Hold(1.5f, Right, null);
		Assert.Equal(1f, player.transform.forward.z, 3);
		// One more second goes past the two-second hold, so the movement direction takes over the
		// facing.
		Hold(1, Right, null);
		Assert.True(player.transform.forward.x > 0.9f);
	}
}

public class PrimaryWeaponTests : PlayerLevelTest
{
	[Fact]
	public void HeldRightStickFiresAtTheScaledRateAndCountsAmmoDownThenSwitches()
	{
		EncryptedPlayerPrefs.SetInt("TommyGunAmmo", 12);
		// Player level 15 scales the fire rate: 50 steps of 0.01 s give 7 shots, and 12 - 7 leaves
		// the 5 ammo checked next.
		Level("TommyGun", 15);
		Weapon tommy = Gun;
		Hold(0.5f, null, Up, 0.01f);
		Assert.Equal(7, shots);
		Assert.Equal(5, tommy.ammo);
		Assert.Equal("5", Ammo);
		Hold(0.5f, null, Up, 0.01f);
		// When the Tommy gun is empty the weapon switches to Magnum, whose unlimited ammo shows as
		// "∞".
		Assert.Equal(0, tommy.ammo);
		Assert.Equal("Magnum", Gun.weaponID);
		Assert.Equal("∞", Ammo);
	}

	[Fact]
	public async Task WithEveryGunEmptyTheSearchForAmmoStopsAfterOneRound()
	{
		EncryptedPlayerPrefs.SetInt("MagnumAmmo", 0);
		EncryptedPlayerPrefs.SetInt("ShotgunAmmo", 0);
		// With every bought gun empty, Level runs on another task; it must return within 10 s,
		// which shows the ammo search gives up after one round.
		var start = Task.Run(() => Level("Shotgun"));
		Assert.Same(start, await Task.WhenAny(start, Task.Delay(10000)));
		Hold(0.5f, null, Up);
		Assert.Equal(0, shots);
		Assert.Equal("Shotgun", Gun.weaponID);
	}

	[Fact]
	public void ShotgunFiresItsPelletsForOneAmmo()
	{
		Level("Shotgun");
		// A target 4 units ahead with radius 1.5 catches the whole spread.
		Dummy d = Target(new Vector3(0, 0, 4), 1.5f);
		Hold(0.1f, null, Up);
		Engine.Run(0.5f);
		// One shot spends one ammo yet delivers five hits of 20, and the 29 left implies a start
		// of 30.
		Assert.Equal(new[] { 20, 20, 20, 20, 20 }, d.hits);
		Assert.Equal(1, shots);
		Assert.Equal(29, Gun.ammo);
	}

	[Fact]
	public void FlamethrowerEmitsWhileHeldAndSpendsOneAmmoAnInterval()
	{
		Level("Flamethrower");
		Flamethrower f = (Flamethrower)Gun;
		// In the flame's reach of 3 units, and one beyond it on the same line.
		Zombie(1).transform.position = new Vector3(0, 0, 2.5f);
		Zombie(2).transform.position = new Vector3(0, 0, 5);
		// The same object as Zombie(2), kept so it can still be checked once Zombie1 has been
		// destroyed.
		Zombie far = Zombie(2);
		Hold(0.5f, null, Up);
		Assert.True(f.flame.emit);
		// After half a second of flame, 195 ammo are left in the tank.
		Assert.Equal(195, f.ammo);
		Hold(1.5f, null, Up);
		// The near zombie is gone after two seconds in the flame, while the one 5 units out stays
		// active and the enemy count drops to 2.
		Assert.True(GameObject.Find("Zombie1") == null);
		Assert.Equal(2, EnemiesManager.instance.enemyCount);
		Assert.True(far.gameObject.activeSelf);
		// Releasing the right stick stops the flame.
		Hold(0.1f, null, null);
		Assert.False(f.flame.emit);
	}

	[Fact]
	public void SwitchingGoesRoundThePurchasedRingAndHolyIsGreen()
	{
		EncryptedPlayerPrefs.SetInt("FlamethrowerAmmo", 0);
		// HolyGun is queued during setup, after Magnum, and Flamethrower starts with an empty
		// tank.
		Level("Magnum", 1, AddHolyGun, "TommyGun", "Shotgun", "Flamethrower");
		Renderer light = pwc.splashLight.renderer;
		string seen = "";
		for (int i = 0; i < 5; i++)
		{
			Engine.Touch(Scenes.primaryIcon);
			Engine.Step(1f / 30);
			// A "+" marks a weapon whose splash light material has no red, which the expected
			// string requires only of HolyGun.
			seen += Gun.weaponID + (light.material.color.r == 0 ? "+ " : " ");
			Flamethrower f = Gun as Flamethrower;
			if (f == null) continue;
			// An empty tank, held, neither flames nor spends.
			Hold(0.5f, null, Up);
			Assert.False(f.flame.emit);
			Assert.Equal(0, f.ammo);
			Assert.Equal("0", Ammo);
		}
		// Five taps on the icon go all the way round the ring, in purchase order, and end back at
		// Magnum.
		Assert.Equal("TommyGun Shotgun Flamethrower HolyGun+ Magnum ", seen);
	}
}

public class BulletTests : PlayerLevelTest
{
	[Fact]
	public void PlayerBulletsDealTheWeaponDamageAndHolyAddsItsBonusOnZombiesOnly()
	{
		// Zombie1's health is set to exactly one Magnum-level hit plus the Holy bonus, 26 + 50 =
		// 76.
		Level("Magnum", 2, () => { AddHolyGun(); Zombie(1).health = 26 + 50; });
		Dummy d = Target(new Vector3(9, 0, 0), 0.6f);
		Hold(0.1f, null, Right);
		Engine.Run(1);
		// A Magnum bullet at player level 2 deals 26.
		Assert.Equal(new[] { 26 }, d.hits);

		// This moves from Magnum to the queued HolyGun.
		pwc.NextWeapon();
		Zombie z = Zombie(1);
		Hold(0.1f, null, Right);
		Engine.Run(1);
		// The Holy bullet gives the non-zombie Dummy only the plain 26.
		Assert.Equal(new[] { 26, 26 }, d.hits);
		Hold(0.1f, null, Up);
		Engine.Run(1);
		// One Holy hit of 26 + 50 kills the 76-health zombie; a destroyed Unity object compares
		// equal to null.
		Assert.True(z == null);
	}

	[Fact]
	public void RocketExplodesAndDamagesEveryEnemyInItsRadius()
	{
		Level();
		// Moves Zombie2 near the rocket's path, so the blast covers it together with Zombie1.
		Zombie(2).transform.position = new Vector3(2, 0, 9);
		bool hit = false;
		EventManager.AddListener("BulletHit", new EventHandler(() => hit = true));
		GameObject prefab = WeaponController.allPrefabs["RocketLauncher"].GetComponent<Weapon>().bullet;
		// The rocket is built from the launcher's bullet prefab and given 100 damage, and Init
		// starts its flight.
		Rocket r = ((GameObject)Object.Instantiate(prefab, new Vector3(0, 0.8f, 1), Quaternion.identity)).GetComponent<Rocket>();
		r.damage = 100;
		r.Init();
		Engine.Run(1);
		Assert.True(hit);
		// Two of the three zombies die, Zombie3 survives, and the explosion is placed at height
		// 0.05.
		Assert.Equal(1, EnemiesManager.instance.enemyCount);
		Assert.NotNull(GameObject.Find("Zombie3"));
		Assert.Equal(0.05f, GameObject.Find("Explosion(Clone)").transform.position.y, 3);
	}

	[Fact]
	public void EnemyBulletCostsThePlayerHealth()
	{
		// The idle minigun's line waits for the hurt line.
		Level("TommyGun");
		GameObject prefab = Engine.Prefab(new GameObject("EnemyBullet"));
		prefab.AddComponent<EnemyBullet>().moveSpeed = 10;
		// The bullet starts 4 units ahead and flies back toward the player at 10 units a second.
		EnemyBullet b = ObjectPoolManager.CreatePooled(prefab, new Vector3(0, 0.5f, 4), Quaternion.LookRotation(Vector3.back)).GetComponent<EnemyBullet>();
		b.damage = 30;
		b.Init();
		Engine.Run(1);
		// A bullet doing 30 damage leaves the same health bar width, 140, as a direct Damage(30)
		// call.
		Assert.Equal(140, HealthBar, 1);
		Assert.True(Logged("play gotdamage"));
		// Nothing in the log after the hurt sound plays the minigun sound.
		Assert.DoesNotContain("play minigun", Engine.log.Skip(Engine.log.IndexOf("play gotdamage")));

		// Anything else on the bullet's layers that takes damage gets the bullet's params.
		Dummy d = Target(new Vector3(6, 0, 0), 0.6f);
		// On the obstacle layer the Dummy is still hit, at x = 6, by a second bullet launched on
		// its line.
		d.gameObject.layer = Scenes.ObstacleLayer;
		b = ObjectPoolManager.CreatePooled(prefab, new Vector3(6, 1, 4), Quaternion.LookRotation(Vector3.back)).GetComponent<EnemyBullet>();
		b.damage = 30;
		b.Init();
		Engine.Run(1);
		Assert.Equal(new[] { 30 }, d.hits);
	}
}

public class PlayerDamageTests : PlayerLevelTest
{
	[Fact]
	public void AHitCostsHealthAndDropsTheBagButNotWhileImmortal()
	{
		Level();
		int attacked = 0;
		EventManager.AddListener("PlayerAttacked", new EventHandlerArg(a => attacked += (int)a));
		MoneyBag bag = GameObject.Find("MoneyBag1").GetComponent<MoneyBag>();
		bag.transform.position = Pos;
		Engine.Step(1f / 30);
		// Stepping one frame with the bag at the player's position makes the player carry it,
		// which shows as the bag having a parent.
		Assert.NotNull(bag.bag.parent);
		player.Damage(30);
		Assert.Equal(140, HealthBar, 1);
		// The PlayerAttacked event carries the damage amount, and the hit drops the bag.
		Assert.Equal(30, attacked);
		Assert.Null(bag.bag.parent);

		// While invincible, a hit changes neither the health bar nor the attacked total.
		Pickup(BonusType.invicible);
		player.Damage(30);
		Assert.Equal(140, HealthBar, 1);
		Assert.Equal(30, attacked);
	}

	[Fact]
	public void AtZeroThePlayerDiesOnceAndStopsFiring()
	{
		Level();
		Transform shadow = player.shadow;
		Hold(0.5f, null, Up);
		// 100 damage kills the player. The next half second of holding fire settles the shot
		// count, and the extra second after that must add no shots.
		player.Damage(100);
		Hold(0.5f, null, Up);
		int fired = shots;
		Hold(1, null, Up);
		Assert.Equal(fired, shots);
		Assert.True(Game.instance.playerIsDead);
		Assert.True(player.animation.IsPlaying("Death"));
		// The shadow is detached and left away from the origin, the collider and rigidbody are
		// removed, and the death sound plays exactly once.
		Assert.Null(shadow.parent);
		Assert.NotEqual(Vector3.zero, shadow.position);
		Assert.True(player.collider == null && player.rigidbody == null);
		Assert.Single(Engine.log.FindAll(l => l.Contains("play playerDie")));
	}
}

public class ZombieKillTests : PlayerLevelTest
{
	[Fact]
	public void AZombieShotDownLeavesTheCountAndIsRewarded()
	{
		// Giving Zombie1 type 2 makes it the only enemy of that type, so its death shows in the
		// type count.
		Level("Magnum", 1, () => Zombie(1).type = 2);
		object killed = null;
		EventManager.AddListener("EnemyKilled", new EventHandlerArg(t => killed = t));
		Assert.Equal(1, EnemiesManager.instance.HowMuchOfType(2));
		Hold(2, null, Up);
		Engine.Run(1);
		// EnemyKilled passes the dead enemy's type, and the kill is also counted in
		// RewardsController.
		Assert.Equal(2, killed);
		Assert.Equal(0, EnemiesManager.instance.HowMuchOfType(2));
		Assert.Equal(2, EnemiesManager.instance.enemyCount);
		Assert.Equal(1, RewardsController.totalKilledEnemies);
	}
}

public class WeaponBranchTests : PlayerLevelTest
{
	[Fact]
	public void AShotIsRefusedJustAfterAPause()
	{
		Level();
		// Pausing and resuming right away makes the half-second hold that follows fire nothing.
		Engine.Pause(true);
		Engine.Pause(false);
		Hold(0.5f, null, Up);
		Assert.Equal(0, shots);
		// After one more plain frame, a short hold fires exactly once.
		Engine.Step(1f / 30);
		Hold(0.1f, null, Up);
		Assert.Equal(1, shots);
	}

	[Fact]
	public void AmmoPackIsClampedAtMaximumAmmo()
	{
		EncryptedPlayerPrefs.SetInt("TommyGunAmmo", 140);
		Level("TommyGun");
		Pickup(BonusType.ammo);
		// An ammo pack on 140 ammo stops at 150, not going higher.
		Assert.Equal(150, Gun.ammo);
		Assert.Equal("150", Ammo);
	}

	[Fact]
	public void UnlimitedAmmoNeverCountsDown()
	{
		Level();
		Hold(1, null, Up);
		// One second at Magnum's rate gives 3 shots, and the -1 ammo stays as it is.
		Assert.Equal(3, shots);
		Assert.Equal(-1, Gun.ammo);
		Assert.Equal("∞", Ammo);
	}
}
