/*
 * Builds and runs the results screen shown after a mission. Start reads the round's kills, loot,
 * money and experience from static game state and encrypted prefs, adds the kills to stored
 * totals, and scales the GUITextures from a 480-pixel-wide baseline. Endless runs take an early
 * branch that shows a score (kills times played seconds) and a leaderboard button, and it skips
 * all experience work. Other modes fill their texts in Calculate and start FillTheBar, which
 * animates the gained experience, writes any level-ups to prefs and then clears the pending gain
 * in DoneFilling. Update ignores the buttons until the fade-in has finished and no fill is
 * running, and each accepted press fades out to a scene callback.
 */
using UnityEngine;
using System.Collections;


class StatisticScreen: BaseGUI{

	public Texture clubs;
	public Texture diamonds;
	public Texture hearts;
	public Texture spades;
	
	public GUITexture replayShareButton;
	
	public GUITexture gameover;
	public GUITexture mapbutton;
	public GUITexture retrybutton;
    public GUITexture nextbutton;

    public GUITexture equal1;
    public GUITexture equal2;
    public GUITexture equal3;

    public GUITexture expBar;
    public GUITexture card;
	public GUITexture expramka;
    public GUITexture levelUp;
    public GUITexture bagicon;
	public GUITexture looticon;
	public GUITexture caricon;
	public GUITexture plusicon;
    public GUITexture plus11;
    public GUITexture plus12;
	
	public GUITexture leaderBoardGT;
	public Texture leaderBoardEn;
	public Texture leaderBoardRus;
	public Texture leaderBoardKO;
	public Texture leaderBoardTW;
	
	public AudioSource levelingSound;

    public GUIText totaltxt;
    public GUIText[] texts;
    public GUIText money_xp;

    public SysFontText lvcompleted;
    public SysFontText total;
	public SysFontText totaltxttxt;
	public SysFontText killstxt;
	public SysFontText tasktxt;
    public SysFontText loot_got;
    public SysFontText cost1;
    public SysFontText total1;
    public SysFontText total2;
    public SysFontText totalExp;
    public SysFontText l1;
    public SysFontText l2;
    public SysFontText got1;
    public SysFontText got2;
    public SysFontText txt1;
	
	private MyRect nextRect;
	private MyRect retrRect;
	private MyRect quitRect;  
	private Rect clo;
    private Vector2 resolution;
    private Vector2 percent;
    private Darkness darkness;
    
    private int quoteNumber;
    private float healthBarWidth;
    
    private bool waslevelup;
    private bool filling;
    
    /// <summary>
    /// Set in Start to Screen.width / 480 and read by AdjustResolution, so it must be assigned
    /// before any AdjustResolution call.
    /// </summary>
    private static float _percent;
    
    public Font jpfont, kofont, twfont;
    
    public GUIText totalText;
    public Texture2D maprus, retryrus, nextrus;
    
    /// <summary>
    /// Becomes true on the first touch that begins. From then on, FillTheBar stops yielding between
    /// steps, so the remaining fill completes within the same frame.
    /// </summary>
    private bool toched;

    /// <summary>
    /// Stored experience within the current level. FillTheBar lowers it by each threshold it
    /// crosses and writes it back to "playerExp".
    /// </summary>
    private int totalPlayerExp;
    private int needExp;

    private static string greeAppId = "YOUR_GREE_APP_ID";
    /// <summary>
    /// Latch shared by all buttons. While it is set, every CheckButtonTouch returns false, and the
    /// tap-zoom callback clears it.
    /// </summary>
    private bool backButtonDown;
    /// <summary>
    /// Random.value is in [0,1], so an ad is attempted on roughly half of the presses of the next
    /// button.
    /// </summary>
    private void ShowAD(){
        if (Random.value > 0.5f)
            AdMobController.TryShow();
    }
    
