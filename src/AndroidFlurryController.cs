/*
 * Forwards analytics calls from Unity to Java methods on the current Android activity.
 * initAndroidPlugin must run first on Android, since every other method calls through the activity
 * object it stores.
 */
using UnityEngine;
public class AndroidFlurryController : MonoBehaviour
{
    private static AndroidJavaClass jc;
    private static AndroidJavaObject jo;

    private static string FlurryAPIKey = "YOUR_FLURRY_API_KEY"; //your Android API key in here

    public static void initAndroidPlugin()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On other platforms jo stays null.
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    public static void StartSession()
    {
        Debug.Log("Start Flurry session!");
        // The stored key is the only argument sent to the activity's Java method.
        jo.Call("FlurryStartSession", FlurryAPIKey);
    }

    public static void EndSession()
    {
        Debug.Log("End Flurry session!");
        jo.Call("FlurryEndSession");
    }

    public static void LogEvent(string eventId)
    {
        jo.Call("FlurryLogEvent", eventId);
    }

    public static void LogEventWithParam(string eventId, string key, string val)
    {
        jo.Call("FlurryLogEventWithParams", eventId, key, val);
    }
}
