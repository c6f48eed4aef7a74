/*
 * Runs the mission clock and pushes minutes and seconds to the HUD once per second through
 * InvokeRepeating. Timed modes count down from the seconds configured for the current mode and
 * level, Endless counts up from zero, and Survival switches the component off in Awake. Counting
 * waits for the "GameStarted" event and pauses and resumes on "FreezGame". When a countdown
 * reaches 0:00, the static isTimeFinished flag is set and the level is marked done, and the
 * results screen reads that flag.
 */
using UnityEngine;

public class Timer : MonoBehaviour {
    
    private float startTime;
    private float curentTime;
    private float starttimer;
    
    private int min;
    private float sec;

    /// <summary>
    /// Set in Start: 0 means no timer, so StartTimer disables the component, and Endless uses -1 so
    /// that the zero check lets it start.
    /// </summary>
    private float modeDuration = 180f;
    private bool frozen;
	public static bool isTimeFinished;

    public static Timer instance = null;

    private void Awake (){
        instance = this;

        // No listeners are registered for Survival, so StartTimer is never reached.
        if(Game.gameMode == GameMode.Survival){
            enabled = false;
            HUDController.instance.HideTimer(true);
            return;
        }
        
        EventManager.AddListener("GameStarted", StartTimer);
        EventManager.AddListener("FreezGame", OnFreeze);
    }
    
    private void Start () {

		isTimeFinished = false;
        modeDuration = 0;
        if(Level.curentLevelNumber > 0 && Game.gameMode != GameMode.Endless){
            
            // Indexed by mode and by level number minus 1. For example, 150 s shows as min 2 and
            // sec 30.
            modeDuration = GameCalculator.levels_params[Game.gameMode][Level.curentLevelNumber-1].seconds;
        }
		
        min = (int)(modeDuration / 60);
        sec = modeDuration - (min * 60);
        
        if(Game.gameMode == GameMode.Endless){
			modeDuration = -1;
        }
		
        HUDController.instance.SetTime(min, (int)sec);
    }
    
    private void OnFreeze(object boolean){
        if((bool)boolean){
            // Only ticks that a pause stopped are restarted by the resume.
            frozen = frozen || IsInvoking();
            StopTimer();
        }
        else if(frozen){
            frozen = false;
            // Resumes from the time shown: StartTimer would count again from the full duration.
            InvokeRepeating(Game.gameMode == GameMode.Endless ? "CountUp" : "CountDown", 1, 1);
        }
    }
    
    private void StartTimer(){
        
        if(modeDuration == 0){
            enabled = false;
            return;
        }
        
        // Removed after the first start, so a repeated "GameStarted" does not restart the count.
        EventManager.RemoveListener("GameStarted", StartTimer);
        
        if(Game.gameMode == GameMode.Endless)
            StartCountUp();
        else
            StartCountDown();
    }
    
 	private void StartCountDown(){
        HUDController.instance.timerText.gameObject.SetActiveRecursively(true);
        
        min = (int)(modeDuration / 60);
        sec = modeDuration - (min * 60);
        
        InvokeRepeating("CountDown", 1, 1);
    }  
    
    private void StartCountUp(){
        HUDController.instance.timerText.gameObject.SetActiveRecursively(true);
        
        min = 0;
        sec = 0;
        
        InvokeRepeating("CountUp", 1, 1);
    }   
    
    public void StopTimer(){
        StopAllCoroutines();
        CancelInvoke();
    }
    
    /// <summary>
    /// In Attack mode, running out of time also marks the truck as destroyed.
    /// </summary>
    private void EndLevel(){
		isTimeFinished = true;
		
		if(Game.gameMode == GameMode.Attack)
			MoneyTruck.instance.destroyed = true;
		
        Game.instance.levelIsDone = true;
    }
    
    private void CountUp(){
        
        sec ++;
        
        // At 59 the increment gives 60, which rolls over to the next minute at 0.
        if(sec > 59){
            min++;
            sec = 0;
        }
        
        HUDController.instance.SetTime(min, (int)sec);
    }
    
    private void CountDown(){
        
        sec -= 1;
        
        // For example, 2:00 becomes 1:59. At 0:30 the clock turns yellow and pulses, at 0:15 it
        // turns red, and at 0:05 it switches to a faster pulse that replaces the earlier one.
        if(sec < 0){
            min--;
            sec = 59;
        }
        
        if(min < 0)
            return;
        
        if(min == 0){	
            
            if(sec == 30){
                StartCoroutine_Auto( HUDController.instance.PulseTimer(1) );
                HUDController.instance.timerText.material.color = Color.yellow;
                HUDController.instance.clock.color = Color.yellow;
            }
            if(sec == 15){
                HUDController.instance.timerText.material.color = Color.red;
                HUDController.instance.clock.color = Color.red;
            }
            if(sec == 5){
                StopAllCoroutines();
                HUDController.instance.timerText.material.color = Color.red;
                HUDController.instance.clock.color = Color.red;
                StartCoroutine_Auto( HUDController.instance.PulseTimer(0.5f) );
            }
            // At 0:00 both the ticks and the pulse stop, the last time is shown and the level
            // ends.
            if(sec == 0){
                StopAllCoroutines();
                CancelInvoke();

                HUDController.instance.SetTime(min, (int)sec);

                EndLevel();
                return;
            }
        }

        HUDController.instance.SetTime(min, (int)sec);
    }
    
    private void OnDestroy(){
        EventManager.RemoveListener("GameStarted", StartTimer);
    }
}
