/// <summary>
/// Shared by primary guns (Weapon) and secondary items (ExtraWeapon).
/// </summary>
public interface IWeapon
{
    string weaponID { get; }
    int price { get; }
}
