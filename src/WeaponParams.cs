/// <summary>
/// Carries one weapon's bought flag, marked serializable for Unity.
/// </summary>
[System.Serializable]
public class WeaponParams
{
    public bool isBought;
}
