using UnityEngine;

/// <summary>
/// The scene's one start object: it builds every manager in order, then the game scene and the
/// main menu. Everything else reaches the managers through Singleton.Instance.
/// </summary>
public class Singleton : MonoBehaviour
{
    public static Singleton Instance;

    public EventMgr m_EventMgr;
    public GameDataMgr m_GameDataMgr;
    public GameLanguage m_GameLanguage;
    public TimeUtil m_TimeUtil;
    public MusicMgr m_MusicMgr;
    public AndroidMoble m_AndroidMoble;
    public GSdk m_GSdk;
    public UIMgr m_UIMgr;
    public GameMgr m_GameMgr;

    /// <summary>
    /// Order matters: each manager may read the ones made before it (the UI needs the saved data,
    /// GameMgr.Init needs the UI canvas, MainView needs the game's wall).
    /// </summary>
    private void Awake()
    {
        Instance = this;
        m_EventMgr = new EventMgr();
        m_GameDataMgr = new GameDataMgr();
        m_GameLanguage = new GameLanguage();
        m_TimeUtil = gameObject.AddComponent<TimeUtil>();
        m_MusicMgr = gameObject.AddComponent<MusicMgr>();
        m_AndroidMoble = new AndroidMoble();
        m_GSdk = gameObject.AddComponent<GSdk>();
        gameObject.AddComponent<IAPManager>();
        m_UIMgr = new UIMgr();
        m_UIMgr.Init();
        m_GameMgr = gameObject.AddComponent<GameMgr>();
        m_GameMgr.Init();
        m_GameMgr.m_GameState = GameState.Begin;
        m_UIMgr.Show(ViewName.Main, new MainView());
    }

    /// <summary>
    /// Going to the background mid-round is the only way into the pause screen. Any pause also
    /// saves the exit time for offline earnings.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (m_GameMgr.m_GameState == GameState.Gaming)
            {
                m_GameMgr.m_GameState = GameState.Pause;
            }
            m_GameDataMgr.SetOffLineCoin();
        }
    }

    private void OnApplicationQuit()
    {
        m_GameDataMgr.SetOffLineCoin();
    }
}