    private void Start () {
        
        GameManager.isPlaying = false;
        LifeTimeController.FixTime();
        
        // Clears the listeners before ShowLeaders is registered below, so a revisit does not leave
        // a second registration behind.
        EventManager.ClearManager();
        Destroy(replayShareButton.gameObject);
        
        if(Localizer.Instance.isrus){
            mapbutton.texture = maprus;
            retrybutton.texture = retryrus;
            nextbutton.texture = nextrus;
			
			totaltxttxt.Text = Localizer.Instance.TotalMoney();
			killstxt.Text = Localizer.Instance.Kills();
			tasktxt.Text = Localizer.Instance.Task();
        }
		
		resolution = new Vector2(Screen.width, Screen.height);
        percent = new Vector2(resolution.x/960.0f, resolution.y/640.0f);
            
        // Experience gained this round that has not been animated yet. FillTheBar subtracts it
        // from the stored total to find where the bar starts, and DoneFilling resets it to 0.
        Game.gotExp = EncryptedPlayerPrefs.GetInt("playerGotExp", 0);
		
		darkness = Darkness.instance;
        if(darkness != null)
            Darkness.instance.FadeIn();
			
		waslevelup = false;
        toched = false;

        if(SoundManger.instance != null) {
            SoundManger.instance.PlayMusic(SoundManger.instance.menuMusic);
        }
		
		// Runs on every Start, so each opening of this screen adds this round's kills to the
		// stored counters once.
		SendLeaderBoards();
		
		// For example, a 960-pixel-wide screen gives 2, which doubles every inset passed to
		// AdjustResolution below.
		_percent = Screen.width / 480.0f;
		
		AdjustResolution(mapbutton);
		AdjustResolution(plus11);
		AdjustResolution(plus12);
		AdjustResolution(retrybutton);
		AdjustResolution(nextbutton);
		AdjustResolution(expramka);
		AdjustResolution(looticon);
		AdjustResolution(equal1);
		AdjustResolution(equal2);
		AdjustResolution(plusicon);
		AdjustResolution(caricon);
		AdjustResolution(equal3);
		AdjustResolution(bagicon);
		AdjustResolution(levelUp);
		AdjustResolution(expBar);
		AdjustResolution(card);
		
        CalcBackgroundRect();
        
        CalcGameOverBackgroundRect();
        // Has to run after the retry and next buttons are scaled, because the frame is sized from
        // their scaled insets.
        CalcExpBarRect();
        CalcFonts();
		
        // Only a round the player survived gives a life back.
        if(!Game.playerWasDead)
            LifeTimeController.IncreaseLive();
        
        
        
        if(Game.playerWasDead || Game.gameMode == GameMode.Endless){
            background.enabled = false;
            gameover.enabled = true;
            lvcompleted.Text = Localizer.Instance.MissionFailed();
        }
        
        
        if(Game.gameMode == GameMode.Endless){
			EventManager.AddListener("ShowLeaders", ShowLeaders);

			if(Localizer.Instance.isrus){
				leaderBoardGT.texture = leaderBoardRus;
			}		
			if(Localizer.Instance.isko){
				leaderBoardGT.texture = leaderBoardKO;
			}			
			if(Localizer.Instance.istw){
				leaderBoardGT.texture = leaderBoardTW;
			}
			
			lvcompleted.transform.Translate(0, -0.02f, 0f);		
			// Two copies of the title text are made before it is hidden: go1 shows the score
			// number and go2 shows its caption, each moved below the original.
			GameObject go1 = Instantiate(lvcompleted.gameObject) as GameObject;
			go1.transform.Translate(0f, -0.21f, 0f);
    		SysFontText b1 = go1.GetComponent<SysFontText>();
			// Score is kills times played seconds, truncated. For example, 12 kills in 45.7 s
			// gives 548.4, which becomes 548. SendLeaderBoards reports the same formula.
			b1.Text = ((int)(RewardsController.totalKilledEnemies * Game.playedLevelTime)).ToString();
			GameObject go2 = Instantiate(lvcompleted.gameObject) as GameObject;
			go2.GetComponent<SysFontText>().Text =Localizer.Instance.Score();
			go2.transform.Translate(0f, -0.12f, 0f);
			
			lvcompleted.enabled = false;
			l1.enabled = l2.enabled = false;
			expBar.enabled = false;
			expramka.enabled = false;
			totalExp.gameObject.SetActive(false);
			bagicon.enabled = false;
			caricon.enabled = false;
			plusicon.enabled = false;
			got2.gameObject.SetActive(false);
			got1.gameObject.SetActive(false);
			plus11.enabled = false;
			plus12.enabled = false;
			money_xp.enabled = false;
			txt1.gameObject.SetActive(false);
			
			equal1.enabled = equal3.enabled = equal2.enabled = false;
			caricon.enabled = false;
			plusicon.enabled = false;
			looticon.enabled = false;
			bagicon.enabled = false;
			equal2.enabled = false;
            
            foreach(GUIText text in texts)
                text.enabled = false;
			
            equal3.enabled = true;
            total.gameObject.SetActive(true);
            totaltxt.enabled = true;
			totaltxt.text = Localizer.Instance.Kills();
            looticon.enabled = true;
            equal2.enabled = true;
            loot_got.Text = "x " + RewardsController.collectedLoots.ToString();
            total2.Text = "$ " + GameCalculator.GotMoney();
            total.Text = "$" + EncryptedPlayerPrefs.GetInt("playerMoney");
			cost1.gameObject.SetActive(false);
            
            card.enabled = false;
			
            // Leaves before Calculate and FillTheBar. Because of this, filling stays false and the
            // buttons respond as soon as the fade-in is done.
            return;
        }
		// The leaderboard button exists only for Endless, which has already returned above.
		leaderBoardGT.gameObject.SetActive(false);
        
        // Captured after CalcExpBarRect copied the frame rect into expBar, so this is the full bar
        // width. SetExpBar scales from it, so it must be read before the first SetExpBar call.
        healthBarWidth = expBar.pixelInset.width;
        
        Calculate();
        
        if(Game.playerWasDead || Timer.isTimeFinished)
            lvcompleted.Text = Localizer.Instance.MissionFailed();
        else
            lvcompleted.Text = Localizer.Instance.MisionColmpleted();
        
        // The suit card is shown only when a card was gained and the mission was completed. In
        // that case the title moves up 0.18 to make room for it. Otherwise the title moves down
        // 0.14 and the card is hidden.
        if(Game.gainedCard && Game.isMissionComplited){
            lvcompleted.transform.position += Vector3.up * 0.18f;
            lvcompleted.Text = Localizer.Instance.GotAce();
            switch (Game.gameMode)
            {
                case GameMode.Survival:
                card.texture = spades;
                    break;
                case GameMode.Robbery:
                card.texture = clubs;
                    break;
                case GameMode.Attack:
                card.texture = hearts;
                    break;
                case GameMode.Defend:
                card.texture = diamonds;
                    break;
            }
        }
        else{
            card.enabled = false;
            lvcompleted.transform.position -= new Vector3(0, 0.14f, 0);
        }
        
        StartCoroutine( FillTheBar() );
    }
	
	
	
