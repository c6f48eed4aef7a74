/*
 * Each hit lowers health; the hit that reaches zero or below sets the truck flag that
 * GameCalculator.GotMoney rewards, and levelIsDone, which Game's Update turns into EndLevel.
 */
using UnityEngine;

/// <summary>
/// The Attack-mode target. Destroying it wins an Attack level.
/// </summary>
public class MoneyTruck : MonoBehaviour
{
    public static MoneyTruck instance;
    public int health = 100;
    public bool destroyed;

    void Awake()
    {
        instance = this;
    }

    public void MakeDamage(int damage)
    {
        // Hits after destruction are ignored, so health stays at zero and the flags are set only
        // once.
        if (destroyed) return;
        health -= damage;
        if (health > 0) return;

        health = 0;
        destroyed = true;
        RewardsController.isTruckDestroyed = true;
        if (Game.gameMode == GameMode.Attack)
            Game.instance.levelIsDone = true;
    }
}
