using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The scenes Unity would load from scene files, built in code with the game's own components.
/// Each builder sets the inspector values that matter; every other Unity-typed inspector field of
/// a game script gets a blank placeholder (see Fill).
/// </summary>
public static class Scenes
{
    // Layers the game's scripts test or cast against.
    public const int EnemyLayer = 10, PlayerLayer = 12, BagLayer = 13, CrateLayer = 15, ObstacleLayer = 18, ThrownLayer = 20, C4PointLayer = 25;

    /// <summary>
    /// Scene names of levels 1 to 5.
    /// </summary>
    public static readonly string[] levelNames = { "gas", "slums", "port", "mansion", "bank" };

    /// <summary>
    /// Screen-space centres (pixels, origin bottom-left) of the level's "LeftStick" and "RightStick".
    /// </summary>
    public static Vector2 leftStick, rightStick;

    /// <summary>
    /// Screen-space centres of the HUD's secondary-item button and of the icons that switch the gun
    /// and the item.
    /// </summary>
    public static readonly Vector2 extraButton = new Vector2(960 - 140, 300), primaryIcon = new Vector2(960 - 70, 580), secondIcon = new Vector2(960 - 240, 300);

    /// <summary>
    /// Prefabs of the level last built: one pickup per BonusType, and the crate BonusManager drops.
    /// </summary>
    public static Dictionary<BonusType, GameObject> bonusPrefabs;
    public static GameObject cratePrefab;

    public static void Register()
    {
        Engine.AddScene("SelectLevel", SelectLevel);
        foreach (string name in levelNames)
            Engine.AddScene(name, LevelScene);
        Engine.AddScene("Statistics", Statistics);
    }

    /// <summary>
    /// Starts level number (1 to 5) in mode, as the level map does.
    /// </summary>
    public static void StartLevel(int number, GameMode mode)
    {
        Game.gameMode = mode;
        Level.curentLevelNumber = number;
        SelectLevelScreen.selectedLevelName = levelNames[number - 1];
        Application.LoadLevel(levelNames[number - 1]);
    }

    /// <summary>
    /// What both menu scenes hold beside their screen: the music and the fader. Returns the screen's object.
    /// </summary>
    static Transform MenuScene(string screenName)
    {
        Add<SoundManger>(Obj("SoundManger", Vector3.zero));
        Add<Darkness>(Obj("Darkness", Vector3.zero));
        return Obj(screenName, Vector3.zero).transform;
    }

    static void SelectLevel()
    {
        Transform t = MenuScene("SelectLevelScreen");
        Add<SelectLevelScreen>(t.gameObject, s =>
        {
            // The level buttons' coordinates are in pixels of this 960x640 map.
            s.background = Gui("background", t, Vector3.zero, new Rect(0, 0, 960, 640), Tex("map", 960, 640));
            s.levels = new LevelIconButton[levelNames.Length];
            for (int i = 0; i < levelNames.Length; i++)
            {
                string n = levelNames[i];
                s.levels[i] = new LevelIconButton { levelName = n, levelNumber = i + 1, needCards = i * 3, icon = Tex(n + "Icon", 128, 128), blockedIcon = Tex(n + "Locked", 128, 128) };
            }
            // One badge for each count of cards a level holds, one to four.
            s.cardsIcons = new Texture[4];
            for (int i = 0; i < s.cardsIcons.Length; i++)
                s.cardsIcons[i] = Tex("cards" + i, 48, 64);
            s.clubs = Tex("clubs", 128, 180);
            s.diamonds = Tex("diamonds", 128, 180);
            s.spades = Tex("spades", 128, 180);
            s.hearts = Tex("hearts", 128, 180);
            s.jocker = Tex("jocker", 128, 180);
            s.cardback = Tex("cardback", 128, 180);
            s.shopIcon = Tex("shop", 128, 128);
            s.mapbutIcon = Tex("mapbut", 200, 100);
            s.exitButton = Gui("exitButton", t, new Vector3(1, 1, 0), new Rect(-100, -100, 80, 80), null);
            s.cardsIcon = Gui("cardsIcon", t, new Vector3(0, 1, 0), new Rect(0, 0, 40, 30), null);
            s.heartIcon = Gui("heartIcon", t, new Vector3(0.2f, 1, 0), new Rect(0, -60, 50, 50), null);
        });
    }