	#region New Leader

	/// <summary>
	/// Draws only in Endless. The label's inline hex codes switch between red and white around the
	/// kill count and the seconds, inside a 400x100 rect placed 365 px from the right edge and 18%
	/// down the screen.
	/// </summary>
	void OnGUI(){		
		
		if(Game.gameMode != GameMode.Endless){
			return;
		}
		
		Rect timerPos = new Rect(Screen.width-365, Screen.height * 0.18f, 400, 100);
		string s = "#FF0000FF"+RewardsController.totalKilledEnemies+"#FFFFFFFF kills x #FF0000FF";
		s += " "+(int)Game.playedLevelTime + "#FFFFFFFF time";
		FancyLabelClass.FancyLabel(timerPos, (s), jpfont, jpfont, jpfont, TextAlignment.Center);
	}

	/// <summary>
	/// Invoked through EventManager when the leaderboard button is pressed. Level numbers 1 to 5
	/// each pick their own board, and any other number keeps the first board.
	/// </summary>
	void ShowLeaders(){

		var myLeaderboard = LeaderboardController.gasEndlessScore;
		
		switch (Level.curentLevelNumber){
		case 1:
			myLeaderboard = LeaderboardController.gasEndlessScore;
			break;
		case 2:
			myLeaderboard = LeaderboardController.slumsEndlessScore;
			break;
		case 3:
			myLeaderboard = LeaderboardController.portEndlessScore;
			break;
		case 4:
			myLeaderboard = LeaderboardController.mansionEndlessScore;
			break;
		case 5:
			myLeaderboard = LeaderboardController.bankEndlessScore;
			break;
		}

		LeaderboardController.ShowLeaderBoardScores(myLeaderboard);
    }

