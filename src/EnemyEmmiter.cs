/// <summary>
/// Survival wave counters: the level is complete once the last wave has started and no enemy is
/// left.
/// </summary>
public static class EnemyEmmiter
{
    public static int curentWave;
    public static int totalwaves;
}
