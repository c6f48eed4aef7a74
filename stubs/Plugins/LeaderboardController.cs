// Stand-in for the platform leaderboard service (Game Center / Google Play Games): logs each report and request instead of sending it.
using UnityEngine;

public static class LeaderboardController
{
    public static string gasEndlessScore = "gasEndlessScore";
    public static string slumsEndlessScore = "slumsEndlessScore";
    public static string portEndlessScore = "portEndlessScore";
    public static string mansionEndlessScore = "mansionEndlessScore";
    public static string bankEndlessScore = "bankEndlessScore";
    public static string totalKills = "totalKills";

    public static void ReportLeaderboardScore(string id, int score)
    {
        Debug.Log("LeaderboardController.ReportLeaderboardScore(" + id + ", " + score + ")");
    }

    public static void ShowLeaderBoardScores(string id)
    {
        Debug.Log("LeaderboardController.ShowLeaderBoardScores(" + id + ")");
    }
}