	/// <summary>
	/// Adds the round's kills to a per-level counter keyed by the selected level name plus "Kills",
	/// and also to an overall counter. For example, stored 40 plus 12 kills saves 52. Scores are
	/// reported only on iPhone, and the Endless score only when the round was not a tutorial.
	/// </summary>
	static void SendLeaderBoards(){
		int killed = RewardsController.totalKilledEnemies;

		//Kills for level
		var levelKills = EncryptedPlayerPrefs.GetInt(SelectLevelScreen.selectedLevelName + "Kills", 0);
		levelKills += killed;
		EncryptedPlayerPrefs.SetInt(SelectLevelScreen.selectedLevelName + "Kills", levelKills);

		//All kills
		var totalKills = EncryptedPlayerPrefs.GetInt("TotalKills", 0);
		totalKills += killed;
		EncryptedPlayerPrefs.SetInt("TotalKills", totalKills);

		
		if (Application.platform == RuntimePlatform.IPhonePlayer){
			LeaderboardController.ReportLeaderboardScore(LeaderboardController.totalKills, totalKills);
		}
		
		int score = (int)(RewardsController.totalKilledEnemies * Game.playedLevelTime);
		var myLeaderboard = LeaderboardController.gasEndlessScore;

		
		if(Game.wastutorial == false && Game.gameMode == GameMode.Endless){

			switch (Level.curentLevelNumber){
			case 1:
				myLeaderboard = LeaderboardController.gasEndlessScore;
				break;
			case 2:
				myLeaderboard = LeaderboardController.slumsEndlessScore;
				break;
			case 3:
				myLeaderboard = LeaderboardController.portEndlessScore;
				break;
			case 4:
				myLeaderboard = LeaderboardController.mansionEndlessScore;
				break;
			case 5:
				myLeaderboard = LeaderboardController.bankEndlessScore;
				break;
			}

			
			if (Application.platform == RuntimePlatform.IPhonePlayer){
				LeaderboardController.ReportLeaderboardScore(myLeaderboard, score);
			}
		}

	}
	#endregion
	
	

	
	
    /// <summary>
    /// Multiplies position and size alike. For example, inset (10,20,64,32) with _percent 2 becomes
    /// (20,40,128,64). A second call on the same texture would scale it again.
    /// </summary>
    private static void AdjustResolution(GUITexture obj){
		obj.pixelInset = new Rect(obj.pixelInset.x *_percent, obj.pixelInset.y *_percent,
								  obj.pixelInset.width *_percent, obj.pixelInset.height *_percent);
	}
    
