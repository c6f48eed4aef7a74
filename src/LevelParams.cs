/// <summary>
/// One level of one mode: its duration and the money bags to steal or defend.
/// </summary>
[System.Serializable]
public class LevelParams
{
    public int seconds;
    public int bags;

    public LevelParams(int seconds, int bags)
    {
        this.seconds = seconds;
        this.bags = bags;
    }
}