    static void Statistics()
    {
        Transform t = MenuScene("StatisticScreen");
        Add<StatisticScreen>(t.gameObject, s =>
        {
            s.background = Gui("background", t, Vector3.zero, new Rect(0, 0, 960, 640), Tex("results", 960, 640));
            s.gameover = Gui("gameover", t, Vector3.zero, new Rect(0, 0, 960, 640), Tex("gameover", 960, 640));
            // Laid out for a 480-pixel-wide screen: the screen scales these insets to its width.
            Vector3 bottom = new Vector3(0.5f, 0, 0);
            s.retrybutton = Gui("retrybutton", t, bottom, new Rect(-150, 20, 90, 40), null);
            s.mapbutton = Gui("mapbutton", t, bottom, new Rect(-45, 20, 90, 40), null);
            s.nextbutton = Gui("nextbutton", t, bottom, new Rect(60, 20, 90, 40), null);
            // Not scaled by the screen: above the map button in screen pixels.
            s.leaderBoardGT = Gui("leaderBoardGT", t, bottom, new Rect(-60, 140, 120, 60), null);
        });
    }

    /// <summary>
    /// One builder for the five levels. Robbery and Defend each get their own money bags, the
    /// level's count of that mode for Level.curentLevelNumber (level 1 when unset). What belongs
    /// to one mode carries an AutoModeDestroyer, which removes it in the others.
    /// </summary>
    static void LevelScene()
    {
        int number = Mathf.Clamp(Level.curentLevelNumber, 1, levelNames.Length);
        Vector3 basePosition = new Vector3(0, 0, -6);

        GameObject cam = Obj("MainCamera", new Vector3(0, 18, -14));
        cam.AddComponent<Camera>();
        Add<CameraControll>(cam);
        GameObject guiCam = Obj("GUICamera", new Vector3(0, 100, 0));
        Camera gc = guiCam.AddComponent<Camera>();
        gc.orthographic = true;
        Add<PixelPerfectResizer>(guiCam, p => p.cam = gc);
        Add<SoundManger>(Obj("SoundManger", Vector3.zero));
        Add<Voices>(Obj("Voices", Vector3.zero));
        HUDController hud = Add<HUDController>(Obj("HUD", Vector3.zero));
        hud.healthBar.transform.position = new Vector3(0, 1, 0);
        hud.healthBar.pixelInset = new Rect(20, -50, 200, 24);
        // The secondary slot's button, above the right stick.
        hud.extraWeapon.transform.position = new Vector3(1, 0, 0);
        hud.extraWeapon.pixelInset = new Rect(-180, 260, 80, 80);
        // The gun's icon in the top right corner, the item's left of the secondary button.
        hud.primaryWeaponIcon.transform.position = new Vector3(1, 1, 0);
        hud.primaryWeaponIcon.pixelInset = new Rect(-110, -100, 80, 80);
        hud.secondWeaponIcon.transform.position = new Vector3(1, 0, 0);
        hud.secondWeaponIcon.pixelInset = new Rect(-280, 260, 80, 80);
        // Before Game: its Start reads the level's duration before Game's Start fires "GameStarted".
        Add<Timer>(Obj("Timer", Vector3.zero));
        GameObject game = Obj("Game", Vector3.zero);
        Add<Game>(game);
        Add<RewardsController>(game);
        Add<EnemiesManager>(game);
        Add<AchievementsController>(game);

        // Prefabs.
        GameObject explosion = Obj("Explosion", Vector3.zero);
        Add<Explosion>(explosion);
        Engine.Prefab(explosion);
        GameObject magnum = Gun<TommyGun>("Magnum", -1, 25, 3, Shot<SimpleBullet>("MagnumBullet", 30, null));
        GameObject tommy = Gun<TommyGun>("TommyGun", 150, 15, 8, Shot<SimpleBullet>("TommyBullet", 30, null));
        GameObject shotgun = Gun<ShotGun>("Shotgun", 30, 20, 1, Shot<SimpleBullet>("Pellet", 30, null), g => g.numberofdrops = 5);
        GameObject rockets = Gun<TommyGun>("RocketLauncher", 10, 100, 1, Shot<Rocket>("Rocket", 20, r => { r.damageRadius = 3; r.explosionPrefab = explosion; }));
        GameObject flame = Gun<Flamethrower>("Flamethrower", 200, 10, 10, Shot<SimpleBullet>("FlameBullet", 30, null), f =>
        {
            // Turned to the player's forward (the gun faces backwards); its particles reach 3 units.
            GameObject fire = Obj("flame", Vector3.zero, 0, f.transform);
            fire.transform.localRotation = Quaternion.Euler(0, 180, 0);
            f.flame = fire.AddComponent<ParticleEmitter>();
            f.flame.minEmission = f.flame.maxEmission = 20;
            f.flame.localVelocity = new Vector3(0, 0, 6);
            f.flame.maxEnergy = 0.5f;
            WorldParticleCollider c = fire.AddComponent<WorldParticleCollider>();
            c.sendCollisionMessage = true;
            c.collidesWith = 1 << EnemyLayer | 1 << CrateLayer;
        });
        GameObject grenades = Extra<Grenade>("Grenades", 3, g => { g.throwPower = 10; g.damageRadius = 3; g.explosionPrefab = explosion; });
        // Thrown from inside the player: the project's collision matrix lets it pass through its thrower.
        grenades.layer = ThrownLayer;
        Physics.IgnoreLayerCollision(PlayerLayer, ThrownLayer);
        Sphere(grenades, 0.5f, true, Vector3.zero);
        grenades.AddComponent<Rigidbody>().useGravity = false;
        GameObject mines = Extra<Mine>("Mines", 2, m => { m.beepTime = 0.5f; m.checkRadius = 1; m.damageRadius = 3; m.explosionPrefab = explosion; });
        GameObject dynamite = Extra<Dynamite>("Dynamite", 2, d => { d.damageRadius = 4; d.explosionPrefab = explosion; });
        GameObject sentry = Obj("Sentrygun", Vector3.zero);
        GameObject bar = Obj("Bar", new Vector3(0, 2, 0), 0, sentry.transform);
        GameObject status = Obj("StatusBar", new Vector3(0, 2, 0), 0, sentry.transform);
        Add<Senturygun>(sentry, s =>
        {
            s.weaponName = "Sentrygun";
            s.amount = 1;
            s.damage = 10;
            s.firerate = 4;
            s.rotateSpeed = 5;
            s.lookradius = 6;
            s.totalBullets = 40;
            // Fires at the height of the enemies' bodies.
            s.firePoint = Obj("firePoint", new Vector3(0, 1, 0), 0, sentry.transform).transform;
            s.bullet = Shot<SimpleBullet>("SentryBullet", 30, null);
            s.statusBar = Add<HealthBar>(status, h => h.bar = bar.transform);
        });
        foreach (GameObject extra in new[] { grenades, mines, dynamite, sentry })
            Engine.Prefab(extra);

        bonusPrefabs = new Dictionary<BonusType, GameObject>();
        foreach (BonusType type in Enum.GetValues(typeof(BonusType)))
        {
            GameObject b = Obj("Bonus_" + type, new Vector3(0, 0.3f, 0), (int)Layer.pickup);
            Add<Bonus>(b, x => { x.bonusType = type; x.duration = type == BonusType.health ? 25 : 10; });
            Sphere(b, 0.6f, true, Vector3.zero);
            bonusPrefabs[type] = Engine.Prefab(b);
        }
        GameObject[] crateBonuses = { bonusPrefabs[BonusType.money], bonusPrefabs[BonusType.speed], bonusPrefabs[BonusType.invicible], bonusPrefabs[BonusType.ammo], bonusPrefabs[BonusType.grenade], bonusPrefabs[BonusType.health] };
        GameObject broken = Obj("BrokenBox", new Vector3(0, 0.2f, 0));
        MeshRenderer brokenRender = broken.AddComponent<MeshRenderer>();
        Add<BonusBox>(broken, x => { x.isBroken = true; x.render = brokenRender; });
        Engine.Prefab(broken);
        GameObject crate = Obj("BonusBox", new Vector3(0, 0.5f, 0), CrateLayer);
        MeshRenderer crateRender = crate.AddComponent<MeshRenderer>();
        // "bonus" stays empty: the crate then draws one of bonuses, unless BonusManager picked one.
        Add<BonusBox>(crate, x => { x.health = 50; x.brokenBoxPrefab = broken; x.c4prefab = bonusPrefabs[BonusType.c4]; x.bonuses = crateBonuses; x.render = crateRender; }, "bonus");
        Sphere(crate, 0.7f, false, Vector3.zero);
        cratePrefab = Engine.Prefab(crate);
        GameObject shield = Obj("Shield", new Vector3(0, 1, 0));
        shield.AddComponent<MeshRenderer>();
        Engine.Prefab(shield);

        Add<WeaponController>(Obj("WeaponController", Vector3.zero), w =>
        {
            w.defaultWeapon = magnum;
            // The first secondary item is the one every player owns.
            w.weapons = new[] { tommy, shotgun, rockets, flame, grenades, mines, dynamite, sentry };
        });

        leftStick = Stick("LeftStick", new Vector3(0, 0, 0), new Rect(40, 40, 200, 200));
        rightStick = Stick("RightStick", new Vector3(1, 0, 0), new Rect(-240, 40, 200, 200));

        GameObject bases = Obj("Base", basePosition);
        Add<Base>(bases);
        Sphere(bases, 1.5f, true, Vector3.zero);
        // Bags on a half circle behind the base, so each trip to the base is a straight line.
        List<Transform> robberyTargets = new List<Transform>();
        foreach (GameMode mode in new[] { GameMode.Robbery, GameMode.Defend })
        {
            int bagCount = GameCalculator.levels_params[mode][number - 1].bags;
            for (int i = 0; i < bagCount; i++)
            {
                float a = bagCount == 1 ? Mathf.PI / 2 : Mathf.PI * i / (bagCount - 1);
                GameObject bag = Obj("MoneyBag" + (i + 1), basePosition + new Vector3(5 * Mathf.Cos(a), 0, -5 * Mathf.Sin(a)), BagLayer);
                Add<MoneyBag>(bag, m => m.bag = bag.transform);
                Add<AutoModeDestroyer>(bag, d => d.mode = mode);
                Sphere(bag, 0.5f, true, Vector3.zero);
                if (mode != GameMode.Robbery) continue;
                robberyTargets.Add(bag.transform);
                robberyTargets.Add(bases.transform);
            }
        }

        Player(magnum, grenades, mines, dynamite, sentry, shield);

        Vector3[] zombies = { new Vector3(0, 0, 9), new Vector3(-12, 0, 10), new Vector3(12, 0, 10) };
        for (int i = 0; i < zombies.Length; i++)
        {
            GameObject z = Obj("Zombie" + (i + 1), zombies[i], EnemyLayer);
            Add<Zombie>(z);
            Sphere(z, 0.6f, false, new Vector3(0, 1, 0));
        }

        GameObject truck = Obj("MoneyTruck", new Vector3(12, 0, -12), ObstacleLayer);
        Add<MoneyTruck>(truck);
        Add<AutoModeDestroyer>(truck, d => d.mode = GameMode.Attack);
        Sphere(truck, 1.5f, false, Vector3.zero);
        GameObject c4 = Obj("C4", new Vector3(9, 0, -10));
        // The plant spot: the C4 itself hides in its Awake, before an AutoModeDestroyer could start.
        GameObject point = Obj("C4Point", Vector3.zero, C4PointLayer, c4.transform);
        Add<AutoModeDestroyer>(point, d => d.mode = GameMode.Attack);
        Sphere(point, 1, true, Vector3.zero);
        GameObject sphere = Obj("C4Sphere", Vector3.zero, 0, c4.transform);
        sphere.AddComponent<MeshRenderer>();
        Add<C4>(c4, x => { x.time = 5; x.damage = 100; x.radius = 4; x.sphere = sphere; x.c4point = point; x.explose = explosion; });

        Add<BonusManager>(Obj("BonusManager", Vector3.zero), m =>
        {
            m.bonusBox = crate;
            m.bonusC4 = bonusPrefabs[BonusType.c4];
            m.bonuses = crateBonuses;
            m.endlessBonuses = new[] { bonusPrefabs[BonusType.Repair] };
            m.emmitRadius = 9;
            m.distanceFromCenter = 6;
            m.checkRadius = 1.5f;
            m.startAfterSeconds = 3;
            m.emmitingIntervalRnd = new Vector2(6, 10);
        });

        // After the player: its Awake reads PlayerController.instance.
        GameObject arrow = Obj("ArrowCursor", Vector3.zero);
        GameObject body = Obj("ArrowBody", new Vector3(0, 0.1f, 1.5f), 0, arrow.transform);
        MeshRenderer arrowRender = body.AddComponent<MeshRenderer>();
        Add<ArrowCursor>(arrow, a =>
        {
            a.arrowBody = body.transform;
            a.arrowMat = arrowRender;
            a.color = Color.yellow;
            a.defsize = 1;
            a.targets = new[]
            {
                new ArrowTargets { gameMode = GameMode.Robbery, targets = robberyTargets.ToArray() },
                new ArrowTargets { gameMode = GameMode.Defend, targets = new[] { bases.transform } },
                new ArrowTargets { gameMode = GameMode.Attack, targets = new[] { point.transform, truck.transform } },
            };
        });
    }

