public static class Level
{
    /// <summary>
    /// 1-based number of the level being played, set on the level map.
    /// </summary>
    public static int curentLevelNumber;
}
