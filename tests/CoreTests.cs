/*
 * Checks single systems in isolation: event dispatch and removal, life counting over time, object
 * pool reuse, and the primary weapon list built from prefs. Each test builds only what it needs,
 * such as prefab GameObjects made with Engine.Prefab or a scene registered with Engine.AddScene,
 * and reads the results back from static state and EncryptedPlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

public class EventManagerTests : TestBase
{
	int calls;
	object payload;

	void NoArg() { calls++; }
	void WithArg(object arg) { payload = arg; }

	[Fact]
	public void PayloadReachesBothListenerKinds()
	{
		EventManager.AddListener("PlayerAttacked", new EventHandler(NoArg));
		EventManager.AddListener("PlayerAttacked", new EventHandlerArg(WithArg));

		// One Invoke must reach both the no-argument listener and the argument listener. The boxed
		// 7 must arrive unchanged.
		EventManager.Invoke("PlayerAttacked", 7);

		Assert.Equal(1, calls);
		Assert.Equal(7, payload);
	}

	[Fact]
	public void RemovalWorksWithANewDelegateAndAnAbsentOneIsHarmless()
	{
		EventManager.AddListener("Shoot", new EventHandler(NoArg));
		// A freshly made delegate equals the added one because C# delegate equality compares
		// target and method. Removing from an event with no listeners, or removing a listener of
		// the other kind, must not throw.
		EventManager.RemoveListener("Shoot", new EventHandler(NoArg));
		EventManager.RemoveListener("AmmoEnded", new EventHandler(NoArg));
		EventManager.RemoveListener("Shoot", new EventHandlerArg(WithArg));

		EventManager.Invoke("Shoot");

		Assert.Equal(0, calls);
	}
}

public class LifeTimeControllerTests : TestBase
{
	[Fact]
	public void NoLifeRefusesAndOpensTheWindow()
	{
		LifeTimeController.CheckLifes();
		// Five ReduceLive calls after CheckLifes must leave no life, so play is refused and the
		// lives-ended window is opened.
		for (int i = 0; i < 5; i++)
			LifeTimeController.ReduceLive();

		Assert.False(LifeTimeController.IsAllowToPlay(true));
		Assert.True(LivesEndWindow.isActive);
		Assert.NotNull(GameObject.Find("LivesEndWindow"));
	}

	[Fact]
	public void ALifeComesBackAfterTheInterval()
	{
		EncryptedPlayerPrefs.SetInt("PlayerLives", 0);
		// The stored time is UTC ticks as a string, 21 minutes in the past, with zero lives.
		// Exactly one life, not two, must come back.
		EncryptedPlayerPrefs.SetString("PlayerLivesTime", (DateTime.UtcNow - TimeSpan.FromMinutes(21)).Ticks.ToString());

		LifeTimeController.CheckLifes();

		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("PlayerLives"));
		Assert.True(LifeTimeController.IsAllowToPlay(true));
	}
}

public class ObjectPoolManagerTests : TestBase
{
	public class Counter : MonoBehaviour
	{
		public int starts;
		void Start() { starts++; }
	}

	[Fact]
	public void ARecycledObjectIsHandedOutAgainAndGetsStart()
	{
		GameObject prefab = Engine.Prefab(new GameObject("Thing"));
		prefab.AddComponent<Counter>();

		GameObject first = ObjectPoolManager.CreatePooled(prefab, Vector3.zero, Quaternion.identity);
		// One step lets Start run once before the object goes back to the pool.
		Engine.Step(0.1f);
		ObjectPoolManager.DestroyPooled(first);
		Assert.False(first.activeSelf);

		GameObject second = ObjectPoolManager.CreatePooled(prefab, Vector3.one, Quaternion.identity);

		Assert.Same(first, second);
		Assert.True(second.activeSelf);
		// Two Start calls prove that Start runs again when the pooled object is handed out a
		// second time.
		Assert.Equal(2, second.GetComponent<Counter>().starts);
	}
}

public class WeaponControllerTests : TestBase
{
	static GameObject Gun(string id, int ammo)
	{
		GameObject go = Engine.Prefab(new GameObject(id));
		go.AddComponent<Weapon>().weaponName = id;
		go.GetComponent<Weapon>().ammo = ammo;
		return go;
	}

	[Fact]
	public void DefaultWeaponHeadsThePrimaryQueueAndStoredAmmoWins()
	{
		EncryptedPlayerPrefs.SetInt("TommyGunBought", 1);
		EncryptedPlayerPrefs.SetInt("TommyGunAmmo", 12);
		Engine.AddScene("weapons", () =>
		{
			WeaponController wc = new GameObject("Weapons").AddComponent<WeaponController>();
			wc.defaultWeapon = Gun("Colt", -1);
			// TommyGun is bought, with 12 ammo stored; Shotgun is not bought. After loading, Colt
			// heads the list, the stored 12 overrides TommyGun's prefab 50, Shotgun reports its
			// prefab 30, and Primary defaults to "Colt".
			wc.weapons = new[] { Gun("TommyGun", 50), Gun("Shotgun", 30) };
		});
		Application.LoadLevel("weapons");

		Assert.Equal(new[] { "Colt", "TommyGun" }, WeaponController.purchasedPrimaryWeapons.ToArray());
		Assert.Equal(12, WeaponController.GetWeaponAmmo("TommyGun"));
		Assert.Equal(30, WeaponController.GetWeaponAmmo("Shotgun"));
		Assert.Equal("Colt", EncryptedPlayerPrefs.GetString("Primary"));
	}
}
