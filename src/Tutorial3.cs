/// <summary>
/// Tutorial guide flags, driven by the guide arrow.
/// </summary>
public static class Tutorial3
{
    public static bool doimpulse;
    public static bool stopdoimpulse;
}
