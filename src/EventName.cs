/// <summary>
/// Every event the game raises through EventMgr. The first value is 1, because handlers such as
/// GameWall.UpdateBg and MainView.UpdateBgCallBack read id 0 as their own first draw.
/// </summary>
public enum EventName
{
    UpdateGameScore = 1,
    UpdateGameCoin,
    UpdateActionProgress,
    UpdateBullet,
    UpdateIce,
    UpdateBg,
    UpdatePlayer,
    UpdateLanguage,
    AdRequestCallBack,
    AdMoiveEnd,
    AdClose,
    BuySubscriptionSucess,
    AddLifeCallBack,
}
