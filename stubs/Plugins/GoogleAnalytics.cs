// Stand-in for the analytics service plugin: logs each event instead of sending it.
using UnityEngine;

public static class GoogleAnalytics
{
    public static void LogEvent(string category, string action, string label)
    {
        Debug.Log("GoogleAnalytics.LogEvent(" + category + ", " + action + ", " + label + ")");
    }
}
