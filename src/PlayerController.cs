/*
 * Drives the player character. The left stick moves it, the right stick turns it and snaps its
 * facing onto a target found by sphere cast, and AnimationController blends the walk, idle, shoot
 * and bag clips. Trigger contacts pick up loose money bags, plant C4 on a layer-25 trigger and
 * hand bags in at the object named Base. Damage lowers health, updates the HUD and drops any
 * carried bag; Dead runs at zero or below. Start needs the LeftStick and RightStick objects plus
 * the Game, Base and SoundManger singletons.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	#region parameters
	public float moveSpeed;
	public float slowMoveSpeed;
	public float rotateSpeed;
	public float boostedSpeed;
	public float bagDropDistace;
	/// <summary>
	/// Both flags are reset to false in Start. isImmortal turns Damage into a laugh with no health
	/// loss, and isSpeedBoost selects boostedSpeed in Update.
	/// </summary>
	public static bool isImmortal;
	public static bool isSpeedBoost;

	public int maxHealth;
	#region Links
	public Transform shadow;
	public Transform hand;
	public Transform shootBone;
	public Transform bagBone;
	public Transform foot1;
	public Transform foot2;
	public Transform shoot3;
	public Transform c4model;
	public Transform crossfire;
	public SkinnedMeshRenderer render;
	#endregion

	private float lastRjoyTouchTime;
	private int health;
	private enum State
	{
		walk,
		Idle,
		shoot,
		bag
	}
	#endregion

	#region variables
	private Transform thisTransform;
	private Vector3 moveDirection;
	private RaycastHit hit;
	private Joystick ljoystick, rjoystick;
	private MoneyBag moneyBag;
	private SoundManger soundManager;

	private Animation animator;
	private bool inBase;
	private bool isCaringBag;
	private float curentSpeed;
	private AnimationState walk, Idle, shoot, bag, foots, shootonrun;

	public Renderer reticle;
	private float speedStat;
	private readonly Color defColor = Color.white;
	private readonly Color damageColor = new Color(0.53f, 0, 0, 255);
	
	private State state;
	private bool isShooting;
	private State curentState;

	private Game game;
	private Base _base;
	private Material mat;
	#endregion

	public static PlayerController instance;
	private void Awake()
	{
		instance = this;
		Debug.Log("Awaked");
	}

	void Start()
	{
		thisTransform = transform;

		EventManager.AddListener("FreezGame", new EventHandlerArg(Freez));
		EventManager.AddListener("Quit", new EventHandler(OnQuit));

		ljoystick = GameObject.Find("LeftStick").GetComponent<Joystick>();
		rjoystick = GameObject.Find("RightStick").GetComponent<Joystick>();
		c4counter = 0;
		animation.Play("Shoot");
		Debug.Log("player inited");
		game = Game.instance;
		_base = Base.instance;

		maxHealth = GameCalculator.PlayerHealth(maxHealth);
		health = maxHealth;
		useGUILayout = false;
		soundManager = SoundManger.instance;
		animator = animation;
		mat = render.material;
		isSpeedBoost = false;
		isImmortal = false;

		Idle = animator["Idle"];
		walk = animator["Walk"];
		shoot = animator["Shoot"];

		if (c4model) c4model.gameObject.active = false;

	
		// speedStat becomes the bonus PlayerSpeed adds to the base speed. For example, 5 becoming
		// 6 gives speedStat 1. Update adds it to whichever speed it picks, so plain walking moves
		// at 6 + 1 = 7.
		speedStat = moveSpeed;
		moveSpeed = GameCalculator.PlayerSpeed(moveSpeed);
		speedStat = moveSpeed - speedStat;

	
		// carebag is a copy of WalkWithBag on layer 2, masked to bagBone and its children, so it
		// plays over the walk on that part of the rig only. foots is a copy of Walk masked to the
		// two feet.
		animation.AddClip(animation["WalkWithBag"].clip, "carebag");
		animator["carebag"].layer = 2;
		animation["carebag"].AddMixingTransform(bagBone);
		bag = animator["carebag"];

		animation.AddClip(animation["Walk"].clip, "foots");
		animator["foots"].layer = 0;
		animation["foots"].AddMixingTransform(foot1);
		animation["foots"].AddMixingTransform(foot2);
		foots = animator["foots"];

		string suit = EncryptedPlayerPrefs.GetString("Suit");
		// An empty string means no suit was saved, so the material keeps its own texture.
		if (suit != string.Empty)
		{
			Texture tex = Resources.Load("Suits/" + suit, typeof(Texture)) as Texture;
			mat.mainTexture = tex;

		}
	}

	private void Update()
	{
	
		// Once the level is done, input is ignored and the character only fades to idle.
		if (Game.instance.levelIsDone)
		{
			animator.CrossFade("Idle");
			return;
		}
		moveDirection = new Vector3(ljoystick.position.x, 0, ljoystick.position.y);
		moveDirection.Normalize();

		Vector3 rightDir = new Vector3(rjoystick.position.x, 0, rjoystick.position.y);
		rightDir.Normalize();
		// The right stick sets the facing. If the sphere cast finds a target, the player turns
		// toward the target's position flattened to y = 0.
		if (rightDir != Vector3.zero)
		{
			lastRjoyTouchTime = Time.realtimeSinceStartup;
			thisTransform.rotation = Quaternion.LookRotation(rightDir);
			
			Transform target = LookFortarget();
			if (target != null)
			{
				rightDir = new Vector3(target.position.x, 0, target.position.z);
				thisTransform.LookAt(rightDir);
			}
		}

		if (moveDirection != Vector3.zero)
		{
			// Carrying a bag without a boost gives slowMoveSpeed. A boost gives boostedSpeed even
			// while carrying. Otherwise moveSpeed is used, and speedStat is added in every case.
			curentSpeed = isCaringBag && !isSpeedBoost ? slowMoveSpeed + speedStat : isSpeedBoost ? boostedSpeed + speedStat : moveSpeed + speedStat;
			moveDirection *= curentSpeed;

			thisTransform.position += moveDirection * Time.deltaTime;

			// The body only turns toward the movement direction once the right stick has been
			// released for over two seconds, so the aim facing holds briefly after shooting.
			if (!rjoystick.isTouched && (Time.realtimeSinceStartup - lastRjoyTouchTime) > 2f)
				thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.LookRotation(moveDirection), rotateSpeed * Time.deltaTime);
		}

		AnimationController();
	}
	
	private Transform LookFortarget()
	{
		RaycastHit targetHit;
		// The cast is a sphere of radius 1.5 from crossfire, reaching 8 units forward on layer 10
		// only. The first hit is returned, or null if there is none.
		if (Physics.SphereCast(crossfire.position, 1.5f, transform.forward, out targetHit, 8f, 1 << 10))
		{
			return targetHit.transform;
		}

		return null;
	}

	private void AnimationController()
	{
		state = moveDirection.magnitude != 0 ? State.walk : State.Idle;
		// All four clips scale with curentSpeed. For example, 7 gives 2.275. curentSpeed keeps its
		// last value while standing still.
		foots.speed = shoot.speed = bag.speed = walk.speed = curentSpeed * 0.325f;

		animator.CrossFade(state == State.Idle ? "Idle" : "Walk");
		if (PlayerWeaponController.instance.primaryWeapon.isShooting)
		{
			if (state == State.Idle)
			{
				animator.Play("Shoot");
			}
			else
			{

			}
			isShooting = true;
		}

		// isShooting remembers the previous frame, so Stop("Shoot") is issued once when firing
		// ends.
		if (!PlayerWeaponController.instance.primaryWeapon.isShooting && isShooting)
		{
			animator.Stop("Shoot");
			isShooting = false;
		}

		// The carebag layer is also played while holding the C4 bonus.
		if (isCaringBag || PlayerBonusController.hasC4)
		{

			animator.CrossFade("carebag");
		}
		else
		{

			animator.Stop("carebag");
		}
	}

	public void Freez(object isFreez)
	{
		// A freeze disables Update and hides the reticle, and unfreezing restores both.
		enabled = !(bool)isFreez;
		reticle.enabled = enabled;
		animation.Stop("Shoot");
		animation.CrossFade("Idle");
	}

	private void OnQuit()
	{
		speedStat = 0f;
		rotateSpeed = 0f;
		boostedSpeed = 0f;
		moveSpeed = 0f;
		EventManager.RemoveListener("Quit", new EventHandler(OnQuit));
	}

	public bool IsMaximumHealth()
	{
		return health >= maxHealth;
	}

	public void AddHealth(int addhealth)
	{
		// Health is clamped to 0..maxHealth. For example, 90 + 25 with a maximum of 100 gives 100,
		// and the HUD gets 1.0.
		health = Mathf.Clamp(health + addhealth, 0, maxHealth);
		HUDController.instance.SetHealth((float)health / maxHealth);
	}

	public void Damage(BulletParams param)
	{
		Damage(param.damage);
	}

	/// <summary>
	/// This path has no clamp, so health can go negative. PlayerAttacked is raised with the amount
	/// before the HUD update, any carried bag is dropped on every hit, and death follows at zero or
	/// below.
	/// </summary>
	public void Damage(int damage)
	{
		if (isImmortal)
		{
			Voices.PlayRandom(Voices.instance.laughs);
			return;
		}
		health -= damage;
		EventManager.Invoke("PlayerAttacked", damage);
		HUDController.instance.SetHealth((float)health / maxHealth);
		Voices.PlayRandom(Voices.instance.gotdamage);
		StartCoroutine(Mathfx.LerpColor(damageColor, defColor, 1.2f, mat, defColor));
		if (moneyBag != null) DropMoneyBag();
	
		if (this.health <= 0) Dead();
	}

	public void Dead()
	{
		// The bag is unparented and placed on the ground at y = 0 under its holder's position.
		if (moneyBag != null)
		{
			moneyBag.bag.parent = null;
			moneyBag.isBusy = false;
			moneyBag.bag.position = new Vector3(moneyBag.transform.position.x, 0, moneyBag.transform.position.z);
		}
		Voices.PlayRandom(Voices.instance.dying);
		EventManager.RemoveListener("FreezGame", new EventHandlerArg(Freez));
		EventManager.RemoveListener("Quit", new EventHandler(OnQuit));

		animator.Stop("shootUpperBody");
		animator.Stop("shoot");
		// Removing the rigidbody and collider stops further trigger contacts. The shadow is
		// detached and slides for half the Death clip length.
		Destroy(rigidbody);
		Destroy(collider);
		StopAllCoroutines();
		CancelInvoke();
	
		StartCoroutine(Mathfx.LerpColor(damageColor, defColor, 1.2f, mat, defColor));
		soundManager.PlayFX(soundManager.playerDie);
		game.playerIsDead = true;
		animator.CrossFade("Death");
		shadow.parent = null;

		SlideShadow slide = shadow.gameObject.AddComponent<SlideShadow>();
		slide.speed *= 0.22f;
		slide.stopAfter = animator["Death"].length * 0.5f;
		slide.StartSlide();
		enabled = false;
	}
	
	private void OnTriggerEnter(Collider trigger)
	{
		GameObject go = trigger.gameObject;
		// A layer-13 object with no parent is a loose bag. One that still has a parent is skipped.
		if (moneyBag == null && go.layer == 13)
		{
			if (go.transform.parent != null) return;//if money bag has a parent, thats mean, that bag stoled or droped like grandad`s bag
			Voices.PlayRandom(Voices.instance.moneyfromfloor);
			GetMoneyBag(go.GetComponent<MoneyBag>());
			return;
		}
		// Planting needs the C4 bonus, no bomb already planted, and a layer-25 trigger. It
		// consumes the bonus, hides c4model and raises ChangeArrow.
		if (!Game.c4planted && PlayerBonusController.hasC4 && trigger.gameObject.layer == 25)
		{
			C4.instance.gameObject.SetActiveRecursively(true);
			C4.instance.StartIt();
			PlayerBonusController.hasC4 = false;
			Game.c4planted = true;
			c4counter++;
			c4model.gameObject.active = false;
			EventManager.Invoke("ChangeArrow");

		}
		if (moneyBag != null)
			if (trigger.gameObject.name == "Base")
			{
				ReturnBagToBase();
				return;
			}
	}
	private static int c4counter;
	private void GetMoneyBag(MoneyBag bag)
	{
		// Bags already in the base or dropped are ignored. A bag not yet in play counts as a fresh
		// steal and raises BagStolen.
		if (bag.isInBase || bag.isDroped) return;

		if (!bag.isInGame)
		{
			soundManager.PlayFX(soundManager.moneybag);
			Voices.PlayRandom(Voices.instance.moneyfrombank);
			EventManager.Invoke("BagStolen");
		}

		moneyBag = bag;
		moneyBag.PickUp(moneyBag.bag, hand);
		moneyBag.bag.parent = hand;
		moneyBag.bag.collider.isTrigger = true;
		moneyBag.isBusy = false;
		moneyBag.shadow.gameObject.active = false;
		isCaringBag = true;
	}
	private void ReturnBagToBase()
	{
		soundManager.PlayFX(soundManager.bagToBase);
		moneyBag.bag.parent = null;
		// A bag not yet in play is registered with Base before BagReturned is called. The player
		// then turns toward the point (3.6, 0, 0).
		if (!moneyBag.isInGame) Base.instance.AddBag(moneyBag);
		Base.instance.BagReturned();
		thisTransform.LookAt(new Vector3(3.6f, 0, 0f));
		moneyBag.StopAllCoroutines();
		DropMoneyBagToBase();
		EventManager.Invoke("BagReturned");
	}

	private void DropMoneyBag()
	{
		moneyBag.fromPlayer = true;
		if (!moneyBag.isInGame) Base.instance.AddBag(moneyBag);
		// The ray starts one unit up and one unit ahead and points backward, reaching up to four
		// times bagDropDistace on layers 11, 18 and 21. For example, with bagDropDistace 3: a hit
		// at 5 gives 2.5, a hit at 1.5 gives -0.5, and no hit gives 3.
		if (Physics.Raycast(thisTransform.position + Vector3.up + thisTransform.forward, -thisTransform.forward, out hit, bagDropDistace * 4f, (1 << 11) | (1 << 18) | (1 << 21)))
		{
			moneyBag.WasDroped(-thisTransform.forward, hit.distance < 2.25f ? -.5f : Mathf.Clamp(hit.distance, 0, bagDropDistace) - .5f);
		}
		else
			moneyBag.WasDroped(-thisTransform.forward, bagDropDistace);

		isCaringBag = false;
		moneyBag = null;
	}

	private void DropMoneyBagToBase()
	{
		Vector3 dir = Base.instance.center - thisTransform.position;
		dir.Normalize();
		moneyBag.isBusy = false;
		// The bag is tossed toward Base.center over a random distance between 1.8 and 2.4.
		moneyBag.DropedToTruck(thisTransform.position, dir, 1.8f + Random.Range(0, .6f));
		isCaringBag = false;
		moneyBag = null;
	}
}
