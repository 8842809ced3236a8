/// <summary>
/// Tints a coin can take (CoinItem maps each to a Color).
/// </summary>
public enum CoinColor
{
    Yellow,
    Green,
    Blue,
    Purpl,
    Red,
}
