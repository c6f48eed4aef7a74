/// <summary>
/// Unity layers referred to by name. Pickups sit on 16, which BonusManager checks for free spots
/// but no bullet mask hits.
/// </summary>
public enum Layer
{
    pickup = 16
}
