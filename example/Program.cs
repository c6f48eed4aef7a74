/*
 * Plays a scripted session of the game without a player, printing what the screens show. It
 * registers the built scenes and loads the level map, then drives every step through Run: Run
 * advances the engine in 1/30 s frames, feeds an optional touch action before each frame and stops
 * early once a condition holds. Tap, Push and Walk build touches on Engine.Touch, and Drawn finds
 * a drawn texture to tap. The shared counter shown keeps log lines from printing twice across Run
 * calls. Each step reads objects left by the scene the previous step loaded, so the order matters.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, loads the level map and plays a short session with scripted
/// touches, printing the engine's log and the texts the screens set as it goes.
/// </summary>
static class Program
{
    /// <summary>
    /// One frame step; Tap waits exactly one of these after touching.
    /// </summary>
    const float Frame = 1f / 30f;
    /// <summary>
    /// Count of Engine.log lines already printed; it only grows, so each line is printed once.
    /// </summary>
    static int shown;

    static void Main()
    {
        Engine.Reset();
        Scenes.Register();
        Application.LoadLevel("SelectLevel");
        // 30 frames, so the map has drawn at least once before Drawn searches its GUI pass.
        Run(1);
        SelectLevelScreen map = Find<SelectLevelScreen>("SelectLevelScreen");
        Say("map: cards " + map.totalCards.Text + ", lives " + map.heartCount.Text + ", levels " + string.Join(" ", map.levels.Select(l => l.levelNumber + ":" + l.levelName)));

        Say("tap level 1, " + map.levels[0].levelName);
        Tap(Drawn(t => t == map.levels[0].icon));
        Run(0.2f);
        Say("modes: " + string.Join(", ", new[] { map.robberyText, map.defendText, map.atackText, map.survText, map.endleText }.Select(l => l.Text)));
        // The five cards are drawn left to right, Robbery's first.
        Say("tap the Robbery card");
        // Either texture matches; First takes whichever was drawn first, which is Robbery's card.
        Tap(Drawn(t => t == map.clubs || t == map.cardback));
        Run(3, () => Application.loadedLevelName == "gas");

        PlayerController player = PlayerController.instance;
        HUDController hud = HUDController.instance;
        Run(0.5f);
        Say("level " + Level.curentLevelNumber + " " + Application.loadedLevelName + ", " + Game.gameMode + ": timer " + hud.timerText.text + ", ammo " + hud.ammoText.text + ", gun " + PlayerWeaponController.instance.primaryWeapon.weaponID);

        Say("push the left stick up");
        // 80 pixels up in touch space, held for 15 frames.
        Run(0.5f, null, () => Engine.Touch(Scenes.leftStick + new Vector2(0, 80), TouchPhase.Moved));
        Say("player at " + player.transform.position);

        GameObject zombie = GameObject.Find("Zombie1");
        Say("hold the right stick: fire at Zombie1 at " + zombie.transform.position);
        // Finger 1 keeps this touch apart from the left stick's finger 0. A destroyed object tests
        // false in Unity, so the loop ends when the zombie dies.
        Run(10, () => !zombie, () => Engine.Touch(Scenes.rightStick, TouchPhase.Stationary, 1));
        Run(0.5f);
        Say("Zombie1 " + (zombie ? "still standing" : "killed") + ", kills " + RewardsController.totalKilledEnemies + ", enemies left " + EnemiesManager.instance.enemyCount);

        Say("wait for a crate");
        // Find returns null until a crate spawns, which tests false.
        Run(20, () => GameObject.Find("BonusBox(Clone)"));
        GameObject crate = GameObject.Find("BonusBox(Clone)");
        BonusBox box = crate.GetComponent<BonusBox>();
        Say("crate at " + crate.transform.position + " holding " + box.bonus.name + "; aim the right stick at it");
        Run(10, () => !crate.collider.enabled, () => Push(Scenes.rightStick, crate.transform.position, 1));
        Run(0.5f);
        // Unity names a spawned copy after its prefab with "(Clone)" appended.
        GameObject bonus = GameObject.Find(box.bonus.name + "(Clone)");
        Say("crate broken: " + box.bonus.name + " at " + bonus.transform.position + "; walk over it");
        Walk(() => bonus.transform.position, () => !bonus.activeSelf, 10);
        Say(box.bonus.name + (bonus.activeSelf ? " not taken" : " taken") + ", loot " + RewardsController.collectedLoots);

        // Bags are numbered from 1, and the loop stops at the first number with no object.
        for (int i = 1; GameObject.Find("MoneyBag" + i); i++)
        {
            MoneyBag bag = GameObject.Find("MoneyBag" + i).GetComponent<MoneyBag>();
            Say("walk to MoneyBag" + i + " at " + bag.transform.position);
            // The bag's transform gains a parent once it is carried. The target is read again each
            // frame, so it follows the bag.
            Walk(() => bag.bag.position, () => bag.bag.parent, 15);
            Say("MoneyBag" + i + (bag.bag.parent ? " carried" : " not reached") + "; back to Base");
            Walk(() => Base.instance.center, () => bag.isInBase, 15);
            Say("MoneyBag" + i + (bag.isInBase ? " in base" : " not returned") + ", bags in " + Game.moneyCollected + ", level done " + Game.instance.levelIsDone);
        }
        Run(5, () => Application.loadedLevelName == "Statistics");

        StatisticScreen results = Find<StatisticScreen>("StatisticScreen");
        Say("results: wait for the experience bar");
        Run(15, () => EncryptedPlayerPrefs.GetInt("playerGotExp") == 0);
        Run(0.5f);
        Say("results: " + results.lvcompleted.Text);
        Say("  kills " + results.cost1.Text + ", loot " + results.loot_got.Text + ", bags " + results.got2.Text + ", money " + results.total2.Text);
        Say("  " + results.txt1.Text + "+" + results.got1.Text + "xp (" + results.money_xp.text + " of it from money), run " + results.total1.Text);
        Say("  bar " + results.l1.Text + " " + results.totalExp.Text + " " + results.l2.Text + ", player money " + results.total.Text);
        Say("tap map");
        // GetScreenRect already has its origin at the bottom left, so Drawn's flip is not needed.
        Tap(results.mapbutton.GetScreenRect().center);
        Run(3, () => Application.loadedLevelName == "SelectLevel");
        Run(0.5f);
        // The old reference belonged to the scene that was unloaded, so the screen is looked up
        // again.
        map = Find<SelectLevelScreen>("SelectLevelScreen");
        Say("map: cards " + map.totalCards.Text + ", lives " + map.heartCount.Text + ", gas cards " + EncryptedPlayerPrefs.GetInt("gas") + ", gas Robbery done " + EncryptedPlayerPrefs.GetInt("gasRobbery"));
    }

    static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// Centre of the last GUI pass's texture that matches, as a touch position (GUI y runs from the
    /// top, touches from the bottom).
    /// </summary>
    static Vector2 Drawn(Func<Texture, bool> which)
    {
        // First throws if no drawn texture matches.
        Rect r = Engine.gui.First(g => g.texture != null && which(g.texture)).rect;
        // On a 640-pixel-high screen, a GUI centre at y 100 becomes touch y 540.
        return new Vector2(r.center.x, Screen.height - r.center.y);
    }

    static void Tap(Vector2 position)
    {
        Engine.Touch(position);
        Run(Frame);
    }

    /// <summary>
    /// Holds the stick off its centre towards a point of the level (its x and z are the stick's x
    /// and y).
    /// </summary>
    static void Push(Vector2 stick, Vector3 toward, int finger)
    {
        // Only x and z steer. Example: d = (3, 0, 4) normalises to (0.6, 0.8), which puts the
        // touch 48 right and 64 up of the stick's centre. A zero d leaves the touch at the centre.
        Vector3 d = toward - PlayerController.instance.transform.position;
        Engine.Touch(stick + new Vector2(d.x, d.z).normalized * 80, TouchPhase.Moved, finger);
    }

    static void Walk(Func<Vector3> target, Func<bool> done, float seconds)
    {
        Run(seconds, done, () => Push(Scenes.leftStick, target(), 0));
    }

    /// <summary>
    /// Frames of 1/30 s until seconds have passed or until holds, with input before each frame;
    /// then prints the log's new lines.
    /// </summary>
    static void Run(float seconds, Func<bool> until = null, Action input = null)
    {
        // The condition is checked before each frame, so if it already holds, no frame runs. The
        // 1e-4 margin absorbs rounding in t, so 0.5 s runs 15 frames and not 16.
        for (float t = 0; t < seconds - 1e-4f && (until == null || !until()); t += Frame)
        {
            input?.Invoke();
            Engine.Step(Frame);
        }
        // Repeated lines (a gun's shots) are printed once with their count.
        while (shown < Engine.log.Count)
        {
            int n = 1;
            // Only consecutive equal lines are merged.
            while (shown + n < Engine.log.Count && Engine.log[shown + n] == Engine.log[shown])
                n++;
            Console.WriteLine("    " + Engine.log[shown] + (n > 1 ? " (x" + n + ")" : ""));
            shown += n;
        }
    }

    static void Say(string text)
    {
        Console.WriteLine(text);
    }
}