    static void Player(GameObject gun, GameObject grenades, GameObject mines, GameObject dynamite, GameObject sentry, GameObject shield)
    {
        GameObject player = Obj("Player", Vector3.zero, PlayerLayer);
        Transform t = player.transform;
        Transform bip = Obj("Bip01", new Vector3(0, 1, 0), 0, t).transform;
        Transform hand = Obj("hand", new Vector3(0.4f, 0, 0.3f), 0, bip).transform;
        Animation animation = player.AddComponent<Animation>();
        foreach (string clip in new[] { "Idle", "Walk", "Shoot", "WalkWithBag", "Death" })
            animation.AddClip(new AnimationClip { name = clip }, clip);
        Add<PlayerController>(player, p =>
        {
            p.moveSpeed = 4;
            p.slowMoveSpeed = 3;
            p.boostedSpeed = 6;
            p.rotateSpeed = 5;
            p.bagDropDistace = 3;
            p.maxHealth = 100;
            p.hand = hand;
            p.crossfire = Obj("crossfire", new Vector3(0, 1, 0.5f), 0, t).transform;
        });
        Add<PlayerBonusController>(player, b =>
        {
            b.defaultGun = gun;
            b.shieldPrefab = shield;
            b.c4prefab = bonusPrefabs[BonusType.c4];
            b.grenade = grenades;
            b.mine = mines;
            b.dynamite = dynamite;
            b.sentryGun = sentry;
        });
        Add<PlayerWeaponController>(player, w =>
        {
            // Turned so that a gun, which the controller turns by (0, 160, 98), faces backwards:
            // the guns' auto-aim sweeps along their -forward.
            w.weaponPoint = Obj("weaponPoint", new Vector3(0, 0.8f, 0.5f), 0, t);
            w.weaponPoint.transform.localRotation = Quaternion.Euler(0, 180, 0) * Quaternion.Inverse(Quaternion.Euler(0, 160, 98));
            w.aim = Obj("aim", new Vector3(0, 0.8f, 12), 0, t).transform;
            w.splashLight = Obj("splashLight", new Vector3(0, 0.8f, 1), 0, t);
            w.splashLight.AddComponent<MeshRenderer>();
        });
        Add<ExtraWeaponsController>(player, e => { e.grenade = grenades; e.mine = mines; });
        Sphere(player, 0.5f, false, new Vector3(0, 0.5f, 0));
        player.AddComponent<Rigidbody>().useGravity = false;
    }

