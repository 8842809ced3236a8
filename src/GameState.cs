/// <summary>
/// States of GameMgr.m_GameState; every assignment runs the setter's side effects.
/// </summary>
public enum GameState
{
    Sucess,
    Begin,
    Ready,
    Gaming,
    Pause,
    Relive,
    Relife,
    Result,
}
