/// <summary>
/// Power-ups; each value is the item's Id in the item table.
/// </summary>
public enum ItemType
{
    None = 0,
    Follow = 1,
    Scattering = 2,
    Ice = 3,
    Wingman = 4,
    Suction = 5,
}
