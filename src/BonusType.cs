/// <summary>
/// Kinds of pickup; each value gets its own Bonus prefab per level.
/// </summary>
public enum BonusType
{
    health,
    invicible,
    speed,
    ammo,
    money,
    c4,
    senturygun,
    dynamite,
    grenade,
    mine,
    Repair
}
