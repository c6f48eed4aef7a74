using UnityEngine;

/// <summary>
/// Where stolen bags are brought. In Robbery the level is done once the level's bag count is in.
/// </summary>
public class Base : MonoBehaviour
{
    public static Base instance;
    /// <summary>
    /// Left at zero in the inspector, it is the base's own position.
    /// </summary>
    public Vector3 center;

    void Awake()
    {
        instance = this;
        if (center == Vector3.zero) center = transform.position;
    }

    public void AddBag(MoneyBag bag)
    {
        bag.isInGame = true;
    }

    public void BagReturned()
    {
        Game.moneyCollected++;

        if (Game.gameMode != GameMode.Robbery || Level.curentLevelNumber < 1) return;
        if (Game.moneyCollected >= GameCalculator.levels_params[Game.gameMode][Level.curentLevelNumber - 1].bags)
            Game.instance.levelIsDone = true;
    }
}