    /// <summary>
    /// Fills the result texts for non-Endless modes. Mode-specific icons come from the switch, and
    /// a failed mission then hides the bag and collected-item count whatever the mode set.
    /// </summary>
    private void Calculate(){
    
        txt1.Text = string.Empty;
        
        cost1.Text = "x " + RewardsController.totalKilledEnemies.ToString();
        
        got1.Text = RewardsController.totalKilledEnemies.ToString();
        
        total1.Text = GameCalculator.GotExp() + "xp";
        
        got1.gameObject.SetActive(false);
        plus11.enabled = false;
        plus12.enabled = false;
        money_xp.enabled = false;
        
        loot_got.Text = "x " + RewardsController.collectedLoots;
        
        if(Game.isMissionComplited){
            txt1.Text = Localizer.Instance.Task() + "   ";
            plus11.enabled = true;
            got1.gameObject.SetActive(true);
            // Shown reward is the money divided by 10, rounded, plus 100. For example, GotMoney
            // 1234 gives 123 + 100 = 223.
            got1.Text = (Mathf.RoundToInt(GameCalculator.GotMoney() / 10.0f) + 100).ToString();
        }
        
        switch (Game.gameMode)
        {
            case GameMode.Survival:
                bagicon.enabled = false;
                caricon.enabled = false;
                plusicon.enabled = false;
                got2.gameObject.SetActive(false);
                total2.Text = "$" + GameCalculator.GotMoney();
                break;
            case GameMode.Robbery:
                bagicon.enabled = true;
                caricon.enabled = false;
                got2.Text = "x " + Game.moneyCollected;
                total2.Text = "$" + GameCalculator.GotMoney();
                break;
            case GameMode.Attack:
                bagicon.enabled = false;
                caricon.enabled = true;
                got2.Text = "x " + ((RewardsController.isTruckDestroyed)?"1" : "0");
                total2.Text = "$" + GameCalculator.GotMoney();
                break;
            // Defend does not touch caricon or plusicon, so they keep their scene state unless the
            // failed-mission branch below hides plusicon.
            case GameMode.Defend:
                bagicon.enabled = true;
                got2.Text = "x " + Game.moneyCollected;
                total2.Text = "$" + GameCalculator.GotMoney();
                break;
        }
        
        
        if(Game.isMissionComplited){
            // Same rounding as got1 but without the 100. For example, 1234 gives 123.
            money_xp.text = Mathf.RoundToInt(GameCalculator.GotMoney() / 10.0f).ToString();
        }
        else{
            lvcompleted.Text = Localizer.Instance.MissionFailed();
            bagicon.enabled = false;
            got2.gameObject.SetActive(false);
            plusicon.enabled = false;
        }
            
        total.Text = "$" + EncryptedPlayerPrefs.GetInt("playerMoney");
    }
    
