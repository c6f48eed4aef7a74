using UnityEngine;

/// <summary>
/// Counts the run (Game resets the counters when a level loads) and stores the rewards at game
/// over.
/// </summary>
public class RewardsController : MonoBehaviour
{
    public static int collectedLoots;
    public static int totalKilledEnemies;
    public static bool isTruckDestroyed;

    void Awake()
    {
        EventManager.AddListener("EnemyKilled", new EventHandlerArg(OnEnemyKilled));
        EventManager.AddListener("GameOver", new EventHandler(OnGameOver));
    }

    void OnEnemyKilled(object type)
    {
        totalKilledEnemies++;
    }

    void OnGameOver()
    {
        int money = GameCalculator.GotMoney();
        int exp = GameCalculator.GotExp();
        EncryptedPlayerPrefs.SetInt("playerMoney", EncryptedPlayerPrefs.GetInt("playerMoney", 0) + money);
        EncryptedPlayerPrefs.SetInt("playerExp", EncryptedPlayerPrefs.GetInt("playerExp", 0) + exp);
        EncryptedPlayerPrefs.SetInt("playerGotExp", exp);

        // Endless has no card. Each of the four card modes gives its card once per level.
        if (!Game.isMissionComplited || Game.gameMode == GameMode.Endless) return;

        string levelName = SelectLevelScreen.selectedLevelName;
        string modeKey = levelName + Game.gameMode;
        if (EncryptedPlayerPrefs.GetInt(modeKey, 0) == 1) return;

        EncryptedPlayerPrefs.SetInt(modeKey, 1);
        EncryptedPlayerPrefs.SetInt(levelName, EncryptedPlayerPrefs.GetInt(levelName, 0) + 1);
        Game.gainedCard = true;
    }

    void OnDestroy()
    {
        EventManager.RemoveListener("EnemyKilled", new EventHandlerArg(OnEnemyKilled));
        EventManager.RemoveListener("GameOver", new EventHandler(OnGameOver));
    }
}
