/// <summary>
/// How BulletControl fires: straight rows, a spread, or homing rounds.
/// </summary>
public enum BulletType
{
    Normal,
    Scattering,
    Follow,
}