    #region Coroutines
    /// <summary>
    /// Animates the experience bar from the pre-round value to the stored total, crossing as many
    /// level thresholds as needed. GameCalculator.level[n] is the experience needed to leave level
    /// n, and a level equal to the array length means maximum.
    /// </summary>
    private IEnumerator FillTheBar(){
        
        filling = true;
        int hasBars = EncryptedPlayerPrefs.GetInt("playerExpPoints", 0);
        int level = EncryptedPlayerPrefs.GetInt("playerLevel", 1);
        
        if(level == GameCalculator.level.Length){
            totalExp.Text = Localizer.Instance.Maximum(); 
            filling = false;
            
            l1.enabled = l2.enabled = false;
            // At maximum no animation runs, and filling is cleared here directly instead of
            // through DoneFilling.
            yield break;
        }
        
        l1.Text = "L" + level;
        l2.Text = "L" + (level+1);
        
        if(level == GameCalculator.level.Length - 1)
            l2.Text = "max";
        
        totalPlayerExp = EncryptedPlayerPrefs.GetInt("playerExp", 0);
        needExp = GameCalculator.level[level];
        
        // Starting point of the bar. For example, playerExp 130 with gotExp 50 and a need of 100
        // gives wasexp 80, so the bar starts at 80%.
        int wasexp = totalPlayerExp - Game.gotExp;
        
        totalExp.Text = wasexp + " / " + needExp;
        
        float levelCurentPercent = wasexp / (float)needExp;
		
        SetExpBar(levelCurentPercent);
        
        // Holds the animation until the fade-in has finished.
        while(!darkness.isFaded)
            yield return null;
        
        yield return new WaitForSeconds(1.0f);
        
        levelingSound.Play();
        
        int newscale = wasexp;
        
        float step = 0;
        float speed = 0.25f;
        
        int sub = 0;
        int totalexp = totalPlayerExp;
        
        while(true){
            
            totalExp.Text = newscale + " / " + needExp;
            
            // SmoothStep eases from wasexp to the original total as step goes from 0 to 1, which
            // takes about 4 s at speed 0.25. Subtracting sub, the sum of thresholds already
            // crossed, turns that into progress within the current level.
            newscale = (int)Mathf.SmoothStep(wasexp, totalexp, step) - sub;          
            step += Time.deltaTime * speed;
            
            levelCurentPercent = newscale / (float)needExp;      
            SetExpBar(levelCurentPercent);
            
            // Continuing the example: when the eased value reaches 100, the level goes up, sub
            // becomes 100 and playerExp is saved as 30. The bar then restarts at 0 against the
            // next threshold until the eased value reaches 130.
            if(newscale >= needExp){
                
                if(SoundManger.instance)
                    SoundManger.instance.PlayFX(SoundManger.instance.levelup);
                
                sub += needExp;
                
                level++;
                hasBars++;
                
                waslevelup = true;
                
                levelUp.enabled = true;
                // The level-up badge fades from alpha 1 to 0 over 1.5 s while scaling up from zero
                // size.
                StartCoroutine(  Fade.use.Alpha(levelUp, 1, 0, 1.5f) );
                StartCoroutine_Auto(  Mathfx.ScaleFrom(levelUp.transform, new Vector3(0, 0, 1), new Vector3(3, 1.5f, 1), 5)  );
                
                // Level and remaining experience are saved as each threshold is crossed, so the
                // progress is already stored even if the screen is left mid-animation.
                EncryptedPlayerPrefs.SetInt("playerExpPoints", hasBars);
                
                EncryptedPlayerPrefs.SetInt("playerLevel", level);
                
                totalPlayerExp -= needExp;
                
                EncryptedPlayerPrefs.SetInt("playerExp", totalPlayerExp);
                
                if(level == GameCalculator.level.Length){
                    totalExp.Text = Localizer.Instance.Maximum(); 
                    l1.enabled = l2.enabled = false;
                    DoneFilling();
                    yield break;
                }
                
                l1.Text = "L" + level;
                l2.Text = "L" + (level+1);
                
                if(level == GameCalculator.level.Length - 1)
                    l2.Text = "max";
                
                
                // Restarts the bar at the new level. The check below compares against what remains
                // after sub.
                newscale = 0;
                needExp = GameCalculator.level[level];
            }
            totalExp.Text = newscale + " / " + needExp;
            
            // Done once the in-level progress reaches the total minus all crossed thresholds,
            // which is 30 in the example.
            if(newscale >= totalexp - sub){
                DoneFilling();
                yield break;
            }
            
            if(!toched)
                yield return null;
            
        } // while
        
    }
    
    /// <summary>
    /// Stops the sound, zeroes the pending gain in memory and in prefs so a later visit does not
    /// replay it, and sets filling to false, which lets Update accept button touches.
    /// </summary>
    private void DoneFilling(){
         levelingSound.Stop();
        Game.gotExp = 0;
        EncryptedPlayerPrefs.SetInt("playerGotExp", Game.gotExp);
        filling = false;
        
        GoogleAnalytics.LogEvent("Player has money","Money","$" + EncryptedPlayerPrefs.GetInt("playerMoney"));
    }
    #endregion
    
    /// <summary>
    /// The value is clamped to [0,1] before it scales the width. For example, a full width of 300
    /// at 0.8 gives 240 px, and 1.3 gives the full 300.
    /// </summary>
    public void SetExpBar (float perc) {
        perc = Mathf.Clamp01(perc);
        expBar.pixelInset = new Rect(expBar.pixelInset.x, expBar.pixelInset.y, healthBarWidth * perc, expBar.pixelInset.height);
    }
    
