/*
 * Drives the menu scenes by loading them, stepping one 30 fps frame and tapping where a texture or
 * text was last drawn, then checks the saved prefs, logs and loaded scene. Map opens the level
 * map. Results first sets the statics and saved values that a finished level leaves behind, then
 * opens the results screen, so the screen's first frame reads them. Drawn turns a GUI rect into a
 * touch position. The tests cover how level, mode cards, lives, experience, language, label
 * anchoring and Android analytics behave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Menu screens of the example's "SelectLevel" and "Statistics" scenes, tapped where they draw.
/// </summary>
public abstract class ScreenTestBase : TestBase
{
	protected const float Frame = 1f / 30;

	/// <summary>
	/// Read from saved prefs each time, so it reflects lives spent or gained by the screens.
	/// </summary>
	protected static int Lives => EncryptedPlayerPrefs.GetInt("PlayerLives");

	protected static void Tap(Vector2 position)
	{
		Engine.Touch(position);
		Engine.Step(Frame);
	}

	protected static SelectLevelScreen Map()
	{
		Application.LoadLevel("SelectLevel");
		Engine.Step(Frame);
		return GameObject.Find("SelectLevelScreen").GetComponent<SelectLevelScreen>();
	}

	// Centre of the n-th texture of the last GUI pass that matches (GUI y runs from the top).
	protected static Vector2 Drawn(Func<Texture, bool> which, int n = 0)
	{
		// ElementAt throws when fewer than n + 1 drawn textures match.
		Rect r = Engine.gui.Where(g => g.texture != null && which(g.texture)).ElementAt(n).rect;
		// GUI rects measure y from the top, while touches measure it from the bottom: on a
		// 640-high screen a centre at y 100 becomes 540.
		return new Vector2(r.center.x, Screen.height - r.center.y);
	}
}

public class SelectLevelTests : ScreenTestBase
{
	static Texture[] Cards(SelectLevelScreen s)
	{
		Texture[] all = { s.clubs, s.diamonds, s.spades, s.hearts, s.jocker, s.cardback };
		// Keeps only the card faces and backs, in the order they were drawn, so an assertion can
		// read the row from left to right.
		return Engine.gui.Select(g => g.texture).Where(all.Contains).ToArray();
	}

	static void OpenLevel(SelectLevelScreen s, int index)
	{
		Tap(Drawn(t => t == s.levels[index].icon));
		// The extra frame lets the cards drawn for the opened level appear in the GUI pass.
		Engine.Step(Frame);
	}

	[Fact]
	public void AModeCardOfAnOpenLevelSpendsALifeAndLoadsIt()
	{
		Engine.platform = RuntimePlatform.Android;
		UnityEngine.Random.seed = 0;
		EncryptedPlayerPrefs.SetInt("unlockLevels", 0);
		EncryptedPlayerPrefs.SetInt("gas", 4);
		EncryptedPlayerPrefs.SetInt("slums", 1);
		foreach (string level in Scenes.levelNames)
			EncryptedPlayerPrefs.SetInt(level + GameMode.Robbery, 1);

		SelectLevelScreen s = Map();
		// Five lives show in the heart counter; level 2 is still blocked, so tapping it plays the
		// wrong-click sound.
		Assert.Equal("5", s.heartCount.Text);
		Assert.True(Logged("play menuMusic"));
		Assert.True(Logged("AdMobController.TryShow()"));
		Assert.Contains(Engine.gui, g => g.texture == s.levels[1].icon);
		Assert.Contains(Engine.gui, g => g.texture == s.cardsIcons[3]);
		Tap(Drawn(t => t == s.levels[2].blockedIcon));
		Assert.True(Logged("play wrongClick"));
		Engine.Run(3);
		Assert.True(Logged("UnlockAchievement(rich)"));

		OpenLevel(s, 1);
		// Only Robbery is done on this level, so the first card is face up and the other four are
		// backs.
		Assert.Equal(new[] { s.clubs, s.cardback, s.cardback, s.cardback, s.cardback }, Cards(s));
		// The second back is the third card, and tapping it picks Attack; the scene does not
		// change until the fade ends.
		Tap(Drawn(t => t == s.cardback, 1));
		Assert.Equal("SelectLevel", Application.loadedLevelName);
		// The back key during the fade closes the cards; the picked level still starts.
		Engine.Key(KeyCode.Escape);
		Engine.Run(2);

		Assert.Equal(GameMode.Attack, Game.gameMode);
		Assert.Equal("slums", Application.loadedLevelName);
		// Starting the level spends one life, from 5 to 4.
		Assert.Equal(4, Lives);
	}

	[Fact]
	public void EndlessStaysLockedWithThreeModesDone()
	{
		foreach (GameMode mode in new[] { GameMode.Robbery, GameMode.Defend, GameMode.Attack })
			EncryptedPlayerPrefs.SetInt("gas" + mode, 1);
		SelectLevelScreen s = Map();
		OpenLevel(s, 0);
		// Three modes done turn three cards face up, but the fifth card stays a back.
		Assert.Equal(new[] { s.clubs, s.diamonds, s.spades, s.cardback, s.cardback }, Cards(s));

		Tap(Drawn(t => t == s.cardback, 1));
		Engine.Run(2);

		// Tapping the fifth card is refused: no scene loads and no life is spent.
		Assert.True(Logged("play wrongClick"));
		Assert.Equal("SelectLevel", Application.loadedLevelName);
		Assert.Equal(5, Lives);
	}
}

public class StatisticScreenTests : ScreenTestBase
{
	// What a finished level hands on: its statics, and the rewards RewardsController stored.
	static StatisticScreen Results(GameMode mode, bool dead, bool done, int kills, int lives, int level = 1, int exp = 0)
	{
		Game.gameMode = mode;
		Game.playerWasDead = dead;
		// Both the mission-complete flag and the gained-card flag follow done.
		Game.isMissionComplited = Game.gainedCard = done;
		Timer.isTimeFinished = false;
		RewardsController.totalKilledEnemies = kills;
		RewardsController.collectedLoots = 2;
		RewardsController.isTruckDestroyed = done && mode == GameMode.Attack;
		Game.moneyCollected = 0;
		Game.playedLevelTime = 30.7f;
		Level.curentLevelNumber = 2;
		SelectLevelScreen.selectedLevelName = "slums";
		// GotExp reads the statics set above, so it must run after them; its result is added to
		// the saved exp and also kept as playerGotExp for the bar to fill.
		int got = GameCalculator.GotExp();
		EncryptedPlayerPrefs.SetInt("playerLevel", level);
		EncryptedPlayerPrefs.SetInt("playerExp", exp + got);
		EncryptedPlayerPrefs.SetInt("playerGotExp", got);
		EncryptedPlayerPrefs.SetInt("PlayerLives", lives);
		Application.LoadLevel("Statistics");
		Engine.Step(Frame);
		return GameObject.Find("StatisticScreen").GetComponent<StatisticScreen>();
	}

	[Fact]
	public void AWonAttackShowsItsRowsCardAndLevelUpThenNextGoesToLevelling()
	{
		Engine.AddScene("Levelling", () => { });
		EncryptedPlayerPrefs.SetInt("TotalKills", 10);
		// 4 kills, 2 loot and the truck: $440 and 164 xp, from 50 of level 1's 100.
		StatisticScreen r = Results(GameMode.Attack, false, true, 4, 3, 1, 50);

		Assert.Equal(new[] { "x 4", "x 2", "x 1", "$440" }, new[] { r.cost1, r.loot_got, r.got2, r.total2 }.Select(t => t.Text));
		Assert.True(r.caricon.enabled && !r.bagicon.enabled);
		// A won Attack shows the truck icon rather than the bag, the ace text, and the hearts
		// card, and it raises lives from 3 to 4.
		Assert.Equal(Localizer.Instance.GotAce(), r.lvcompleted.Text);
		Assert.InRange(r.lvcompleted.transform.position.y, 0.01f, 1f);
		Assert.Same(r.hearts, r.card.texture);
		Assert.Equal(4, Lives);
		Assert.Equal(4, EncryptedPlayerPrefs.GetInt("slumsKills"));
		// The level's kills and the running total are both saved: 10 + 4 = 14.
		Assert.Equal(14, EncryptedPlayerPrefs.GetInt("TotalKills"));

		Engine.Run(7);
		// Once the bar is done, 50 + 164 = 214 passes level 1's 100, leaving 114 toward level 2's
		// 200.
		Assert.Equal("114 / 200", r.totalExp.Text);
		Assert.Equal(new[] { 2, 1, 114 }, new[] { "playerLevel", "playerExpPoints", "playerExp" }.Select(k => EncryptedPlayerPrefs.GetInt(k)));
		Tap(r.nextbutton.GetScreenRect().center);
		Engine.Run(1.5f);
		Assert.Equal("Levelling", Application.loadedLevelName);
	}

	[Fact]
	public void EndlessShowsTheScoreAndTheLevelsBoard()
	{
		StatisticScreen r = Results(GameMode.Endless, false, false, 12, 3);

		Assert.False(r.lvcompleted.enabled);
		// In Endless the heading text is hidden, and a copied label shows the score instead.
		Assert.Equal("368", GameObject.Find("lvcompleted(Clone)").GetComponent<SysFontText>().Text);
		// The board rows give the kills and the played time; 30.7 s is shown as " 30".
		Assert.Equal(new[] { "12", " kills x ", " 30", " time" }, Engine.gui.Select(g => g.text).Where(t => !string.IsNullOrEmpty(t)));
		Engine.Run(1);
		Tap(r.leaderBoardGT.GetScreenRect().center);
		// The board button opens the scores kept under the level name plus "EndlessScore".
		Assert.True(Logged("ShowLeaderBoardScores(slumsEndlessScore)"));

		Engine.Run(1);
		Tap(r.mapbutton.GetScreenRect().center);
		Engine.Run(1.5f);
		Assert.Equal("SelectLevel", Application.loadedLevelName);
	}

	[Fact]
	public void ARetryRefusedForWantOfLivesStillSpendsOne()
	{
		// A dead Survival run with one life: retrying spends that last life, opens the
		// out-of-lives window and stays on this screen.
		StatisticScreen r = Results(GameMode.Survival, true, false, 0, 1);
		Engine.Run(3);

		Tap(r.retrybutton.GetScreenRect().center);
		Engine.Run(1.5f);

		Assert.Equal(0, Lives);
		Assert.True(LivesEndWindow.isActive);
		Assert.Equal("Statistics", Application.loadedLevelName);
	}

	[Fact]
	public void ATouchWhileTheBarFillsOnlySpeedsItUp()
	{
		// 116 xp onto 100 of level 3's 350.
		StatisticScreen r = Results(GameMode.Robbery, false, true, 1, 3, 3, 100);
		Engine.Run(2.5f);
		// After 2.5 s the bar is still filling toward 216 of 350.
		Assert.NotEqual("216 / 350", r.totalExp.Text);

		Tap(r.retrybutton.GetScreenRect().center);
		// A tap while the bar fills only finishes it, sets playerGotExp to 0 and loads nothing;
		// lives are 4 after the won card.
		Assert.Equal("216 / 350", r.totalExp.Text);
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("playerGotExp"));
		Engine.Run(2);
		Assert.Equal("Statistics", Application.loadedLevelName);
		Assert.Equal(4, Lives);

		// Once the bar is full, retry loads the level and spends one life, taking lives back to 3.
		Tap(r.retrybutton.GetScreenRect().center);
		Engine.Run(1.5f);
		Assert.Equal("slums", Application.loadedLevelName);
		Assert.Equal(3, Lives);
	}
}

public class LocalizerTests : ScreenTestBase, IDisposable
{
	// Localizer reads the language once, when made: a destroyed instance is made again.
	public void Dispose() => Object.Destroy(Localizer.Instance);

	[Fact]
	public void TheSystemLanguagePicksTheTexts()
	{
		HashSet<string> captions = new HashSet<string>();
		foreach (SystemLanguage language in new[] { SystemLanguage.French, SystemLanguage.Japanese, SystemLanguage.Korean, SystemLanguage.ChineseTraditional, SystemLanguage.Russian })
		{
			// Destroying the instance makes the next screen build a new Localizer, which reads the
			// language just set.
			Object.Destroy(Localizer.Instance);
			Engine.systemLanguage = language;
			SelectLevelScreen s = Map();

			// Each language must give a different Endless caption, and at least one of the five
			// shows the English one.
			Assert.True(captions.Add(s.endleText.Text));
			// YES has a Russian text only.
			Assert.Equal(language == SystemLanguage.Russian, Localizer.Instance.YES() != "YES");
		}
		Assert.Contains("Endless", captions);
	}
}

public class SysFontPositionerTests : ScreenTestBase
{
	[Fact]
	public void ALabelIsPlacedByItsAnchorAndOffset()
	{
		GameObject cam = new GameObject("GUICamera");
		cam.AddComponent<Camera>().orthographic = true;
		cam.AddComponent<PixelPerfectResizer>();
		// Each case pairs an anchor with an offset used for both axes.
		var cases = new[] { (SysFontPositioner.AnchorType.Left, 1f), (SysFontPositioner.AnchorType.Right, -1f), (SysFontPositioner.AnchorType.Ceter, 1f), (SysFontPositioner.AnchorType.Top, 1f) };
		Transform[] labels = cases.Select(c =>
		{
			GameObject label = new GameObject("label" + c.Item1);
			label.transform.localPosition = new Vector3(5, 6, 7);
			SysFontPositioner p = label.AddComponent<SysFontPositioner>();
			p.anchor = c.Item1;
			p.offset = new Vector2(c.Item2, c.Item2);
			return label.transform;
		}).ToArray();
		// A single frame lets every positioner move its label.
		Engine.Step(Frame);

		// On 960x640 with the camera's orthographic size 320, a pixel is 3.43 local units across
		// and up: Left 1 is 96 px right of the left edge, Right -1 96 px left of the right.
		Assert.Equal(new[] { -1317.12f, 1317.12f, 329.28f, 5 }, labels.Select(l => (float)Math.Round(l.localPosition.x, 2)));
		// Ceter's offset of 1 is 96 px across and 64 px up, a tenth of 960 and of 640: 96 × 3.43 =
		// 329.28 and 64 × 3.43 = 219.52. Top leaves the label at (5, 6).
		Assert.Equal(new[] { 6, 6, 219.52f, 6 }, labels.Select(l => (float)Math.Round(l.localPosition.y, 2)));
	}
}

public class AndroidFlurryControllerTests : ScreenTestBase
{
	[Fact]
	public void SessionsAndEventsGoToTheActivityOnAndroidOnly()
	{
		AndroidFlurryController.initAndroidPlugin();
		// Off Android, init sets nothing up, so starting a session throws.
		Assert.Throws<NullReferenceException>(() => AndroidFlurryController.StartSession());

		Engine.platform = RuntimePlatform.Android;
		AndroidFlurryController.initAndroidPlugin();
		AndroidFlurryController.StartSession();
		AndroidFlurryController.LogEvent("Win");
		AndroidFlurryController.LogEventWithParam("Buy", "weapon", "TommyGun");
		AndroidFlurryController.EndSession();

		string activity = "Android com.unity3d.player.UnityPlayer.currentActivity.";
		// On Android each call goes to the current activity, with its arguments in order, and the
		// log records it under the activity prefix.
		Assert.Equal(new[] { "FlurryStartSession(YOUR_FLURRY_API_KEY)", "FlurryLogEvent(Win)", "FlurryLogEventWithParams(Buy, weapon, TommyGun)", "FlurryEndSession()" },
			Engine.log.Where(l => l.StartsWith(activity)).Select(l => l.Substring(activity.Length)));
		Assert.True(Logged("End Flurry session!"));
	}
}
