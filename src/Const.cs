/// <summary>
/// Sprite names of the coin and diamond values under Sprite/Coin/.
/// </summary>
public class Const
{
    public const string Coin_1 = "coin_1";
    public const string Coin_2 = "coin_2";
    public const string Coin_5 = "coin_5";
    public const string Coin_10 = "coin_10";
    public const string Diamond_20 = "diamond_20";
    public const string Diamond_50 = "diamond_50";
    public const string Diamond_100 = "diamond_100";
}
