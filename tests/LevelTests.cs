/*
 * Drives full levels frame by frame to check bags, the guide arrow, C4, the timer, enemy waves,
 * achievements, pausing and the end of a level. LevelTestBase supplies the shared steps. Load
 * starts level 1 in a mode and steps once. Run advances whole frames, feeding input before each
 * one. Walk steers the player with the left stick. Count attaches counters to named events, and
 * Fire, Kill and Pickup cause game events directly. Results are read from static instances, HUD
 * fields, EncryptedPlayerPrefs and Engine.log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public abstract class LevelTestBase : TestBase
{
	protected const float F = 1f / 30f;
	/// <summary>
	/// Filled by Count, with one counter per event name, reset to zero when Count is called.
	/// </summary>
	protected readonly Dictionary<string, int> fired = new Dictionary<string, int>();

	protected static Transform Player { get { return PlayerController.instance.transform; } }
	protected static HUDController Hud { get { return HUDController.instance; } }

	protected static void Load(GameMode mode)
	{
		Scenes.StartLevel(1, mode);
		Engine.Step(F);
	}

	protected void Count(params string[] names)
	{
		foreach (string n in names)
		{
			fired[n] = 0;
			// A C# foreach gives each iteration its own n, so every listener increments its own
			// entry.
			EventManager.AddListener(n, new EventHandler(() => fired[n]++));
		}
	}

	protected static void Run(float seconds, Func<bool> until = null, Action input = null)
	{
		// The 1e-4 margin absorbs float drift in t. For example, thirty additions of 1/30 can sum
		// just below 1, and without the margin Run(1) would take a 31st frame. The until check
		// runs before each frame, and input runs just before each step.
		for (float t = 0; t < seconds - 1e-4f && (until == null || !until()); t += F)
		{
			input?.Invoke();
			Engine.Step(F);
		}
	}

	protected static void Walk(Func<Vector3> to, Func<bool> done, float seconds = 15)
	{
		Run(seconds, done, () =>
		{
			Vector3 d = to() - Player.position;
			// The direction to the target on the x/z plane is pushed 80 pixels from the left
			// stick's centre each frame, so the player keeps steering as the target moves.
			Engine.Touch(Scenes.leftStick + new Vector2(d.x, d.z).normalized * 80, TouchPhase.Moved);
		});
	}

	protected static void Fire(string name, int times, object arg = null)
	{
		for (int i = 0; i < times; i++)
			EventManager.Invoke(name, arg);
	}

	protected static int LogCount(string part)
	{
		return Engine.log.Count(l => l.Contains(part));
	}

	protected static void Kill(params string[] zombies)
	{
		// Each named zombie takes 100 damage through its Zombie component.
		foreach (string z in zombies)
			GameObject.Find(z).GetComponent<Zombie>().Damage(new BulletParams { damage = 100 });
	}

	protected static void Pickup(BonusType type)
	{
		ObjectPoolManager.CreatePooled(Scenes.bonusPrefabs[type], Player.position, Quaternion.identity);
		Engine.Step(F);
	}
}

public class MoneyBagTests : LevelTestBase
{
	static MoneyBag Bag(int i) { return GameObject.Find("MoneyBag" + i).GetComponent<MoneyBag>(); }

	[Fact]
	public void BagsCarriedToBaseEndTheRobbery()
	{
		Load(GameMode.Robbery);
		Count("BagStolen", "BagReturned");
		// Runs once for each bag in the first Robbery entry of GameCalculator.levels_params. For
		// bag i, the steal counter, the return counter and Game.moneyCollected must all reach i,
		// and the level ends only after the last bag.
		for (int i = 1; i <= GameCalculator.levels_params[GameMode.Robbery][0].bags; i++)
		{
			MoneyBag bag = Bag(i);
			// A live parent converts to true, so the walk ends as soon as the bag is attached.
			Walk(() => bag.bag.position, () => bag.bag.parent);
			Assert.Same(PlayerController.instance.hand, bag.bag.parent);
			Assert.Equal(i, fired["BagStolen"]);
			Assert.False(Game.instance.levelIsDone);
			Walk(() => Base.instance.center, () => bag.isInBase);
			Assert.Equal(i, Game.moneyCollected);
			Assert.Equal(i, fired["BagReturned"]);
		}
		Assert.True(Game.instance.levelIsDone);
	}

	[Fact]
	public void ABagInBaseOrJustDroppedIsRefused()
	{
		Load(GameMode.Robbery);
		Count("BagStolen");
		MoneyBag bag = Bag(1);
		Walk(() => bag.bag.position, () => bag.bag.parent);
		// Ten damage makes the player drop the bag. Half a second later it must lie more than 2
		// units behind the player's facing.
		PlayerController.instance.Damage(10);
		Run(0.5f);
		Assert.Null(bag.bag.parent);
		Assert.True(Vector3.Dot(bag.bag.position - Player.position, Player.forward) < -2);
		// Coming back at once, the player reaches within 0.5 of the bag but must not pick it up.
		// After a wait and a walk away, it is taken again without a second BagStolen.
		Walk(() => bag.bag.position, () => bag.bag.parent, 0.8f);
		Assert.True((bag.bag.position - Player.position).magnitude < 0.5f);
		Assert.Null(bag.bag.parent);
		Run(1);
		Walk(() => Vector3.zero, () => false, 0.5f);
		Walk(() => bag.bag.position, () => bag.bag.parent);
		Assert.NotNull(bag.bag.parent);
		Assert.Equal(1, fired["BagStolen"]);
		Walk(() => Base.instance.center, () => bag.isInBase);
		// Once the bag is in the base, returning to it for 3 s must not pick it up.
		Walk(() => Vector3.zero, () => false, 1);
		Walk(() => bag.bag.position, () => bag.bag.parent, 3);
		Assert.True((bag.bag.position - Player.position).magnitude < 0.5f);
		Assert.Null(bag.bag.parent);
	}
}

public class ArrowCursorTests : LevelTestBase
{
	static void AssertAims(string target)
	{
		Engine.Step(F);
		Transform a = ArrowCursor.instance.transform;
		Vector3 d = GameObject.Find(target).transform.position - a.position;
		d.y = 0;
		// A dot product above 0.99 means the arrow points within about 8 degrees of the target,
		// measured flat.
		Assert.True(Vector3.Dot(a.forward, d.normalized) > 0.99f, target);
	}

	static float Alpha { get { return ArrowCursor.instance.arrowMat.material.color.a; } }

	[Fact]
	public void TheArrowLeadsFromTargetToTargetAndGoes()
	{
		Load(GameMode.Robbery);
		Transform body = ArrowCursor.instance.arrowBody;
		float scale = body.localScale.x;
		AssertAims("MoneyBag1");
		Assert.True(Alpha < 1);
		Assert.NotEqual(scale, body.localScale.x);
		// The arrow body's scale must differ from its start, and its z scale must be twice its x
		// scale, to three decimals.
		Assert.Equal(2 * body.localScale.x, body.localScale.z, 3);
		EventManager.Invoke("BagStolen");
		AssertAims("Base");
		EventManager.Invoke("BagReturned");
		AssertAims("MoneyBag2");
		Assert.Equal(1, Alpha);
		EventManager.Invoke("Pause", true);
		Assert.False(ArrowCursor.instance.gameObject.activeSelf);
		EventManager.Invoke("Pause", false);
		// With MoneyBag3 gone, two ChangeArrow events must lead the arrow to the base.
		UnityEngine.Object.Destroy(GameObject.Find("MoneyBag3"));
		Engine.Step(F);
		Fire("ChangeArrow", 2);
		AssertAims("Base");
		EventManager.Invoke("BagStolen");
		Engine.Step(F);
		// The overloaded == is used because a destroyed Object equals null while its reference is
		// still set. Assert.Null would fail here.
		Assert.True(ArrowCursor.instance == null);
		Assert.True(Tutorial3.stopdoimpulse);
	}

	[Fact]
	public void AModeWithoutTargetsHasNoArrow()
	{
		Load(GameMode.Endless);
		Assert.Null(GameObject.Find("ArrowCursor"));
	}
}

public class C4Tests : LevelTestBase
{
	static void Plant()
	{
		Pickup(BonusType.c4);
		Walk(() => C4.instance.c4point.transform.position, () => Game.c4planted);
		Assert.True(Game.c4planted);
	}

	[Fact]
	public void PlantedC4GoesOffAndTwoWreckTheTruck()
	{
		Load(GameMode.Attack);
		Count("ChangeArrow");
		// At 50 damage, one blast takes the truck from 100 to 50, so only the second blast can
		// destroy it.
		C4.instance.damage = 50;
		Plant();
		Assert.Equal(1, fired["ChangeArrow"]);
		Assert.Equal("5", C4.instance.timerText.text);
		// The countdown starts at "5". The truck must be untouched at 5.9 s and hit by 6.1 s.
		Run(5.9f);
		Assert.Equal(100, MoneyTruck.instance.health);
		Run(0.2f);
		Assert.Equal(50, MoneyTruck.instance.health);
		// After the first blast the HUD health bar must read 100 pixels wide, to one decimal.
		Assert.Equal(100, Hud.healthBar.pixelInset.width, 1);
		Assert.False(C4.instance.gameObject.activeSelf || Game.c4planted);
		Walk(() => Vector3.zero, () => false, 2);
		Plant();
		Walk(() => Vector3.zero, () => false, 2);
		Run(5);
		Assert.True(MoneyTruck.instance.destroyed && RewardsController.isTruckDestroyed);
		Assert.True(Game.instance.levelIsDone);
	}

	[Fact]
	public void AReplantedC4KeepsOneCountdown()
	{
		Load(GameMode.Attack);
		Plant();
		Run(3);
		// Calling StartIt again 3 s after planting must not restart the countdown. The blast still
		// comes between 5.9 s and 6.1 s after the first plant.
		C4.instance.StartIt();
		Run(5.9f);
		Assert.Equal(100, MoneyTruck.instance.health);
		Run(0.2f);
		Assert.True(MoneyTruck.instance.destroyed);
	}
}

public class TimerTests : LevelTestBase
{
	static void RunTo(string time)
	{
		// Runs up to 200 seconds until the timer shows the wanted text, then asserts it, so a text
		// that never appears fails here.
		Run(200, () => Hud.timerText.text == time);
		Assert.Equal(time, Hud.timerText.text);
	}

	[Fact]
	public void TheCountdownWarnsAndEndsTheLevel()
	{
		Load(GameMode.Attack);
		Assert.Equal("2:30", Hud.timerText.text);
		RunTo("2:28");
		// A resume notice with no pause before it, as Unity sends one as scripts start.
		Engine.Pause(false);
		Run(2);
		Assert.Equal("2:26", Hud.timerText.text);
		// While frozen, 3 seconds pass with "2:26" unchanged. One second after the freeze ends it
		// reads "2:25".
		EventManager.Invoke("FreezGame", true);
		Run(3);
		Assert.Equal("2:26", Hud.timerText.text);
		EventManager.Invoke("FreezGame", false);
		Run(1);
		Assert.Equal("2:25", Hud.timerText.text);
		RunTo("0:30");
		// At 0:30 the clock turns yellow, and 0.4 s later its alpha must be below 0.8. At 0:15 the
		// timer text is red, ignoring alpha. At 0:05 the clock's alpha must drop below 0.5 within
		// 0.2 s.
		Assert.Equal(Color.yellow, Hud.clock.color);
		Run(0.4f);
		Assert.True(Hud.clock.color.a < 0.8f);
		RunTo("0:15");
		Color c = Hud.timerText.material.color;
		Assert.Equal(Color.red, new Color(c.r, c.g, c.b));
		RunTo("0:05");
		Run(0.2f);
		Assert.True(Hud.clock.color.a < 0.5f);
		Assert.False(Game.instance.levelIsDone);
		RunTo("0:00");
		// Reaching 0:00 finishes the time, destroys the truck and ends the level.
		Assert.True(Timer.isTimeFinished && MoneyTruck.instance.destroyed);
		Assert.True(Game.instance.levelIsDone);
	}

	[Fact]
	public void EndlessCountsUpAndSurvivalHasNoTimer()
	{
		Load(GameMode.Survival);
		string shown = Hud.timerText.text;
		Run(2);
		// Survival hides the timer and leaves its text as loaded. Endless starts at "0:00" and
		// reads "0:01" a second later.
		Assert.False(Hud.timerText.enabled);
		Assert.Equal(shown, Hud.timerText.text);
		Load(GameMode.Endless);
		Assert.Equal("0:00", Hud.timerText.text);
		Run(1);
		Assert.Equal("0:01", Hud.timerText.text);
	}
}

public class EnemiesManagerTests : LevelTestBase
{
	[Fact]
	public void SurvivalEndsWhenTheLastEnemyOfTheLastWaveDies()
	{
		Load(GameMode.Survival);
		// Setting the current and total waves to 1 makes this the last wave, so killing its three
		// zombies must end the level.
		EnemyEmmiter.curentWave = EnemyEmmiter.totalwaves = 1;
		EnemiesManager m = EnemiesManager.instance;
		Assert.Equal(3, m.enemyCount);
		Kill("Zombie1", "Zombie2");
		Assert.Equal(1, m.enemyCount);
		Assert.Equal(1, m.HowMuchOfType(1));
		Assert.False(Game.instance.levelIsDone);
		Kill("Zombie3");
		Assert.True(Game.instance.levelIsDone);
	}
}

public class AchievementsTests : LevelTestBase
{
	[Fact]
	public void EachThresholdUnlocksItsAchievementOnce()
	{
		Load(GameMode.Robbery);
		EventManager.Invoke("ScoreUpdate", 2999);
		// A score of 2999 unlocks KillingMachine but not Godfather.
		Assert.True(Logged("KillingMachine") && !Logged("Godfather"));
		Fire("ScoreUpdate", 2, 3000);
		EventManager.Invoke("EarnedScore", 200);
		// The damage falls between EarnedScore events. 200 before it and 200 after it do not
		// unlock Skillful; a further 200 does.
		PlayerController.instance.Damage(1);
		Fire("EarnedScore", 2, 100);
		Assert.False(Logged("Skillful"));
		Fire("EarnedScore", 2, 100);
		Fire("Shoot", 10);
		Fire("BulletHit", 10);
		Fire("Shoot", 1000);
		Fire("BulletHit", 650);
		// After 1010 shots and 660 hits, Sniper is still locked. A further 1000 hits unlock it.
		Assert.False(Logged("Sniper"));
		Fire("BulletHit", 1000);
		Fire("EnemyKilled", 19, 2);
		Fire("EnemyKilled", 9, 3);
		Fire("BagReturned", 14);
		// Loading again restarts the per-level counts. 19 and 9 kills of the two kinds before the
		// reload, plus 1 each after, unlock neither achievement, while 21 and 11 within one level
		// unlock both. For bags, 14 returns in the level do not unlock MadPostman, and 16 do.
		Load(GameMode.Robbery);
		Fire("EnemyKilled", 1, 2);
		Fire("EnemyKilled", 1, 3);
		Assert.False(Logged("Wildman") || Logged("Adrenaline"));
		Fire("EnemyKilled", 20, 2);
		Fire("EnemyKilled", 10, 3);
		Fire("BagReturned", 14);
		Assert.False(Logged("MadPostman"));
		Fire("BagReturned", 2);
		// Every achievement must appear exactly once in the log, despite repeated thresholds and
		// the reload.
		foreach (string id in new[] { "Godfather", "KillingMachine", "ToughGuy", "Desperate1", "Skillful", "Sniper", "Wildman", "Adrenaline", "MadPostman" })
			Assert.Equal(1, Engine.log.Count(l => l.Contains("UnlockAchievement(") && l.EndsWith(id + ")")));
	}
}

public class PauseTests : LevelTestBase
{
	[Fact]
	public void PauseFreezesTheLevelAndTheFirstShotWaitsForARelease()
	{
		Load(GameMode.Robbery);
		// A stationary touch with id 1 on the right stick, repeated each frame, stands for a held
		// fire button.
		Action hold = () => Engine.Touch(Scenes.rightStick, TouchPhase.Stationary, 1);
		Run(1, null, hold);
		Assert.True(Logged("MagnumShot"));
		Assert.Equal("2:59", Hud.timerText.text);
		Engine.Pause(true);
		Assert.False(PlayerController.instance.enabled || PlayerWeaponController.instance.enabled);
		Assert.False(ArrowCursor.instance.gameObject.activeSelf);
		// The touch is held through 2 s of pause. After resuming, 1.1 s more of holding must fire
		// nothing, and the timer must show only one more second, "2:58".
		Run(2, null, hold);
		Engine.Pause(false);
		Assert.True(PlayerController.instance.enabled && PlayerWeaponController.instance.enabled);
		Assert.True(ArrowCursor.instance.gameObject.activeSelf);
		int shots = LogCount("MagnumShot");
		Run(1.1f, null, hold);
		Assert.Equal(shots, LogCount("MagnumShot"));
		Assert.Equal("2:58", Hud.timerText.text);
		// One frame-free tenth of a second releases the touch, and the next hold fires again.
		Run(0.1f);
		Run(1, null, hold);
		Assert.True(LogCount("MagnumShot") > shots);
	}
}

public class LevelEndTests : LevelTestBase
{
	[Fact]
	public void TheLevelEndsOnceStoresTheRunAndShowsTheResults()
	{
		EncryptedPlayerPrefs.SetInt("TommyGunBought", 1);
		EncryptedPlayerPrefs.SetString("Primary", "TommyGun");
		EncryptedPlayerPrefs.SetInt("MinesBought", 1);
		EncryptedPlayerPrefs.SetInt("MinesAmmo", 2);
		Load(GameMode.Survival);
		Run(1, null, () => Engine.Touch(Scenes.rightStick + new Vector2(0, -80), TouchPhase.Moved, 1));
		// The mine pickup raises the two stored mines to the 3 saved later.
		Pickup(BonusType.mine);
		Run(0.5f);
		int ammo = PlayerWeaponController.instance.primaryWeapon.ammo;
		Assert.InRange(ammo, 1, 149);
		EnemyEmmiter.curentWave = EnemyEmmiter.totalwaves = 1;
		Count("GameOver");
		Kill("Zombie1", "Zombie2", "Zombie3");
		Run(1);
		// One GameOver must come within a second of the last kill. The prefs must store the
		// current TommyGun ammo, 3 mines, 30 money and 118 experience, and Statistics must not be
		// loaded yet. It must be loaded about 2.1 s after the kills.
		Assert.Equal(1, fired["GameOver"]);
		Assert.Equal(ammo, EncryptedPlayerPrefs.GetInt("TommyGunAmmo"));
		Assert.Equal(3, EncryptedPlayerPrefs.GetInt("MinesAmmo"));
		Assert.Equal(30, EncryptedPlayerPrefs.GetInt("playerMoney"));
		Assert.Equal(118, EncryptedPlayerPrefs.GetInt("playerExp"));
		Assert.Equal(118, EncryptedPlayerPrefs.GetInt("playerGotExp"));
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("gasSurvival"));
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("gas"));
		Assert.True(Game.gainedCard);
		Assert.False(Logged("LoadLevel Statistics"));
		Run(1.1f);
		Assert.Equal("Statistics", Application.loadedLevelName);
	}

	[Fact]
	public void ADeathAfterTheLevelIsDoneDoesNotEndItTwice()
	{
		Load(GameMode.Survival);
		EnemyEmmiter.curentWave = EnemyEmmiter.totalwaves = 1;
		Count("GameOver");
		Kill("Zombie1", "Zombie2", "Zombie3");
		Engine.Step(F);
		// The player's death one frame after the final kill must not raise a second GameOver or a
		// second load of Statistics. The run must still count as a completed mission and not as a
		// death.
		PlayerController.instance.Damage(1000);
		Run(3);
		Assert.Equal(1, fired["GameOver"]);
		Assert.True(Game.isMissionComplited);
		Assert.False(Game.playerWasDead);
		Assert.Equal(1, LogCount("LoadLevel Statistics"));
	}
}
