/*
 * Runs one round of play. Init builds the game camera, canvas, wall, player and the enemy, bullet,
 * coin and item controllers, and keeps them in properties that other components reach through
 * Singleton.Instance.m_GameMgr. Assigning m_GameState runs that state's one-off effects at once
 * (views, resets, pausing), while Update and FixedUpdate poll the state each frame to move the
 * camera and tick the controllers. Ready and Relive each last a single frame before Update
 * switches to Gaming.
 */
using UnityEngine;
using UnityEngine.UI;
using EZCameraShake;

public class GameMgr : MonoBehaviour
{
    #region Getsets
    /// <summary>
    /// The setter dispatches UpdateGameScore on every assignment, even when the value is unchanged.
    /// The event carries a null payload, so the new score is only available from this property.
    /// </summary>
    private float gameScore = 0;
    public float m_GameScore
    {
        get
        {
            return gameScore;
        }
        set
        {
            gameScore = value;
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateGameScore, null);
        }
    }

    /// <summary>
    /// Per-round score. Each assignment calls m_EnemyControl.RefreshCoefficien, so it can only be
    /// set after Init has created the enemy controller. Reset and Sucess both zero it.
    /// </summary>
    private float singleGameScore = 0;
    public float m_SingleGameScore
    {
        get
        {
            return singleGameScore;
        }
        set
        {
            singleGameScore = value;
            m_EnemyControl.RefreshCoefficien();
        }
    }

    private float gameCoin = 0;
    public float m_GameCoin
    {
        get
        {
            return gameCoin;
        }
        set
        {
            gameCoin = value;
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateGameCoin, null);
        }
    }

    public GameObject m_GameCamera
    {
        get;
        set;
    }

    public Canvas m_GameCanvas
    {
        get;
        set;
    }

    public Camera m_Camera
    {
        get;
        set;
    }

    public CameraShake m_CameraShake
    {
        get;
        set;
    }

    public CameraShaker m_EZCameraShaker
    {
        get;
        set;
    }

    public GameWall m_Wall
    {
        get;
        set;
    }

    public Player m_Player
    {
        get;
        set;
    }

    public EnemyControl m_EnemyControl
    {
        get;
        set;
    }

    public BulletControl m_BulletControl
    {
        get;
        set;
    }

    public CoinControl m_CoinControl
    {
        get;
        set;
    }

    public ItemControl m_ItemControl
    {
        get;
        set;
    }

    /// <summary>
    /// These defaults hold until the first Ready frame, when InitData recomputes repeat times and
    /// power from the saved levels. Speed and the coin cap are not changed in this class.
    /// </summary>
    private float bulletRepeatTimes = 100;
    public float m_BulletRepeatTimes
    {
        get
        {
            return bulletRepeatTimes;
        }
        set
        {
            bulletRepeatTimes = value;
        }
    }

    private float bulletSpeed = 2000;
    public float m_BulletSpeed
    {
        get
        {
            return bulletSpeed;
        }
        set
        {
            bulletSpeed = value;
        }
    }

    private float bulletPower = 1;
    public float m_BulletPower
    {
        get
        {
            return bulletPower;
        }
        set
        {
            bulletPower = value;
        }
    }

    private float maxCoinNum = 50;
    public float m_MaxCoinNum
    {
        get
        {
            return maxCoinNum;
        }
        set
        {
            maxCoinNum = value;
        }
    }

    /// <summary>
    /// The setter runs the chosen state's effects on every assignment, even a repeat of the current
    /// state. The view changes and resets below happen at the moment of assignment, while Update
    /// does the per-frame work.
    /// </summary>
    private GameState gameState;
    public GameState m_GameState
    {
        get
        {
            return gameState;
        }
        set
        {
            gameState = value;
            switch (gameState)
            {
                // Sucess returns to the main view and clears round data through Sucess(), which,
                // unlike Reset, keeps m_GameScore.
                case GameState.Sucess:
                    Singleton.Instance.m_UIMgr.CloseView(ViewName.GamePlay);
                    Singleton.Instance.m_UIMgr.Show(ViewName.Main, new MainView(true));
                    Sucess();
                    break;
                case GameState.Begin:
                    Reset();
                    break;
                case GameState.Ready:
                    break;
                case GameState.Gaming:
                    break;
                case GameState.Pause:
                    Singleton.Instance.m_UIMgr.Show(ViewName.Pause, new PauseView());
                    m_EnemyControl.Pause();
                    break;
                case GameState.Relive:

                    break;
                // Result puts timeScale back to 1, since IceItem(true) may have left it at 0.5. It
                // then swaps the play view for the result view and resets only the bullets.
                case GameState.Result:
                    Time.timeScale = 1;
                    Singleton.Instance.m_UIMgr.CloseView(ViewName.GamePlay);
                    Singleton.Instance.m_UIMgr.Show(ViewName.Result, new ResultView());
                    m_BulletControl.Reset();
                    break;
            }
        }
    }

    public bool m_EnemyIceState
    {
        get;
        set;
    }
    #endregion

    /// <summary>
    /// Camera targets: Begin and Sucess ease toward beginCameraPos, 160 units below the canvas
    /// centre. Gaming eases toward endCameraPos, 200 units above it.
    /// </summary>
    private Vector3 beginCameraPos;
    private Vector3 endCameraPos;

    /// <summary>
    /// Must run before m_GameState is first set, because the state setter and Update call the
    /// controllers created here. The order matters: m_Camera and m_GameCanvas are assigned before
    /// the wall and player are created, and their Awake methods read these two properties.
    /// </summary>
    public void Init()
    {
        m_GameCamera = Gutil.InstanceGameObject("Game/GameCamera", this.gameObject);
        m_GameCanvas = Gutil.FindChirdInParent("GameCanvas", m_GameCamera.transform).GetComponent<Canvas>();
        m_Camera = Gutil.FindChirdInParent("Camera", m_GameCamera.transform).GetComponent<Camera>();
        m_GameCanvas.transform.localPosition = Singleton.Instance.m_UIMgr.GetCanvas().transform.localPosition;
        m_GameCanvas.transform.localScale = Singleton.Instance.m_UIMgr.GetCanvas().transform.localScale;
        // InitCamera runs 0.1 seconds of scaled time later, so until then the camera keeps its
        // prefab orthographic size. Example: a canvas at local (0, 0) gives a start of (0, -160,
        // -50) and a Gaming position of (0, 200, -50).
        Invoke("InitCamera", 0.1f); 
        m_Camera.transform.localPosition = new Vector3(m_GameCanvas.transform.localPosition.x, m_GameCanvas.transform.localPosition.y - 160, -50);
        beginCameraPos = m_Camera.transform.localPosition;
        endCameraPos = new Vector3(m_GameCanvas.transform.localPosition.x, m_GameCanvas.transform.localPosition.y + 200, -50);

        m_EZCameraShaker = Gutil.FindChirdInParent("CameraShake", m_GameCamera.transform).AddComponent<CameraShaker>();
        m_CameraShake = Gutil.FindChirdInParent("CameraShake", m_GameCamera.transform).AddComponent<CameraShake>();
        m_EZCameraShaker.DefaultPosInfluence = new Vector3(15, 15, 0);
        m_EZCameraShaker.DefaultRotInfluence = Vector3.zero;

        m_Wall = Gutil.InstanceGameObject("Game/Wall", m_GameCanvas.gameObject).AddComponent<GameWall>();

        GameObject bulletPool = new GameObject("BulletControl");
        bulletPool.transform.parent = m_GameCanvas.transform;
        bulletPool.transform.localPosition = Vector3.zero;
        bulletPool.transform.localScale = Vector3.one;
        m_BulletControl = bulletPool.AddComponent<BulletControl>();

        m_Player = Gutil.InstanceGameObject("Game/Player/Player", m_GameCanvas.gameObject).AddComponent<Player>();
        m_Player.transform.localPosition = new Vector3(0, -400);
        m_Player.Init();

        GameObject enemyControl = new GameObject("EnemyControl");
        enemyControl.transform.parent = m_GameCanvas.transform;
        enemyControl.transform.localPosition = Vector3.zero;
        m_EnemyControl = enemyControl.AddComponent<EnemyControl>();
        m_EnemyControl.AddCatch();

        GameObject coinControl = new GameObject("CoinControl");
        coinControl.transform.parent = m_GameCanvas.transform;
        coinControl.transform.localPosition = Vector3.zero;
        m_CoinControl = coinControl.AddComponent<CoinControl>();

        GameObject itemControl = new GameObject("ItemControl");
        itemControl.transform.parent = m_GameCanvas.transform;
        itemControl.transform.localPosition = Vector3.zero;
        m_ItemControl = itemControl.AddComponent<ItemControl>();
    }

    /// <summary>
    /// Copies the UI canvas size and sets orthographicSize to half the canvas height, so the
    /// vertical view spans the whole canvas. A height of 1920 gives 960.
    /// </summary>
    private void InitCamera()
    {
        m_GameCanvas.GetComponent<RectTransform>().sizeDelta = Singleton.Instance.m_UIMgr.GetCanvas().GetComponent<RectTransform>().sizeDelta;
        m_Camera.orthographicSize = m_GameCanvas.GetComponent<RectTransform>().sizeDelta.y / 2;
    }

    /// <summary>
    /// Called on the Ready frame. Example: speed level 3 gives 5 bullet repeats. Power level 1
    /// gives 2 * 1 = 2 and level 6 gives 2 * 1.5 = 3, each level adding 0.2.
    /// </summary>
    private void InitData()
    {
        //update data
        m_BulletRepeatTimes = (Singleton.Instance.m_GameDataMgr.m_SpeedLevel + 2);
        m_BulletPower = 2 * (1 + (Singleton.Instance.m_GameDataMgr.m_PowerLevel - 1) * 0.1f);
    }

    /// <summary>
    /// Written only in the Gaming branch of Update, so in other states they keep the last Gaming
    /// frame's values. Player reads both.
    /// </summary>
    public float m_DeltaTime;
    public float m_UnScaleDeltaTime;

    private void Update()
    {
        if (m_Player != null)
        {
            m_Player.OnUpdate();
        }

        switch (m_GameState)
        {
            case GameState.Sucess:
            case GameState.Begin:
                // Lerp with t = deltaTime * 5 closes a fixed share of the remaining distance each
                // frame. At 60 fps that is about 8%, which gives an ease-out.
                m_Camera.transform.localPosition = Vector3.Lerp(m_Camera.transform.localPosition, beginCameraPos, Time.deltaTime * 5);
                break;
            case GameState.Ready:
                // Ready lasts one frame: enemies and bullet stats are initialised, then Gaming is
                // set, which has no setter effect.
                m_EnemyControl.Init();
                InitData();
                m_GameState = GameState.Gaming;
                break;
            case GameState.Gaming:
                m_Camera.transform.localPosition = Vector3.Lerp(m_Camera.transform.localPosition, endCameraPos, Time.deltaTime * 5);

                m_UnScaleDeltaTime = Time.unscaledDeltaTime;

                m_DeltaTime = Time.deltaTime;
                if (m_EnemyControl != null)
                {
                    m_EnemyControl.OnUpdate();
                }
                if (m_BulletControl != null)
                {
                    m_BulletControl.OnUpdate();
                }
                if (m_CoinControl != null)
                {
                    m_CoinControl.OnUpdate();
                }
                if (m_ItemControl != null)
                {
                    m_ItemControl.OnUpdate();
                }
                break;
            case GameState.Relive:
                // Gaming is set first, so GameEnd below sees Gaming and does not resume enemies a
                // second time. SetRevive starts the player's 3-second blink, during which hits are
                // ignored.
                m_GameState = GameState.Gaming;
                m_Player.SetRevive();
                m_EnemyControl.GoOn();
                m_Player.GameEnd();
                break;

            case GameState.Result:
                break;
        }
    }

    //将子弹逻辑放到FixedUpdate方法中
    private void FixedUpdate()
    {
        switch (m_GameState)
        {
            case GameState.Gaming:
                if (m_BulletControl != null)
                {
                    m_BulletControl.OnFixUpdate();
                }
                break;
        }
    }

    /// <summary>
    /// Halving timeScale slows everything driven by Time.deltaTime, including m_DeltaTime and the
    /// revive countdown. Touch following and wingman moves use unscaled time and are not slowed.
    /// The UpdateIce event carries the new state as its payload.
    /// </summary>
    public void IceItem(bool state)
    {
        if (state)
        {
            Time.timeScale = 0.5f;
            m_EnemyIceState = true;
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateIce, true);
        }
        else
        {
            Time.timeScale = 1;
            m_EnemyIceState = false;
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateIce, false);
        }
    }

    #region Logic
    /// <summary>
    /// Full reset for Begin: zeroes coin, total score and round score and resets every controller.
    /// Setting m_SingleGameScore calls RefreshCoefficien before m_EnemyControl.Reset runs.
    /// </summary>
    private void Reset()
    {
        m_GameCoin = 0;
        m_GameScore = 0;
        m_SingleGameScore = 0;
        m_EnemyControl.Reset();
        m_CoinControl.Reset();
        m_BulletControl.Reset();
        m_ItemControl.Reset();
        Time.timeScale = 1;
    }

    private void Sucess()
    {
        m_GameCoin = 0;
        m_SingleGameScore = 0;
        m_EnemyControl.Reset();
        m_CoinControl.Reset();
        m_BulletControl.Reset();
        m_ItemControl.Reset();
        Time.timeScale = 1;
    }
    #endregion
}
