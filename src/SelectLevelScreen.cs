/*
 * Shows a map of level icons and, once an unlocked level is picked, a row of five cards that each
 * start that level in one game mode. Start sizes the layout from the screen and the background
 * texture, then sums the saved card counts of every level into playerHasCards, which decides which
 * icons are unlocked. OnGUI draws the map while selectedlevel is null and the mode cards
 * otherwise. The selectedlevel setter keeps the mode labels in step with that view. Choosing a
 * mode fades out, and StartLevel spends a life before starting the game.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SelectLevelScreen : BaseGUI 
{
    /// <summary>
    /// Number of equal-width columns CalcRects splits the screen into, one per card: four suits
    /// plus the joker.
    /// </summary>
    private const int cardsCount = 5;

    /// <summary>
    /// Static, so the chosen name survives selectedlevel being cleared; StartLevel reads it when
    /// the fade-out finishes.
    /// </summary>
    public static string selectedLevelName;

	/// <summary>
	/// CalcLevelButtonRects writes coords into the first five entries. Each levelName keys that
	/// level's saved card count and, with a GameMode appended, its per-mode completion flag.
	/// </summary>
	public LevelIconButton[] levels;
    /// <summary>
    /// Indexed by saved card count minus one, so a level holding 3 cards draws cardsIcons[2]; needs
    /// as many entries as the highest stored count.
    /// </summary>
    public Texture[] cardsIcons;

	public Texture clubs, diamonds, spades, hearts, jocker, cardback,shopIcon, mapbutIcon;
    public Vector2 shopIconPosition;

	public GUITexture exitButton, cardsIcon, heartIcon;
    private Vector2 resolution;
    private Vector2 percent;
	private Darkness darkness;
    private int quoteNumber;
	private LevelIconButton _selectedlevel;
    private MyRect clubsRect, diamondsRect, spadesRect, heartsRect, endlessRect;
    private Rect clubsTextRect, diamondsTextRect, spadesTextRect, heartsTextRect, endlessTextRect, cardNumRect;
    private MyRect mapbutRect;
    /// <summary>
    /// Sum of all levels' saved card counts, compared against each level's needCards to enable its
    /// icon.
    /// </summary>
    private int playerHasCards;
    private Vector2 shopCoords;
    /// <summary>
    /// Background-to-screen scale set by CalcLevelButtonRects and also applied to icon sizes, so
    /// icons grow with the map.
    /// </summary>
    private float scaleCoeff;

    public Texture2D shopiconjp;
    public Texture2D shopiconko;
    public Texture2D shopicontw;
    public Texture2D shopiconru;

    public SysFontText totalCards, robberyText, defendText, atackText, survText, endleText, heartCount;

    /// <summary>
    /// Completion flags (1 = done) for the chosen level, rebuilt in the same step that sets
    /// selectedlevel, before ShowSelectMode first indexes it.
    /// </summary>
    private Dictionary<GameMode, int> enabledModes = new Dictionary<GameMode, int>(4);
    /// <summary>
    /// Screen width over 480, used to scale GUITexture pixel insets; a 960-wide screen gives 2.
    /// </summary>
    private float _percent;
    /// <summary>
    /// Latches after the exit button is hit so later touches are ignored until the zoom animation
    /// calls OnTouched.
    /// </summary>
    bool backButtonDown;
    /// <summary>
    /// True only when all four mode flags equal 1; gates the joker card.
    /// </summary>
    bool alldone;
    
    /// <summary>
    /// Assigning through this setter shows the mode labels for a selection and hides them on null.
    /// </summary>
    private LevelIconButton selectedlevel
    {
        get { return _selectedlevel; }
        set 
        {
            ToggleTexts(value != null);
            _selectedlevel = value;
        }
    }

    void OnApplicationPause(bool paused)
    {
        // Only resuming refreshes; the pause itself is ignored.
        if (paused) { return; }

        RefreshLives();
    }

    void RefreshLives()
    {
        // CheckLifes runs before PlayerLives is read, so the displayed count reflects whatever it
        // updates.
        LifeTimeController.CheckLifes();

        int lifes = EncryptedPlayerPrefs.GetInt("PlayerLives");
        heartCount.Text = lifes.ToString();
    }
	
	void Start () 
	{
        RefreshLives();

        EventManager.AddListener("TIMEOUT", OnTimeout);

        // Must run before any drawing, since it sets scaleCoeff and the level coords that
        // DrawLevelIcons uses.
        CalcLevelButtonRects();
        // The checks run in sequence, so if several language flags are set, the last matching one
        // wins.
        if (Localizer.Instance.isjp)
        {
            shopIcon = shopiconjp;
        }
        if (Localizer.Instance.isko)
        {
            shopIcon = shopiconko;
        }
        if (Localizer.Instance.istw)
        {
            shopIcon = shopicontw;
        }
        if (Localizer.Instance.isrus)
        {
            shopIcon = shopiconru;
        }

        // сброс игры
        if(EncryptedPlayerPrefs.GetInt("resetLevels",0) > 0)
        {
            // A positive resetLevels flag zeroes every level's card count once, then clears the
            // flag so the next visit does not repeat it.
            Debug.Log("reset cards");
            foreach (LevelIconButton level in levels)
            {
                EncryptedPlayerPrefs.SetInt(level.levelName, 0);
            }
            EncryptedPlayerPrefs.SetInt("resetLevels", 0);
        }

        // Example: stored counts 3, 2, 0, 0, 0 give playerHasCards = 5.
        foreach (LevelIconButton level in levels)
        {
            playerHasCards += EncryptedPlayerPrefs.GetInt(level.levelName, 0);
        }
        // unlockLevels reads as 1 when unset, and in that case the sum is replaced by a fixed
        // constant.
        if(EncryptedPlayerPrefs.GetInt("unlockLevels",1) == 1)
        {
            playerHasCards = 100500;
        }
        // The stored total is read back below to fill the counter text.
        EncryptedPlayerPrefs.SetInt("playerHasCards", playerHasCards);

        // вычисление рекомендуемого разрешения
        resolution = new Vector2(Screen.width, Screen.height);
        // Scale against a 960x640 reference: 480x320 gives (0.5, 0.5), while any height above 680
        // forces (1, 1).
        percent = new Vector2(resolution.x / 960, resolution.y / 640);

        if (resolution.y > 680)
        {
            percent.x = 1;
            percent.y = 1;
        }

        if (SoundManger.instance != null)
        {
            SoundManger.instance.PlayMusic(SoundManger.instance.menuMusic);
        }

        darkness = Darkness.instance;
        if (darkness != null)
        {
            Darkness.instance.FadeIn(null, 0f);
        }

        // Goes through the setter, so the mode labels start hidden.
        selectedlevel = null;
        CalcRects();


        // Skips Unity's GUILayout pass; OnGUI here positions everything with explicit rects.
        useGUILayout = false;

        playerHasCards = EncryptedPlayerPrefs.GetInt("playerHasCards");
        totalCards.Text = "x " + playerHasCards;

        robberyText.Text = Localizer.Instance.Robbery();
        defendText.Text = Localizer.Instance.Defend();
        survText.Text = Localizer.Instance.Survival();
        atackText.Text = Localizer.Instance.Attack();
        endleText.Text = Localizer.Instance.Endless();

        ToggleTexts(false);

        _percent = Screen.width / 480f;

        CalcTopButtons();
        CalcBackgroundRect();

        // Called by name three seconds later; renaming CheckForAchievement would silently stop it.
        Invoke("CheckForAchievement",3);

        ShowAD();
    }

    void OnDestroy()
    {
        EventManager.RemoveListener("TIMEOUT", OnTimeout);
    }

    void ShowAD()
    {
        // Random.value is in [0, 1], so an ad is attempted on roughly 60% of visits.
        if (UnityEngine.Random.value > 0.4f)
        {
            AdMobController.TryShow();
        }
    }

    void ToggleTexts(bool flag)
    {
        robberyText.gameObject.SetActive(flag);
        defendText.gameObject.SetActive(flag);
        survText.gameObject.SetActive(flag);
        atackText.gameObject.SetActive(flag);
        endleText.gameObject.SetActive(flag);
    }

    void CalcRects()
    {
        // Integer division: widths 960 and 961 both give 192-pixel columns.
        float chunkWidth = Screen.width/cardsCount;
        
        float cardHeight = Screen.height*0.35f;
        // Card height is 35% of the screen, and width keeps the clubs texture's aspect. At 960x640
        // with a 200x280 clubs texture, the card is 224 high and 160 wide, and the first card sits
        // at x = 16.
        float cardWidth = clubs.width*(cardHeight/clubs.height);

        float textHeight = Screen.height * 0.11f;
        float textWidth = cardWidth;

        Rect itemRect = new Rect((chunkWidth - cardWidth) / 2, Screen.height * 0.25f, cardWidth, cardHeight);
        Rect textRect = new Rect((chunkWidth - textWidth) / 2, Screen.height * 0.62f, textWidth, textHeight);

        clubsRect = new MyRect {rect = itemRect};
        clubsTextRect = new Rect(textRect);

        // смещение
        itemRect.x += chunkWidth;
        // Each card and label moves one column right, giving x = 16, 208, 400, 592, 784 in the
        // example above.
        textRect.x += chunkWidth;

        diamondsRect = new MyRect { rect = itemRect };
        diamondsTextRect = new Rect(textRect);

        // смещение
        itemRect.x += chunkWidth;
        textRect.x += chunkWidth;

        spadesRect = new MyRect { rect = itemRect };
        spadesTextRect = new Rect(textRect);

        // смещение
        itemRect.x += chunkWidth;
        textRect.x += chunkWidth;

        heartsRect = new MyRect { rect = itemRect };
        heartsTextRect = new Rect(textRect);

        // смещение
        itemRect.x += chunkWidth;
        textRect.x += chunkWidth;

        endlessRect = new MyRect { rect = itemRect };
        endlessTextRect = new Rect(textRect);

        // к карте
        textHeight = Screen.height * 0.21f;
        textWidth = mapbutIcon.width * (textHeight / mapbutIcon.height);

        textRect = new Rect((Screen.width - textWidth) / 2, Screen.height * 0.75f, textWidth, textHeight);
        mapbutRect = new MyRect { rect = textRect };
    }

    void AdjustResolution(GUITexture obj)
    {
        // Multiplies every inset component by _percent, so applying it twice to the same object
        // compounds the scale.
        obj.pixelInset = new Rect(obj.pixelInset.x * _percent, obj.pixelInset.y * _percent, obj.pixelInset.width * _percent, obj.pixelInset.height * _percent);
    }

    //Проверка ачивки
    void CheckForAchievement()
    {
        // покупка всего
        if (levels[levels.Length-1].needCards <= playerHasCards)
        {
            // Reached when the total covers the last level's needCards; achievements are granted
            // only on Android.
            if (Application.platform == RuntimePlatform.Android)
            {
                AchievementController.UnlockAchievement(AchievementController.cityIsYours);
            }

            if (EncryptedPlayerPrefs.GetInt("playerLevel") == 15)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    AchievementController.UnlockAchievement(AchievementController.godFather);
                }
            }
        }

        // атака
        int k = 0;
        // Sums each level's Attack flag; the total equals levels.Length when every level stores 1.
        // Robbery and Survival below use the same pattern.
        foreach (LevelIconButton level in levels)
        {
            k += EncryptedPlayerPrefs.GetInt(level.levelName + GameMode.Attack);
        }
        if (k == levels.Length)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AchievementController.UnlockAchievement(AchievementController.bomberMan);
            }
        }

        // ограбление
        k = 0;
        foreach (LevelIconButton level in levels)
        {
            k += EncryptedPlayerPrefs.GetInt(level.levelName + GameMode.Robbery);
        }
        if (k == levels.Length)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AchievementController.UnlockAchievement(AchievementController.rich);
            }
        }

        // выживание
        k = 0;
        foreach (LevelIconButton level in levels)
        {
            k += EncryptedPlayerPrefs.GetInt(level.levelName + GameMode.Survival);
        }
        if (k == levels.Length)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AchievementController.UnlockAchievement(AchievementController.killingMachine);
            }
        }
    }

    void Update()
    {
        Vector2 touchPosition = Vector2.zero;

        // Escape first closes the mode cards and otherwise fades to the main menu; it is ignored
        // while LivesEndWindow is open.
        if (Input.GetKeyDown(KeyCode.Escape) && !LivesEndWindow.isActive)
        {
            if (selectedlevel != null)
            {
                selectedlevel = null;
            }
            else
            {
                darkness.FadeOut(GameManager.MainMenu, 1.5f);
            }
        }

        // True only for frames in the last 20 ms of each second, so the refresh runs on zero, one
        // or several frames per second, depending on frame rate.
        if (Time.realtimeSinceStartup % 1f > 0.98f)
        {
            RefreshLives();
        }

        // Keeps only the last touch that began this frame; touchPosition stays zero when none
        // began.
        for (int i = 0, count = Input.touchCount; i < count; i++)
        {
            Touch touch = Input.GetTouch(i);

            if (touch.phase == TouchPhase.Began)
            {
                touchPosition = touch.position;
            }
        }

        // The exit button only reacts once the fade-in has finished.
        if (darkness.isFaded && CheckButtonTouch(exitButton, touchPosition))
        {
            Darkness.instance.FadeOut(GameManager.MainMenu, 0f);
        }
    }

    private bool CheckButtonTouch(GUITexture button, Vector3 touchPos)
    {
        if (!backButtonDown)
        {
            // Hit-tested only while not latched, so repeated taps during the zoom animation do
            // nothing.
            backButtonDown = button.HitTest(touchPos);

            if (backButtonDown)
            {
                if (SoundManger.instance != null)
                {
                    SoundManger.instance.PlayFX(SoundManger.instance.menuClick);
                }

                // The coroutine calls OnTouched when it ends, which releases the latch.
                StartCoroutine(MainMenu.TapZoomIN(button, 30, OnTouched));
                return true;
            }
        }

        return false;
    }

    private void OnTouched()
    {
        backButtonDown = false;
    }

    void OnGUI()
    {
        // Font size is 5% of screen height plus 2: 640 gives 34, and the Japanese scaling below
        // turns that into 24.
        int fontSize = Mathf.RoundToInt(Screen.height * 0.05f + 2);

        var style = GUI.skin.GetStyle("Label");
        style.alignment = TextAnchor.UpperLeft;
        GUI.skin.font = fonts[0];
        
        if (Localizer.Instance.isjp)
        {
            fontSize = Mathf.RoundToInt(fontSize * 0.7f);
        }

        style.font = GUI.skin.font;
        style.fontSize = fontSize;

        if (selectedlevel == null)
        {
            DrawLevelIcons();
        }
        else
        {
            ShowSelectMode();
        }

        if (selectedlevel != null)
        {
            // Drawn after the cards while a level is selected.
            Darkness.instance.DrawDarkness();
        }
    }

    void DrawLevelIcons()
    {
        // While the lives window is open, neither level icons nor the shop are drawn.
        if (LivesEndWindow.isActive) { return; }

        int count = levels.Length;
        for (int i = 0; i < count; i++)
        {
            LevelIconButton level = levels[i];
            float x = level.coords.x;
            float y = level.coords.y;

            Rect levelRect = new Rect(x, y, level.icon.width * scaleCoeff, level.icon.height * scaleCoeff);

            // Locked levels show blockedIcon. Tapping one plays the wrong-click sound, pulses the
            // card counter and returns, which skips the remaining icons for this pass.
            bool enabled = playerHasCards >= levels[i].needCards;
            bool touched = MainMenu.Button(levelRect, (enabled) ? levels[i].icon : levels[i].blockedIcon, enabled);

            if (touched && darkness.isFaded)
            {
                if (!enabled)
                {
                    if (SoundManger.instance != null)
                    {
                        SoundManger.instance.PlayFX(SoundManger.instance.wrongClick);
                    }

                    StartCoroutine(MainMenu.TapZoomIN(cardsIcon, 20, null));
                    return;
                }

                selectedlevel = level;
                selectedLevelName = selectedlevel.levelName;
                // Clearing first is required because Dictionary.Add throws on a key already
                // present from an earlier selection.
                enabledModes.Clear();
                enabledModes.Add(GameMode.Robbery, EncryptedPlayerPrefs.GetInt(selectedLevelName + GameMode.Robbery));
                enabledModes.Add(GameMode.Defend, EncryptedPlayerPrefs.GetInt(selectedLevelName + GameMode.Defend));
                enabledModes.Add(GameMode.Attack, EncryptedPlayerPrefs.GetInt(selectedLevelName + GameMode.Attack));
                enabledModes.Add(GameMode.Survival, EncryptedPlayerPrefs.GetInt(selectedLevelName + GameMode.Survival));

                // Non-short-circuit & evaluates all four comparisons; the result is true only if
                // each flag is exactly 1.
                alldone = ( enabledModes[GameMode.Robbery] == 1
                          & enabledModes[GameMode.Defend] == 1
                          & enabledModes[GameMode.Attack] == 1
                          & enabledModes[GameMode.Survival] == 1 );

                // Recomputed on each selection so the cards fit the current screen size.
                CalcRects();

                Level.curentLevelNumber = selectedlevel.levelNumber;
            }
            // Card badge: a saved count n draws cardsIcons[n-1], shifted 5 * percent.x right. The
            // y shift reduces to height / 3, since percent.y cancels; a 90-high badge moves down
            // 30.
            int cardcount = EncryptedPlayerPrefs.GetInt(levels[i].levelName);
            if (cardcount > 0)
            {
                levelRect.width = cardsIcons[cardcount-1].width * scaleCoeff;
                levelRect.height = cardsIcons[cardcount-1].height * scaleCoeff;
                levelRect.x += 5 * percent.x;
                levelRect.y += levelRect.height * percent.y / (3 * percent.y);
                GUI.DrawTexture(levelRect, cardsIcons[cardcount-1]);
            }
        }
        // магазин

        float shopX = shopCoords.x;
        float shopY = shopCoords.y;

        Rect shopRect = new Rect(shopX, shopY, shopIcon.width * scaleCoeff, shopIcon.height * scaleCoeff);

        // The shop fades out with no delay, and only once the fade-in is done.
        if (MainMenu.Button(shopRect, shopIcon, true) && darkness.isFaded)
        {
            Darkness.instance.FadeOut(GameManager.Shop, 0f);
        }
    }

    void ShowSelectMode()
    {
        // When the lives window is open, labels are hidden and no cards are drawn.
        if (LivesEndWindow.isActive)
        {
            ToggleTexts(false);
            return;
        }
        ToggleTexts(true);

        var style = GUI.skin.GetStyle("Label");
        style.alignment = TextAnchor.UpperCenter;

        // робка - грабить
        bool completed = enabledModes[GameMode.Robbery] == 1;

        // A suit shows its face once that mode is completed and the card back otherwise, but
        // either is playable. A click counts only after the fade-in and when LifeTimeController
        // allows play.
        if (MainMenu.Button(this, clubsRect, (completed) ? clubs : cardback, null, false) && darkness.isFaded && LifeTimeController.IsAllowToPlay(true))
        {
            MakeSound();

            Game.gameMode = GameMode.Robbery;
            // After the 1.5 s fade, StartLevel runs with the gameMode set just above.
            Darkness.instance.FadeOut(StartLevel, 1.5f);
        }

        // бубна - защита
        completed = enabledModes[GameMode.Defend] == 1;

        if (MainMenu.Button(this, diamondsRect, (completed) ? diamonds : cardback, null, false) && darkness.isFaded && LifeTimeController.IsAllowToPlay(true))
        {
            MakeSound();

            Game.gameMode = GameMode.Defend;
            Darkness.instance.FadeOut(StartLevel, 1.5f);
        }

        // пика - аттака
        completed = enabledModes[GameMode.Attack] == 1;

        if (MainMenu.Button(this, spadesRect, (completed) ? spades : cardback, null, false) && darkness.isFaded && LifeTimeController.IsAllowToPlay(true))
        {
            MakeSound();

            Game.gameMode = GameMode.Attack;
            Darkness.instance.FadeOut(StartLevel, 1.5f);
        }

        // чирва - выживание
        completed = enabledModes[GameMode.Survival] == 1;

        if (MainMenu.Button(this, heartsRect, (completed) ? hearts : cardback, null, false) && darkness.isFaded && LifeTimeController.IsAllowToPlay(true))
        {
            MakeSound();

            Game.gameMode = GameMode.Survival;
            Darkness.instance.FadeOut(StartLevel, 1.5f);
        }

        // жокер - бесконечный режим
        if (!alldone)
        {
            // Until every mode is done, the joker is drawn greyed as a card back and only plays
            // the wrong-click sound.
            endleText.FontColor = Color.gray;

            GUI.color = Color.gray;

            if (MainMenu.Button(this, endlessRect, cardback, null, false))
            {
                if (SoundManger.instance != null)
                {
                    SoundManger.instance.PlayFX(SoundManger.instance.wrongClick);
                }
            }
        }
        else
        {
            endleText.FontColor = Color.white;
            if (MainMenu.Button(this, endlessRect, jocker, null, false) && darkness.isFaded && LifeTimeController.IsAllowToPlay(true))
            {
                MakeSound();

                Game.gameMode = GameMode.Endless;
                Darkness.instance.FadeOut(StartLevel, 1.5f);
            }
        }

        // Resets the tint so the grey does not carry into later GUI drawing.
        GUI.color = Color.white;

        style.alignment = TextAnchor.UpperLeft;

        // назад
        if (MainMenu.Button(this, mapbutRect, mapbutIcon, HideCards, true))
        {
            // HideCards is also passed to the button as a callback, and it is called again here
            // when the button reports a click.
            HideCards();
        }
    }

    void HideCards()
    {
        selectedlevel = null;
    }

    void MakeSound()
    {
        if (SoundManger.instance != null)
        {
            SoundManger.instance.StopMusic();
            SoundManger.instance.PlayFX(SoundManger.instance.enemy2Shot);
        }
    }

    void StartLevel()
    {
        // The life is deducted before the game starts, and only once the fade-out completes.
        LifeTimeController.ReduceLive();
        GameManager.StartNewGame(selectedLevelName);
    }

    void OnTimeout()
    {
        RefreshLives();
        // Refreshing lives and closing the mode cards on timeout returns the player to the map.
        HideCards();
    }

    /// <summary>
    /// Fits the background to cover the screen and crops the overflow equally on both sides. For
    /// example, a 960x640 texture on 1280x720 gives scale 1.333 and offset.y of -66.7. The
    /// coordinates below are in background-texture pixels, and levels needs at least five entries.
    /// </summary>
    private void CalcLevelButtonRects()
    {
        float texture_width = background.texture.width;
        float texture_height = background.texture.height;

        float textureAspect = texture_width / texture_height;
        float screenAspect = (float)Screen.width / Screen.height;

        Vector2 offset;
        if (screenAspect >= textureAspect)
        {
            scaleCoeff = Screen.width / texture_width;
            offset = new Vector2(0, -(texture_height * scaleCoeff - Screen.height) / 2);
        }
        else
        {
            scaleCoeff = Screen.height / texture_height;
            offset = new Vector2(-(texture_width * scaleCoeff - Screen.width) / 2, 0);
        }

        // Each level's top-left corner sits at fixed background-texture pixels mapped through the
        // fit above.
        levels[0].coords = new Vector2(90 * scaleCoeff + offset.x, 170 * scaleCoeff + offset.y);
        levels[1].coords = new Vector2(330 * scaleCoeff + offset.x, 170 * scaleCoeff + offset.y);
        levels[2].coords = new Vector2(150 * scaleCoeff + offset.x, 360 * scaleCoeff + offset.y);
        levels[3].coords = new Vector2(780 * scaleCoeff + offset.x, 340 * scaleCoeff + offset.y);
        levels[4].coords = new Vector2(680 * scaleCoeff + offset.x, 200 * scaleCoeff + offset.y);

        shopCoords = new Vector2(330 * scaleCoeff + offset.x, 340 * scaleCoeff + offset.y);
    }

    private void CalcTopButtons()
    {
        // Pinned 1% in from the left, with its top at 99% of screen height. The stored inset size
        // is reused, so running this twice compounds the _percent scaling.
        cardsIcon.pixelInset = new Rect(Screen.width * 0.01f, Screen.height * 0.99f - cardsIcon.pixelInset.height * _percent, cardsIcon.pixelInset.width * _percent, cardsIcon.pixelInset.height * _percent);
    }
}
