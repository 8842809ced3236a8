/*
 * Drives one ball. Its level sets its scale and size, and its life sets the label and hue.
 * Dropping life below 1 plays death effects, then splits the ball through EnemyControl or counts a
 * final kill. Init places a fresh ball off one side; OnUpdate, ticked by EnemyControl, slides it
 * inward until it crosses ±470 and then hands it to gravity and spin. Bullet triggers take
 * m_BulletPower off its life and add the same amount to the scores, and the hit flash they show is
 * hidden by Update half a second later. Pause and GoOn store and restore the velocity.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EnemyItem : MonoBehaviour
{

    private int enemyLevel = 0;
    //比大小
    public float m_EnemySize
    {
        get
        {
            return m_EnemySizeLevel[m_EnemyLevel] * (Singleton.Instance.m_GameMgr.m_GameCanvas.transform.localScale.x);
        }
    }
    public int m_EnemyLevel
    {
        get
        {
            return enemyLevel;
        }
        set
        {
            enemyLevel = value;
            // Scale grows by half per level: level 0 is 1, level 3 is 2.5.
            transform.localScale = Vector3.one * (enemyLevel * 0.5f + 1);
        }
    }
    private float life = 0;
    public float m_Life
    {
        get
        {
            return life;
        }
        set
        {
            // Every assignment refreshes the label and colour. Below 1 it also plays the death
            // sequence, and it removes the item last so the split and the coin can still use its
            // position.
            life = value;
            lbl_EnemyLife.text = Gutil.ConvertNum(life);
            spr_EnemyItem.color = GetColorValue(life);
            if (life < 1)
            {
                if(Singleton.Instance.m_GameDataMgr.m_MobleOpen){
                    Singleton.Instance.m_AndroidMoble.Shake(20,1);
                }
                // Skin 1007 uses the "blast" effect at 600 times the level scale; any other skin
                // uses "blast02" at 300, so a level 2 ball gets 2*300 = 600.
                if(Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId!=1007)
                {
                    GameObject blast = EffectMgr.Instance.ShowEffectOut("blast02",gameObject,Vector3.zero,m_EffectColor[UnityEngine.Random.Range(0,m_EffectColor.Length)],false);
                    blast.transform.localScale = new Vector3(m_EnemyLevel * 0.5f + 1, 
                                                            m_EnemyLevel * 0.5f + 1,
                                                            m_EnemyLevel * 0.5f + 1) * 300;
                }
                else
                {
                    GameObject blast = EffectMgr.Instance.ShowEffectOut("blast",gameObject,Vector3.zero,m_EffectColor[UnityEngine.Random.Range(0,m_EffectColor.Length)],false);
                    blast.transform.localScale = new Vector3(m_EnemyLevel * 0.5f + 1, 
                                                            m_EnemyLevel * 0.5f + 1,
                                                            m_EnemyLevel * 0.5f + 1) * 600;
                }

                  if(Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1005){
                    EnemyEffect enemyEffect = Gutil.InstanceGameObject("Effect/EnemyEffect", Singleton.Instance.m_GameMgr.m_Wall.gameObject).AddComponent<EnemyEffect>();
                    enemyEffect.transform.position = transform.position;
                    enemyEffect.Init(m_EffectColor[UnityEngine.Random.Range(0,m_EffectColor.Length)]);
                    enemyEffect.transform.localScale = new Vector3(m_EnemyLevel * 0.2f + 1, 
                                                            m_EnemyLevel * 0.2f + 1,
                                                            m_EnemyLevel * 0.2f + 1);
                }
                // Level 2 deaths also drop an item.
                if (m_EnemyLevel == 2)
                {
                    Singleton.Instance.m_GameMgr.m_ItemControl.BuildItem(this);
                }

                if (m_EnemyLevel > 0)
                {
                    // Children get half the starting life, truncated and at least 1: max 9 at
                    // level 1 gives two level 0 balls with life 4.
                    int childLife = (int)m_MaxLife / 2;
                    if (childLife < 1)
                    {
                        childLife = 1;
                    }
                    int level = m_EnemyLevel - 1;
                    Singleton.Instance.m_GameMgr.m_EnemyControl.BuileSplitEnemy(level, childLife, this);
                }
                else
                {
                    // The integer range yields 0 to 99, so values below 80 give a coin 80% of the
                    // time.
                    if(UnityEngine.Random.Range(0, 100)<80){
                        Singleton.Instance.m_GameMgr.m_CoinControl.BuildCoin(this);
                    }
                    // Only level 0 deaths count here, which matches the 2^(L-1) weight
                    // EnemyControl expects.
                    Singleton.Instance.m_GameMgr.m_EnemyControl.DestoryEnemyCount++;
                }
                Singleton.Instance.m_GameMgr.m_EnemyControl.RemoveItem(this);
            }
        }
    }

    /// <summary>
    /// Hue starts at 130 for hp below 2 and rises linearly to reach 360 at 90% of maxScore, then is
    /// clamped. With maxScore 100 and hp 45 it is 45/90*230+130 = 245, and it is converted with
    /// saturation 180/255 and full value.
    /// </summary>
    private Color GetColorValue(float hp)
    {
        float hue = 0;
        if (hp < 2)
        {
            hue = beginColor;
        }
        else
        {
            hue = ((hp / (Singleton.Instance.m_GameMgr.m_EnemyControl.maxScore * 0.9f)) * (endColor - beginColor)) + beginColor;
        }
        if (hue > endColor)
        {
            hue = endColor;
        }
        Color targetColor = Color.HSVToRGB(hue / 360, 180f / 255f, 255f / 255f);
        return targetColor;
    }
    /// <summary>
    /// Life given to Init; it is used for the split life and in GetCurEnemyNum.
    /// </summary>
    public float m_MaxLife { get; set; }
    bool IsInGame = false;
    //爆炸的不同颜色
    //红、橙、黄、绿、青、蓝、紫
    Color[] m_EffectColor = new Color[]{
        new Color(255/255f,51/255f,51/255f,255/255f),
        new Color(255/255f,102/255f,51/255f,255/255f),
        new Color(255/255f,153/255f,51/255f,255/255f),
        new Color(255/255f,187/255f,51/255f,255/255f),
        new Color(255/255f,221/255f,51/255f,255/255f),
        new Color(255/255f,255/255f,77/255f,255/255f),
        new Color(170/255f,196/255f,35/255f,255/255f),
        new Color(116/255f,166/255f,66/255f,255/255f),
        new Color(46/255f,138/255f,230/255f,255/255f),
        new Color(109/255f,61/255f,204/255f,255/255f),
    };

    /// <summary>
    /// Base size per level, indexed by m_EnemyLevel.
    /// </summary>
    float[] m_EnemySizeLevel = new float[] { 2,2.25f,2.5f,2.75f };
    private Image spr_EnemyItem;
    public Text lbl_EnemyLife;
    private Image spr_EnemyIce;
    //bornPos是从左到右的分割位置
    float[] bornPos = new float[] { 400, 500, 700, 900 };
    //颜色设置,匀速变化范围130~360
    private float beginColor = 130;
    private float endColor = 360;
    private float rotateSpeed = 1f;
    private float moveSpeed = 3f;
    public bool m_IsClock = false;
    Vector3 m_LastLastPos;
    public Rigidbody2D m_Rigibody2d;

    TweenScale m_TweenScale;
    GameObject EffectPosParent;
    GameObject EffectPos;
    bool IsShowEffect = false;
    float effectTimer = 0;
    /// <summary>
    /// Finds the child parts by name and subscribes to UpdateIce, which OnDestroy removes again.
    /// The sprite comes from the wall skin active when the item is created, not when it is reused.
    /// </summary>
    private void Awake()
    {
        spr_EnemyItem = Gutil.FindChirdInParent("spr_EnemyItem", transform).GetComponent<Image>();
        lbl_EnemyLife = Gutil.FindChirdInParent("lbl_EnemyLife", transform).GetComponent<Text>();
        spr_EnemyIce = Gutil.FindChirdInParent("spr_EnemyIce", transform).GetComponent<Image>();
        m_Rigibody2d = GetComponent<Rigidbody2D>();
        m_TweenScale = spr_EnemyItem.gameObject.AddComponent<TweenScale>();
        m_TweenScale.IsLoop = false;
        m_TweenScale.begin = Vector3.one;
        m_TweenScale.end = Vector3.one;
        m_TweenScale.costTime = 0.1f;
        EffectPosParent = Gutil.FindChirdInParent("EffectPosParent", transform);
        EffectPos = Gutil.FindChirdInParent("EffectPos", transform);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateIce,UpdateIceCallback);
        spr_EnemyItem.sprite = Gutil.GetUISpriteByPath(Singleton.Instance.m_GameMgr.m_Wall.m_skin.BallSkin);

    }
    void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateIce,UpdateIceCallback);
    }
    void UpdateIceCallback(int id,object param)
    {
        // The event parameter has to be a boxed bool, or this cast throws.
        bool IsShowIce = (bool)param;
        spr_EnemyIce.gameObject.SetActive(IsShowIce);
    }
    /// <summary>
    /// Life is set before the level, so the life setter runs with the previous level. In-game balls
    /// start with no gravity at x = -620 (clockwise) or 620 and a random integer y from 400 to 899.
    /// </summary>
    public void Init(int enemyLevel, int life,bool isClock,bool isInGame = true)
    {
        m_Life = life;
        m_MaxLife = life;
        m_EnemyLevel = enemyLevel;
        IsInGame = isInGame;
        m_IsClock = isClock;
        m_Rigibody2d.isKinematic = false;
        if (Singleton.Instance.m_GameMgr.m_EnemyIceState)
        {
            spr_EnemyIce.gameObject.SetActive(true);
        }
        else
        {
            spr_EnemyIce.gameObject.SetActive(false);
        }
        if (IsInGame)
        {
            m_Rigibody2d.gravityScale = 0;
            transform.localPosition = new Vector3(m_IsClock ?  -620: 620, UnityEngine.Random.Range(400, 900));
        } else
        {

        }
    }

    Vector3 m_Velocity = Vector3.zero;
    /// <summary>
    /// 更新，每一帧
    /// </summary>
    public void OnUpdate()
    {
        // While sliding in, velocity is zeroed every tick, so only the 3-unit step moves the ball,
        // about 50 ticks from ±620 to ±470. On crossing, it gets a horizontal push inward and
        // switches to the physics branch.
        if(IsInGame){
            transform.Translate(m_IsClock ? new Vector3(moveSpeed,0,0): new Vector3(-moveSpeed,0,0));
            m_Rigibody2d.velocity = Vector2.zero;
            if (transform.localPosition.x > -470 && m_IsClock)
            {
                m_Rigibody2d.velocity = Vector2.zero;
                IsInGame = false;
                m_Rigibody2d.simulated = true;
                m_Rigibody2d.AddForce(new Vector2(10000,0));
            }
            if (transform.localPosition.x < 470 && !m_IsClock) {
                m_Rigibody2d.velocity = Vector2.zero;
                IsInGame = false;
                m_Rigibody2d.simulated = true;
                m_Rigibody2d.AddForce(new Vector2(-10000,0));
            }
        }else
        {
            // Falling balls get strong gravity and a spin in their side's direction. A ball below
            // -3000 is removed and counted as a kill, so the action can still reach its total.
            m_Rigibody2d.gravityScale = 80f;
            transform.Rotate(m_IsClock ? new Vector3(0,0,rotateSpeed) : new Vector3(0,0,-rotateSpeed));
            if(transform.localPosition.y < -3000){
                Debug.LogError("Error -- " + gameObject.name);
                Singleton.Instance.m_GameMgr.m_EnemyControl.RemoveItem(this);
                Singleton.Instance.m_GameMgr.m_EnemyControl.DestoryEnemyCount++;
            }
        }
    }
    Vector3 GetAngle(GameObject target)
    {
        return transform.position - target.transform.position;
    }


    /// <summary>
    /// 碰撞检测
    /// </summary>
    /// <param name="collision">Collision.</param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Hits are ignored outside the Gaming state.
        if(Singleton.Instance.m_GameMgr.m_GameState != GameState.Gaming){
            return;
        }
        if (collision.tag == "Wall")
        {
        }
        if (collision.tag == "Bullet")
        {
            BulletItem biData = collision.GetComponent<BulletItem>();
            // The first enemy hit disables the bullet's collider, so one bullet cannot damage two
            // enemies.
            if (!biData.m_BoxCollider.enabled) {
                return;
            }
            if (m_Life >= 1)
            {
                biData.m_BoxCollider.enabled = false;
                if (biData.m_IsWingmanBullet)
                {
                    m_Life -= Singleton.Instance.m_GameMgr.m_BulletPower;
                    Singleton.Instance.m_GameMgr.m_GameScore += Singleton.Instance.m_GameMgr.m_BulletPower;
                    Singleton.Instance.m_GameMgr.m_SingleGameScore += Singleton.Instance.m_GameMgr.m_BulletPower;
                } else
                {
                    m_Life -= Singleton.Instance.m_GameMgr.m_BulletPower;
                    Singleton.Instance.m_GameMgr.m_GameScore += Singleton.Instance.m_GameMgr.m_BulletPower;
                    Singleton.Instance.m_GameMgr.m_SingleGameScore += Singleton.Instance.m_GameMgr.m_BulletPower;
                }
                m_TweenScale.end = new Vector3(1.3f, 1.3f, 1.3f);
                m_TweenScale.Play();
                // Points the hit effect toward the bullet.
                EffectPosParent.transform.right = biData.transform.position - transform.position;
                EffectPos.SetActive(true);
                effectTimer = 0;
                IsShowEffect = true;
                EffectMgr.Instance.ChangeEffectColor(GetColorValue(m_Life),EffectPos);
            }
            // The bullet is removed even when this ball already has less than 1 life.
            Singleton.Instance.m_GameMgr.m_BulletControl.RemoveBullet(biData);
        }
    }

    /// <summary>
    /// 更新设置
    /// </summary>
    void Update()
    {
        if(IsShowEffect){
            if(effectTimer < 0.5f){
                // Uses the game's own delta time, not Unity's.
                effectTimer += Singleton.Instance.m_GameMgr.m_DeltaTime;
            }else
            {
                EffectPos.SetActive(false);
                effectTimer = 0;
                IsShowEffect = false;
            }
        }
    }
    /// <summary>
    /// Kinematic mode with zero velocity freezes the body; the saved velocity is what GoOn puts
    /// back.
    /// </summary>
    public void Pause()
    {
        m_Velocity = m_Rigibody2d.velocity;
        m_Rigibody2d.isKinematic = true;
        m_Rigibody2d.velocity = Vector3.zero;
    }

    public void GoOn()
    {
        m_Rigibody2d.isKinematic = false;
        m_Rigibody2d.velocity = m_Velocity;
    }
}
