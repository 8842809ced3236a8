/// <summary>
/// The five upgrades of the main menu. The values 0..4 are compared with MainView's AdIndex, so
/// keep this order.
/// </summary>
public enum UpgradeType
{
    Speed = 0,
    Power = 1,
    Time = 2,
    Coin = 3,
    OffTime = 4,
}
