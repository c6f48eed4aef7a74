using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level table, player upgrades and the rewards of a run.
/// </summary>
public static class GameCalculator
{
    // Each player level above the first adds this percentage to health, speed, fire rate and damage.
    const int upgradePercentPerLevel = 5;

    const int moneyPerKill = 10;
    const int moneyPerLoot = 50;
    const int moneyPerBag = 100;
    const int moneyForTruck = 300;
    const int expPerKill = 5;
    // A completed mission earns a tenth of the run's money plus this, as the results screen shows.
    const int missionExpBonus = 100;

    /// <summary>
    /// Levels 1 to 5 of each mode, indexed [mode][levelNumber - 1].
    /// </summary>
    public static readonly Dictionary<GameMode, LevelParams[]> levels_params = new Dictionary<GameMode, LevelParams[]>
    {
        { GameMode.Robbery, new LevelParams[] { new LevelParams(180, 3), new LevelParams(200, 4), new LevelParams(220, 5), new LevelParams(240, 6), new LevelParams(260, 7) } },
        { GameMode.Defend, new LevelParams[] { new LevelParams(120, 3), new LevelParams(150, 4), new LevelParams(180, 5), new LevelParams(210, 6), new LevelParams(240, 7) } },
        { GameMode.Attack, new LevelParams[] { new LevelParams(150, 0), new LevelParams(170, 0), new LevelParams(190, 0), new LevelParams(210, 0), new LevelParams(240, 0) } },
        { GameMode.Survival, new LevelParams[] { new LevelParams(0, 0), new LevelParams(0, 0), new LevelParams(0, 0), new LevelParams(0, 0), new LevelParams(0, 0) } },
    };

    /// <summary>
    /// level[n] is the experience needed to go from player level n to n + 1; Length is the maximum
    /// level.
    /// </summary>
    public static readonly int[] level = { 0, 100, 200, 350, 500, 700, 950, 1250, 1600, 2000, 2500, 3100, 3800, 4600, 5500 };

    static float UpgradeFactor()
    {
        int playerLevel = EncryptedPlayerPrefs.GetInt("playerLevel", 1);
        return 1f + (playerLevel - 1) * upgradePercentPerLevel / 100f;
    }

    public static int PlayerHealth(int baseHealth)
    {
        return Mathf.RoundToInt(baseHealth * UpgradeFactor());
    }

    public static float PlayerSpeed(float baseSpeed)
    {
        return baseSpeed * UpgradeFactor();
    }

    public static int PlayerFireRate(int baseRate)
    {
        return Mathf.RoundToInt(baseRate * UpgradeFactor());
    }

    public static int PlayerDamage(int baseDamage)
    {
        return Mathf.RoundToInt(baseDamage * UpgradeFactor());
    }

    /// <summary>
    /// Money of this run: kills, loot picked up, bags brought to the base and the truck.
    /// </summary>
    public static int GotMoney()
    {
        int money = RewardsController.totalKilledEnemies * moneyPerKill
                  + RewardsController.collectedLoots * moneyPerLoot
                  + Game.moneyCollected * moneyPerBag;
        if (RewardsController.isTruckDestroyed) money += moneyForTruck;
        return money;
    }

    public static int GotExp()
    {
        int exp = RewardsController.totalKilledEnemies * expPerKill;
        if (Game.isMissionComplited) exp += Mathf.RoundToInt(GotMoney() / 10.0f) + missionExpBonus;
        return exp;
    }
}
