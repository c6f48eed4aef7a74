using UnityEngine;

/// <summary>
/// Scene flow. The loaders are also used as fade-out callbacks.
/// </summary>
public static class GameManager
{
    public static bool isPlaying;

    public static void MainMenu()
    {
        Application.LoadLevel("MainMenu");
    }

    public static void Shop()
    {
        Application.LoadLevel("Shop");
    }

    public static void SelectLevel()
    {
        Application.LoadLevel("SelectLevel");
    }

    public static void Levelling()
    {
        Application.LoadLevel("Levelling");
    }

    /// <summary>
    /// The results screen.
    /// </summary>
    public static void Statistics()
    {
        Application.LoadLevel("Statistics");
    }

    public static void StartNewGame(string levelName)
    {
        SelectLevelScreen.selectedLevelName = levelName;
        isPlaying = true;
        Application.LoadLevel(levelName);
    }

    /// <summary>
    /// Plays the last chosen level again in the same mode.
    /// </summary>
    public static void ReplayScene()
    {
        StartNewGame(SelectLevelScreen.selectedLevelName);
    }
}
