// Stand-in for the platform achievements service (Google Play Games): logs each unlock instead of sending it.
using UnityEngine;

public static class AchievementController
{
    public static string cityIsYours = "cityIsYours";
    public static string godFather = "godFather";
    public static string bomberMan = "bomberMan";
    public static string rich = "rich";
    public static string killingMachine = "killingMachine";

    public static void UnlockAchievement(string id)
    {
        Debug.Log("AchievementController.UnlockAchievement(" + id + ")");
    }
}
