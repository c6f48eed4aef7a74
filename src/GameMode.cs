/// <summary>
/// Member names are persisted: prefs keys are built as levelName + mode, e.g. "gasRobbery".
/// </summary>
public enum GameMode
{
    Robbery,
    Defend,
    Attack,
    Survival,
    Endless,
    SelfDefence
}
