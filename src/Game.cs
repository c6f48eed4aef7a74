using UnityEngine;

/// <summary>
/// State of the running level. Ends the level on the first frame it is done or the player is dead,
/// then shows the results screen.
/// </summary>
public class Game : MonoBehaviour
{
    // Seconds between the end of the level and the results screen.
    const float resultsDelay = 2f;

    public static Game instance;
    public static GameMode gameMode;
    public static bool c4planted;
    public static bool justExitedFromPause;
    public static int gotExp;
    public static bool playerWasDead;
    public static bool gainedCard;
    public static bool isMissionComplited;
    public static float playedLevelTime;
    public static bool wastutorial;
    public static int moneyCollected;

    public bool levelIsDone;
    public bool playerIsDead;
    public bool pause;

    bool ended;

    void Awake()
    {
        instance = this;

        // Per-run statics start clean before any other Start runs.
        playedLevelTime = 0;
        moneyCollected = 0;
        playerWasDead = false;
        gainedCard = false;
        isMissionComplited = false;
        c4planted = false;
        justExitedFromPause = false;
        Timer.isTimeFinished = false;
        RewardsController.collectedLoots = 0;
        RewardsController.totalKilledEnemies = 0;
        RewardsController.isTruckDestroyed = false;
    }

    void Start()
    {
        EventManager.Invoke("GameStarted");
    }

    void Update()
    {
        if (ended) return;

        if (levelIsDone || playerIsDead)
        {
            EndLevel();
            return;
        }
        playedLevelTime += Time.deltaTime;
    }

    void EndLevel()
    {
        ended = true;
        playerWasDead = playerIsDead;
        // A timer that ran out is a failed mission, as on the results screen.
        isMissionComplited = levelIsDone && !playerIsDead && !Timer.isTimeFinished;
        EventManager.Invoke("GameOver");
        Invoke("ShowResults", resultsDelay);
    }

    void ShowResults()
    {
        GameManager.Statistics();
    }

    void OnApplicationPause(bool paused)
    {
        pause = paused;
        Time.timeScale = paused ? 0 : 1;
        EventManager.Invoke("FreezGame", paused);
        EventManager.Invoke("Pause", paused);
        // After the events: the weapons' StopShoot on "FreezGame" clears it.
        if (!paused) justExitedFromPause = true;
    }
}