    private void Update(){
        
        // Escape leaves to level selection with a 1.5 s fade, unless the lives window is open.
        if(Input.GetKeyDown(KeyCode.Escape) && !LivesEndWindow.isActive){
            darkness.FadeOut( new Callback(GameManager.SelectLevel), 1.5f );
        }
        
        // Keeps the position of the last touch that began this frame. With no such touch, it stays
        // at the zero vector.
        Vector2 touchPos = Vector2.zero;
        for(int i = 0; i < Input.touchCount; i++){
            Touch touch = Input.GetTouch(i);
            if(touch.phase == TouchPhase.Began){	
                toched = true;
                touchPos = touch.position;
            }
        }
        
        if(darkness.isFaded && !filling && !LivesEndWindow.isActive){
            
            if(CheckButtonTouch( mapbutton, touchPos )){
                darkness.FadeOut( new Callback(GameManager.SelectLevel) );  
            }
            
            if(CheckButtonTouch( retrybutton, touchPos )){
                // A life is spent before the allowance check, and the replay starts only if that
                // check passes.
                LifeTimeController.ReduceLive();
                if(LifeTimeController.IsAllowToPlay(true))
                    darkness.FadeOut( new Callback(GameManager.ReplayScene) );  
            }
            
            if(CheckButtonTouch( nextbutton, touchPos )){
                ShowAD();
                
                // Goes to the levelling screen if FillTheBar crossed a threshold this visit,
                // otherwise to the shop.
                darkness.FadeOut( (waslevelup) ? new Callback(GameManager.Levelling) :new Callback(GameManager.Shop) );			
			}
            
            // Hidden outside Endless, where HitTest never hits it.
            if(CheckButtonTouch( leaderBoardGT, touchPos )){
                EventManager.Invoke("ShowLeaders");
            }
        }
    }
    
    /// <summary>
    /// Accepts at most one press until the tap-zoom animation ends. Because the latch is set on the
    /// first hit, buttons checked later in the same Update return false.
    /// </summary>
    private bool CheckButtonTouch(GUITexture button, Vector3 touchPos){
        if(!backButtonDown){
            backButtonDown = button.HitTest(touchPos);
                
            if(backButtonDown){
                if(SoundManger.instance != null)
					SoundManger.instance.PlayFX( SoundManger.instance.menuClick );
			
				StartCoroutine_Auto( MainMenu.TapZoomIN(button, 30f, delegate
				{ 	
					backButtonDown = false; 
				}) );
                return true;
            }
            else
                return false;
        }
        else
            return false;
    }
    
    /// <summary>
    /// Scales the game-over texture to cover the screen while keeping its aspect ratio, and centres
    /// the overflow. For example, a 1024x512 texture on a 960x640 screen scales by 640/512 = 1.25
    /// to 1280 wide, giving the rect (-160, 0, 1280, 640).
    /// </summary>
    private void CalcGameOverBackgroundRect(){
        
        float texWidth =  gameover.texture.width;
        float texHeight =  gameover.texture.height;
        
        float texAspect = texWidth / texHeight;
        
        float screenAspect = (float)Screen.width / Screen.height;
        
        Rect gameoverrect;
        
        if(screenAspect < texAspect){
            float texproportion = Screen.height / texHeight;        
            float destroyedpart = (texproportion * texWidth - Screen.width) / 2;        
            gameoverrect = new Rect(-destroyedpart, 0, (texproportion * texWidth), Screen.height);           
        }
        else{
            float texproportion = Screen.width / texWidth;
            float destroyedpart = (texproportion * texHeight - Screen.height) / 2;
            gameoverrect = new Rect(0, -destroyedpart, Screen.width, texproportion * texHeight);
        }

        gameover.pixelInset = gameoverrect;
    }
    
    /// <summary>
    /// Sizes the experience frame in pixels, from the retry button's left edge (viewport x times
    /// screen width plus inset x) to the next button's right edge. It sits at 58% of the screen
    /// height and is 7.2% tall, and the bar copies the frame's rect.
    /// </summary>
    private void CalcExpBarRect(){
        
        expramka.transform.position = new Vector3(0, 0, 4);
        
        float width = ((nextbutton.transform.position.x * Screen.width) + nextbutton.pixelInset.x + nextbutton.pixelInset.width) - ((retrybutton.transform.position.x * Screen.width) + retrybutton.pixelInset.x);
        float height = Screen.height * 0.072f;
        expramka.pixelInset = new Rect( (retrybutton.transform.position.x * Screen.width) + retrybutton.pixelInset.x , Screen.height * 0.58f, width, height);
        
        expBar.transform.localPosition = new Vector3(0, 0, 1);
        expBar.pixelInset = expramka.pixelInset;

        
    }
    
    private void CalcFonts(){
        totaltxt.material.color = Color.gray;
    }
}