    static GameObject Gun<T>(string id, int ammo, int damage, int rate, GameObject bullet, Action<T> set = null) where T : Weapon
    {
        GameObject go = Obj(id, Vector3.zero);
        Add<T>(go, w =>
        {
            w.weaponName = id;
            w.primary = true;
            w.ammo = ammo;
            w.maximumAmmo = Math.Max(ammo, 100);
            w.ammoPack = 25;
            w.damage = damage;
            w.shootsPerSeconds = rate;
            w.bullet = bullet;
            w.soundfx = new SoundFX { clip = new AudioClip { name = id + "Shot" } };
            set?.Invoke(w);
        });
        return Engine.Prefab(go);
    }

    static GameObject Shot<T>(string name, float speed, Action<T> set) where T : Bullet
    {
        GameObject go = Obj(name, Vector3.zero);
        Add<T>(go, b => { b.moveSpeed = speed; set?.Invoke(b); });
        return Engine.Prefab(go);
    }

    /// <summary>
    /// A secondary item, its ExtraWeapon first (ExtraWeaponsController reads the first
    /// MonoBehaviour). Made a prefab by the caller.
    /// </summary>
    static GameObject Extra<T>(string id, int amount, Action<T> set) where T : ExtraWeapon
    {
        GameObject go = Obj(id, new Vector3(0, 0.3f, 0));
        Add<T>(go, w => { w.weaponName = id; w.amount = amount; w.damage = 100; set(w); });
        return go;
    }

