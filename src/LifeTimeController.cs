using System;
using UnityEngine;

/// <summary>
/// Lives in "PlayerLives" that come back one per interval of real time, counted from the moment
/// stored by FixTime (or by spending a life from a full set), up to maxLives.
/// </summary>
public static class LifeTimeController
{
    const int maxLives = 5;
    // Real seconds for one life to come back.
    const int secondsPerLife = 20 * 60;
    const string livesKey = "PlayerLives";
    // DateTime ticks (UTC) as a string: the moment counting starts.
    const string timeKey = "PlayerLivesTime";
    const string windowName = "LivesEndWindow";

    static int Lives
    {
        get { return EncryptedPlayerPrefs.GetInt(livesKey, maxLives); }
        set { EncryptedPlayerPrefs.SetInt(livesKey, Mathf.Clamp(value, 0, maxLives)); }
    }

    static void SetTime(long ticks)
    {
        EncryptedPlayerPrefs.SetString(timeKey, ticks.ToString());
    }

    /// <summary>
    /// Adds the lives earned since the stored time and keeps the part of an interval already
    /// waited. Always writes "PlayerLives", so a new player gets a full set.
    /// </summary>
    public static void CheckLifes()
    {
        int lives = Lives;
        long now = DateTime.UtcNow.Ticks;
        long since;
        if (lives >= maxLives || !long.TryParse(EncryptedPlayerPrefs.GetString(timeKey), out since) || since > now)
        {
            SetTime(now);
            Lives = lives;
            return;
        }
        long interval = TimeSpan.TicksPerSecond * secondsPerLife;
        long earned = (now - since) / interval;
        if (earned > 0)
        {
            lives = (int)Math.Min(maxLives, lives + earned);
            SetTime(lives >= maxLives ? now : since + earned * interval);
        }
        Lives = lives;
    }

    public static void FixTime()
    {
        CheckLifes();
        SetTime(DateTime.UtcNow.Ticks);
    }

    /// <summary>
    /// With no life left it opens the lives window (when asked) and refuses.
    /// </summary>
    public static bool IsAllowToPlay(bool showWindow)
    {
        CheckLifes();
        if (Lives > 0) return true;

        if (showWindow)
        {
            if (GameObject.Find(windowName) == null)
                new GameObject(windowName).AddComponent<LivesEndWindow>();
            LivesEndWindow.isActive = true;
        }
        return false;
    }

    public static void ReduceLive()
    {
        CheckLifes();
        int lives = Lives;
        // Spending from a full set starts the wait for the next life now.
        if (lives >= maxLives) SetTime(DateTime.UtcNow.Ticks);
        Lives = lives - 1;
    }

    public static void IncreaseLive()
    {
        Lives = Lives + 1;
    }
}
