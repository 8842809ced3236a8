/*
 * Drives the player's tank. It builds the tank and its colliders, follows the first touch
 * horizontally, slides wingmen in and out, blinks during post-revive invulnerability, flashes red
 * on death and patrols left and right between rounds. GameMgr calls OnUpdate every frame, and the
 * branch taken depends on GameMgr's state. Hits from objects tagged Enemy lower m_Life, whose
 * setter switches the game to Relife or Result at zero; OnUpdate then shows the red flash until
 * GameEnd clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    //Player's tank sprite
    public Transform m_SkinPos;
    //Wingman
    public Transform m_Left;
    public Transform m_Right;
    //Player's tank
    public PlayerSkin playerSkin;
    //Wingman tank
    public PlayerSkin leftSkin;
    public PlayerSkin rightSkin;
    private Image[] skinImages;
    //The position of bullets
    public GameObject m_BulletPos;

    private EnemyItem m_EnemyItem;
    private RectTransform rectTransform;
    #region Getsets
    
    /// <summary>
    /// Death handling runs only while Gaming; in any other state the value is just stored. At zero
    /// it plays the hurt sound, vibrates if enabled, shakes the camera and pauses enemies. It then
    /// offers the revive view when a Revive ad is available or hearts remain, and otherwise ends
    /// the game. IsEnd and timer start the red flash.
    /// </summary>
    private int life = 1;
    public int m_Life
    {
        get
        {
            return life;
        }
        set
        {
            life = value;
            if (life <= 0 && Singleton.Instance.m_GameMgr.m_GameState == GameState.Gaming)
            {
                Singleton.Instance.m_MusicMgr.PlayerSound("hurt", 1f);
                if (Singleton.Instance.m_GameDataMgr.m_MobleOpen)
                    Singleton.Instance.m_AndroidMoble.Shake(1000L, 1);
                Singleton.Instance.m_GameMgr.m_CameraShake.ShakeOnce(2, 10, 2);
                if (Singleton.Instance.m_GSdk.AdAvailable("Revive", 0) || Singleton.Instance.m_GameDataMgr.m_HeartNUm > 0)
                {
                    Singleton.Instance.m_UIMgr.Show(ViewName.Relife, new ReliveView());
                    Singleton.Instance.m_GameMgr.m_GameState = GameState.Relife;
                }
                else
                {
                    Singleton.Instance.m_GameMgr.m_GameState = GameState.Result;
                }
                Singleton.Instance.m_GameMgr.m_EnemyControl.Pause();
                IsEnd = true;
                timer = 0;
            }
        }
    }
    #endregion

    /// <summary>
    /// Touch-follow factor: t = unscaledDeltaTime * 15, about 0.25 at 60 fps. The tank closes a
    /// quarter of the horizontal gap each frame and is not slowed by ice.
    /// </summary>
    private float damping = 15.0f;
    private float timer;
    /// <summary>
    /// True while the player still steers in a Sucess state. It is cleared after 2 seconds to hand
    /// over to the patrol branch.
    /// </summary>
    private bool IsSucessMove = true;

    //The move impact
    private float moveTimer;
    private bool isback;

    //The relive View's time
    private bool IsRevive;
    private float reviveTimer = 3;
    public bool IsEnd;

    public void Init()
    {
        UpdateSkin();
    }

    /// <summary>
    /// The tank prefab and its colliders are built only once, while playerSkin is null; later calls
    /// such as UpdatePlayer events only re-initialise its weapon. skinImages is captured here for
    /// the red flash, and every collider forwards its triggers to OnTriggerEnter2DEvent.
    /// </summary>
    private void UpdateSkin()
    {
        //The game begin or change skin
        if (playerSkin == null)
        {
            Gutil.ClearList(m_SkinPos);
            playerSkin = Gutil.InstanceGameObject("Game/Player/Tank", m_SkinPos.gameObject).AddComponent<PlayerSkin>();
            m_BulletPos = Gutil.FindChirdInParent("BulletPos", m_SkinPos);
            skinImages = m_SkinPos.GetComponentsInChildren<Image>();
            Collider2D[] colliders = m_SkinPos.GetComponentsInChildren<Collider2D>();
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].gameObject.AddComponent<OnTriggerEnter2DEvent>().Init(OnTriggerEnter2DEvent);    
            }
        }
        if (Singleton.Instance.m_GameDataMgr.IsWeaponRandom)
        {
            List<Td_Weapon.Param> weaponList = TableMgr.Instance.GetWeaponList();
            List<Td_Weapon.Param> temp = new List<Td_Weapon.Param>();
            for (int i = 0; i < weaponList.Count; i++)
            {
                if (Singleton.Instance.m_GameDataMgr.IsUnLockWeapon(weaponList[i].Id))
                {
                    temp.Add(weaponList[i]);
                }
            }
            int index = UnityEngine.Random.Range(0, temp.Count);
            playerSkin.Init(temp[index].Id);
        }
        else
        {
            playerSkin.Init(Singleton.Instance.m_GameDataMgr.m_WeaponId);
        }
    }

    private void Awake()
    {
        m_SkinPos = Gutil.FindChirdInParent("skin", transform).GetComponent<Transform>();
        m_Left = Gutil.FindChirdInParent("Left", transform).GetComponent<Transform>();
        m_Right = Gutil.FindChirdInParent("Right", transform).GetComponent<Transform>();
        // Reads the game canvas through GameMgr, so GameMgr.Init must assign m_GameCanvas before
        // creating the player.
        rectTransform = Singleton.Instance.m_GameMgr.m_GameCanvas.transform as RectTransform;
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdatePlayer, UpdateSkinCallBack);
    }

    private void UpdateSkinCallBack(int id, object param)
    {
        UpdateSkin();
    }

    private bool isMoveIn;
    private bool isMoveOut;
    public void OnUpdate()
    {
        #region Move

        // && binds tighter than ||, so this reads: Gaming, or Sucess while IsSucessMove is still
        // true.
        if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Gaming || Singleton.Instance.m_GameMgr.m_GameState == GameState.Sucess && IsSucessMove)
        {
            //Auto move
            if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Sucess)
            {
                // In Sucess the player steers for 2 seconds. Then IsSucessMove goes false and the
                // patrol branch below takes over until a Gaming frame sets it true again.
                if (sucessMoveTimer < 2)
                {
                    IsSucessMove = true;
                    sucessMoveTimer += Time.deltaTime;
                }
                else
                {
                    IsSucessMove = false;
                    sucessMoveTimer = 0;
                }
            }
            else
            {
                IsSucessMove = true;
            }
            //Input
            if (Input.touchCount > 0)
            {
                Vector2 localPoint;
                // The first touch is mapped into canvas-local coordinates, and only its x is
                // followed; y and z stay put.
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.GetTouch(0).position, Singleton.Instance.m_GameMgr.m_GameCanvas.worldCamera, out localPoint))
                {
                    transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(localPoint.x, transform.localPosition.y, transform.localPosition.z), Time.unscaledDeltaTime * damping);
                }
            }
            //Wingman impact
            if (Singleton.Instance.m_GameMgr.m_ItemControl.m_ItemType == ItemType.Wingman)
            {
                if (isMoveIn && leftSkin != null)
                {
                    if (moveTimer < 1)
                    {
                        // moveTimer grows by a third of the unscaled delta, so it reaches 1 after
                        // about 3 seconds. Each Lerp starts from the current position with a
                        // growing t, so the wingmen cover most of the distance early.
                        moveTimer += Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime / 3;
                        leftSkin.transform.localPosition = Vector3.Lerp(leftSkin.transform.localPosition, Vector3.zero, moveTimer);
                        rightSkin.transform.localPosition = Vector3.Lerp(rightSkin.transform.localPosition, Vector3.zero, moveTimer);
                    }
                    else
                    {
                        isMoveIn = false;
                        moveTimer = 0;
                    }
                }
            }
            else
            {
                if (leftSkin != null)
                {
                    // An entry cut short leaves moveTimer part-way, so the exit counts from 0.
                    if (isMoveIn)
                    {
                        isMoveIn = false;
                        moveTimer = 0;
                    }
                    if (moveTimer < 1)
                    {
                        // The exit takes about 1 second of unscaled time, then both wingmen are
                        // destroyed. Destroy completes at frame end, after which leftSkin compares
                        // equal to null; that ends this branch and lets SetWingman spawn a new
                        // pair.
                        moveTimer += Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime;
                        leftSkin.transform.localPosition = Vector3.Lerp(leftSkin.transform.localPosition, new Vector3(-Screen.width, 0), moveTimer);
                        rightSkin.transform.localPosition = Vector3.Lerp(rightSkin.transform.localPosition, new Vector3(Screen.width, 0), moveTimer);
                    }
                    else
                    {
                        Destroy(leftSkin.gameObject);
                        Destroy(rightSkin.gameObject);
                        moveTimer = 0;
                    }
                }
            }
            //Relive in game
            if (IsRevive)
            {
                // The tank is hidden whenever the countdown modulo 0.3 exceeds 0.15, which is half
                // of every 0.3 seconds. At 2.65 s left it is hidden; at 2.8 s it is shown. The
                // countdown uses scaled time, so ice lengthens it.
                reviveTimer -= Singleton.Instance.m_GameMgr.m_DeltaTime;
                if (reviveTimer > 0)
                {
                    if (reviveTimer % 0.3 > 0.15)
                    {
                        m_SkinPos.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_SkinPos.gameObject.SetActive(true);
                    }
                }
                else
                {
                    IsRevive = false;
                    m_SkinPos.gameObject.SetActive(true);
                }
            }
        }
        else if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Result || Singleton.Instance.m_GameMgr.m_GameState == GameState.Relife)
        {
            //Game over red flashing
            if (IsEnd)
            {
                if (timer < 1.5f)
                {
                    timer += Time.unscaledDeltaTime;
                    // Red while timer modulo 0.2 exceeds 0.1 and white otherwise, so colours swap
                    // every 0.1 s for 1.5 s of unscaled time. At 0.15 s it is red and at 0.25 s
                    // white. The enemy that caused the death flashes its life label in step.
                    if (timer % 0.2f > 0.1f)
                    {
                        for (int i = 0; i < skinImages.Length; i++)
                        {
                            skinImages[i].color = Color.red;
                        }
                        if (m_EnemyItem != null)
                        {
                            m_EnemyItem.lbl_EnemyLife.color = Color.red;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < skinImages.Length; i++)
                        {
                            skinImages[i].color = Color.white;
                        }
                        if (m_EnemyItem != null)
                        {
                            m_EnemyItem.lbl_EnemyLife.color = Color.white;
                        }
                    }
                }
                else
                {
                    // After 1.5 s GameEnd restores white and clears IsEnd, which stops both the
                    // flash and the wingman exit below.
                    GameEnd();
                }
                //Wingman impact
                if (leftSkin != null)
                {
                    if (moveTimer < 1)
                    {
                        moveTimer += Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime;
                        leftSkin.transform.localPosition = Vector3.Lerp(leftSkin.transform.localPosition, new Vector3(-Screen.width, 0), moveTimer);
                        rightSkin.transform.localPosition = Vector3.Lerp(rightSkin.transform.localPosition, new Vector3(Screen.width, 0), moveTimer);
                    }
                    else
                    {
                        Destroy(leftSkin.gameObject);
                        Destroy(rightSkin.gameObject);
                        moveTimer = 0;
                    }
                }
            }
        }
        else if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Begin || Singleton.Instance.m_GameMgr.m_GameState == GameState.Sucess && !IsSucessMove)
        {
            //Auto move
            if (isback)
            {
                // Patrols at 200 units per scaled second between x = -200 and x = 200. Starting at
                // x = 0 and moving left, it turns after 1 second and then crosses in 2 seconds.
                transform.localPosition += new Vector3(200 * Time.deltaTime, 0);
                if (transform.localPosition.x >= 200)
                {
                    isback = false;
                }
            }
            else
            {
                transform.localPosition -= new Vector3(200 * Time.deltaTime, 0);
                if (transform.localPosition.x <= -200)
                {
                    isback = true;
                }
            }
        }
        #endregion
    }

    //Move the wingman
    private float sucessMoveTimer;
    /// <summary>
    /// Spawns a pair only when none exists, and a false state does nothing here; removal happens in
    /// OnUpdate once the item type is no longer Wingman. Each wingman starts one screen width off
    /// to its side, with a weapon id from 1 to 5.
    /// </summary>
    public void SetWingman(bool state)
    {
        if (state && leftSkin == null)
        {
            leftSkin = Gutil.InstanceGameObject("Game/Player/Tank", m_Left.gameObject).AddComponent<PlayerSkin>();
            leftSkin.SetColor(true);
            leftSkin.transform.localPosition = new Vector3(-Screen.width, 0);
            leftSkin.Init(UnityEngine.Random.Range(1, 6));

            rightSkin = Gutil.InstanceGameObject("Game/Player/Tank", m_Right.gameObject).AddComponent<PlayerSkin>();
            rightSkin.SetColor(true);
            rightSkin.transform.localPosition = new Vector3(Screen.width, 0);
            isMoveIn = true;
            rightSkin.Init(UnityEngine.Random.Range(1, 6));
        }
    }

    //The relive View
    public void SetRevive()
    {
        // Called from GameMgr's Relive frame. The 3-second countdown is consumed by the revive
        // blink in OnUpdate.
        IsRevive = true;
        reviveTimer = 3;
    }

    //Gameover
    public void GameEnd()
    {
        // Clears the red-flash state. Enemies resume here only when the game is in Result, so
        // after a final death they move again once the flash ends; the Relive path resumes them
        // itself.
        if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Result)
        {
            Singleton.Instance.m_GameMgr.m_EnemyControl.GoOn();
        }
        timer = 0;
        IsEnd = false;
        for (int i = 0; i < skinImages.Length; i++)
        {
            skinImages[i].color = Color.white;
        }
        if (m_EnemyItem != null)
        {
            m_EnemyItem.lbl_EnemyLife.color = Color.white;
        }
    }

    //Trigger the enemy
    private void OnTriggerEnter2DEvent(Collider2D collision)
    {
        // Hits are ignored during the revive blink. Decrementing m_Life runs its setter, which
        // handles the death first; the killing enemy is then remembered so its life label flashes
        // with the tank.
        if (IsRevive)
        {
            return;
        }
        if (collision.tag == "Enemy")
        {
            m_Life--;
            if (m_Life <= 0)
            {
                m_EnemyItem = collision.GetComponent<EnemyItem>();
            }
        }
    }
}
