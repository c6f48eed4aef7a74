// Stand-in for the AdMob interstitial service: logs the request and shows nothing.
using UnityEngine;

public static class AdMobController
{
    public static void TryShow()
    {
        Debug.Log("AdMobController.TryShow()");
    }
}