    static Vector2 Stick(string name, Vector3 viewport, Rect inset)
    {
        GUITexture g = Gui(name, null, viewport, inset, null);
        Add<Joystick>(g.gameObject);
        return g.GetScreenRect().center;
    }

    static GUITexture Gui(string name, Transform parent, Vector3 viewport, Rect inset, Texture texture)
    {
        GUITexture g = Obj(name, viewport, 0, parent).AddComponent<GUITexture>();
        g.pixelInset = inset;
        g.texture = texture ?? Tex(name, 64, 64);
        return g;
    }

    static Texture2D Tex(string name, int width, int height)
    {
        return new Texture2D(width, height) { name = name };
    }

    static GameObject Obj(string name, Vector3 localPosition, int layer = 0, Transform parent = null)
    {
        GameObject go = new GameObject(name) { layer = layer };
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        return go;
    }

    static void Sphere(GameObject go, float radius, bool trigger, Vector3 center)
    {
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
        c.center = center;
    }

    /// <summary>
    /// Adds a game script, lets set fill in its inspector values, then gives the fields still
    /// empty (except those named in leftEmpty) a placeholder.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> set = null, params string[] leftEmpty) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        Fill(c, leftEmpty);
        return c;
    }

    /// <summary>
    /// What an inspector slot holds in a built scene, blank: a texture, a named clip or font, a
    /// child object carrying the engine component asked for. Arrays of assets get one entry,
    /// other arrays none; fields of the game's own script types stay empty.
    /// </summary>
    static void Fill(Component c, string[] leftEmpty)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(c) == null && Array.IndexOf(leftEmpty, f.Name) < 0)
            {
                object blank = Blank(f.FieldType, f.Name, c.transform);
                if (blank != null)
                    f.SetValue(c, blank);
            }
        }
    }

    static object Blank(Type type, string name, Transform parent)
    {
        if (type == typeof(Texture) || type == typeof(Texture2D))
            return Tex(name, 64, 64);
        if (type == typeof(AudioClip) || type == typeof(Font) || type == typeof(Material))
        {
            Object asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        if (type == typeof(SoundFX))
            return new SoundFX { clip = new AudioClip { name = name } };
        if (type.IsArray)
        {
            Type e = type.GetElementType();
            bool asset = e == typeof(Texture) || e == typeof(Texture2D) || e == typeof(AudioClip) || e == typeof(Font);
            Array a = Array.CreateInstance(e, asset ? 1 : 0);
            if (asset)
                a.SetValue(Blank(e, name, parent), 0);
            return a;
        }
        if (type == typeof(GameObject))
            return Obj(name, Vector3.zero, 0, parent);
        if (!typeof(Component).IsAssignableFrom(type) || (type.Assembly != typeof(Object).Assembly && type != typeof(SysFontText)))
            return null;
        GameObject go = Obj(name, Vector3.zero, 0, parent);
        if (type == typeof(Transform))
            return go.transform;
        Component k = go.AddComponent(type == typeof(Renderer) ? typeof(MeshRenderer) : type);
        if (k is GUITexture g)
            g.texture = Tex(name, 64, 64);
        if (k is AudioSource s)
            s.clip = new AudioClip { name = name };
        return k;
    }
}
