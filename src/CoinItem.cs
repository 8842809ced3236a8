/*
 * Handles one dropped coin from landing to collection. A coin resting on a Wall collider counts
 * down about three seconds, blinks during the last second and is then pooled. Touching the Player
 * trigger credits its value to both the game and the data-manager coin totals and spawns a CoinAdd
 * label. The coin then flies toward the UI coin icon for 0.6 s before CoinControl pools it. While
 * suction is on and the coin is not yet collected, it drifts toward the player each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 金币
/// </summary>
public class CoinItem : MonoBehaviour {

    Image spr_Coin;
    Text lbl_Coin;

    float stayTime = 3;
    bool isMoveToCoin = false;
    float moveTimer = 0;
    /// <summary>
    /// Filled in Awake only if the GamePlay view exists at that moment; if it stays empty, a
    /// collected coin just waits 0.6 s and is pooled.
    /// </summary>
    GameObject gameUICoinPos = null;
    int m_CoinNum;

    Dictionary<CoinColor, Color> m_DicCoinColor = new Dictionary<CoinColor, Color>
    {
        {CoinColor.Yellow, Color.yellow },
        {CoinColor.Green, Color.green },
        {CoinColor.Blue, Color.blue },
        {CoinColor.Purpl, new Color(216/ 255f, 105/ 255f,255/ 255f, 255/ 255f) },
        {CoinColor.Red, Color.red },
    };

    Dictionary<int,string> dicCoinSpr = new Dictionary<int,string>
    {
        {1,"coin_1" },
        {2,"coin_2" },
        {5,"coin_5" },
        {10,"coin_10" },
        {20,"diamond_20" },
        {50,"diamond_50" },
        {100,"diamond_100" },
    };

    /// <summary>
    /// 是否吸金币
    /// </summary>
    bool SuctionCoinState = false;
    /// <summary>
    /// 吸金速度
    /// </summary>
    float SuctionSpeed = 5.0f;

    public Rigidbody2D m_RigidBody { get; set; }
    public CircleCollider2D m_Collider2d { get; set; }

    private void Awake()
    {
        spr_Coin = Gutil.FindChirdInParent("spr_Coin", transform).GetComponent<Image>();
        m_RigidBody = GetComponent<Rigidbody2D>();
        m_Collider2d = GetComponent<CircleCollider2D>();
        GameView gameView = (GameView)Singleton.Instance.m_UIMgr.GetView(ViewName.GamePlay);
        if (gameView != null)
        {
            gameUICoinPos = Singleton.Instance.m_UIMgr.m_CoinUI.m_Coin;
        }
    }

    /// <summary>
    /// 是否开始吸金币
    /// </summary>
    /// <param name="state"></param>
    public void SetSuctionCoin(bool state)
    {
        SuctionCoinState = state;
    }

    public void Init(int coinNum)
    {
        // Resets the collider, the timer and full alpha, since a pooled coin may come back
        // collected or faded; coinNum must be a key of dicCoinSpr.
        m_Collider2d.enabled = true;
        spr_Coin.sprite = Gutil.GetUISpriteByPath("Sprite/Coin/" + dicCoinSpr[coinNum]);
        m_CoinNum = coinNum;
        stayTime = 3;
        spr_Coin.color = new Color(spr_Coin.color.r, spr_Coin.color.g, spr_Coin.color.b, 1);
    }
    private void OnCollisionStay2D(Collision2D collision)
    {
        //停留多久掉落
        if (collision.transform.tag == "Wall")
        {
            stayTime -= Time.deltaTime;
            if (stayTime < 1)
            {
                // Blinks on a 0.1 s cycle: at stayTime 0.97 the remainder is 0.07 and the coin is
                // hidden; at 0.93 it is 0.03 and the coin is shown.
                if (stayTime % 0.1f > 0.05f)
                {
                    spr_Coin.color = new Color(spr_Coin.color.r, spr_Coin.color.g,spr_Coin.color.b, 0);
                }
                else
                {
                    spr_Coin.color = new Color(spr_Coin.color.r, spr_Coin.color.g, spr_Coin.color.b, 1);
                }
            }
            if (stayTime <= 0)
            {
                Singleton.Instance.m_GameMgr.m_CoinControl.RemoveCoinItem(this);
            }
        }
    }

    /// <summary>
    /// 吸金币
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            // Making the body kinematic and turning the collider off stops further physics and a
            // second pickup while the coin flies to the icon.
            m_RigidBody.isKinematic = true;
            m_Collider2d.enabled = false;
            GameObject coinAddObj = Gutil.InstanceGameObject("Game/Coin/CoinAdd", transform.parent.gameObject);
            coinAddObj.transform.localPosition = Singleton.Instance.m_GameMgr.m_Player.transform.localPosition;
            coinAddObj.AddComponent<CoinAdd>().Init(m_CoinNum);
            isMoveToCoin = true;
            Singleton.Instance.m_GameMgr.m_GameCoin += m_CoinNum;
            Singleton.Instance.m_GameDataMgr.m_Coin += m_CoinNum;
            
        }
    }


    private void Update()
    {
        // The collection flight takes priority over suction.
        if (isMoveToCoin)
        {
            moveTimer += Time.deltaTime;
            if (moveTimer <= 0.6f)
            {
                if (gameUICoinPos != null)
                {
                    // The lerp weight is moveTimer itself, so each frame covers a larger share of
                    // the remaining distance as the 0.6 s runs out.
                    transform.position = Vector3.Lerp(transform.position, gameUICoinPos.transform.position, moveTimer);
                }
            }
            else
            {
                isMoveToCoin = false;
                moveTimer = 0;
                Singleton.Instance.m_GameMgr.m_CoinControl.RemoveCoinItem(this);
            }
        }
        else if (SuctionCoinState)//开始吸取
        {
            transform.position = Vector3.Lerp(transform.position, Singleton.Instance.m_GameMgr.m_Player.transform.position, Time.deltaTime * SuctionSpeed);
        }
    }
}
