/// <summary>
/// The name a view is opened under in UIMgr; one view at a time per name.
/// </summary>
public enum ViewName
{
    Main,
    GamePlay,
    Pause,
    Relife,
    Result,
    OffLine,
    Skin,
    Weapon,
    Language,
    Gdpr,
}
