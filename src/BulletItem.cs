/*
 * Moves one player bullet each time BulletControl calls OnUpdate. The motion is chosen from the
 * controller's current m_BulletType rather than a type stored on the bullet, so changing the type
 * changes how live bullets move. Normal rounds rise and slide into their row offset, scatter
 * rounds fly along their own rotation, and homing rounds chase a random enemy. Every removal hands
 * the bullet back through BulletControl.RemoveBullet.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 子弹实例
/// </summary>
public class BulletItem : MonoBehaviour {

    /// <summary>
    /// 子弹是否设置于行
    /// </summary>
    bool isSetLine = false;
    float m_Speed;
    float timer = 0;
    EnemyItem target;
    /// <summary>
    /// 是否是僚机发出的子弹
    /// </summary>
    public bool m_IsWingmanBullet;

    GameObject m_Rock;
    /// <summary>
    /// Set by SetLine: the row position, the row count and the local x at spawn, which together
    /// give a normal round's target x.
    /// </summary>
    float rowIndex = 0;
    float rowNum = 0;
    float moveX = 0;
    public BoxCollider2D m_BoxCollider;
    Image spr_Bullet;
    /// <summary>
    /// Caches the rock child, the collider and the sprite image once; pooled reuse keeps them.
    /// </summary>
    private void Awake()
    {
        m_Rock = Gutil.FindChirdInParent("Rock", transform);
        m_BoxCollider = GetComponent<BoxCollider2D>();
        spr_Bullet = Gutil.FindChirdInParent("Image", transform).GetComponent<Image>();
    }

    public void OnUpdate()
    {
        if (Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType == BulletType.Normal)
        {
            transform.Translate(Vector3.up * Singleton.Instance.m_GameMgr.m_BulletSpeed * Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime, Space.World);
            // The target x is moveX + 25*(rowIndex - rowNum/2); with 3 rows the offsets are -37.5,
            // -12.5 and 12.5. Lerp clamps the weight (y+200)/100, so x is held below local y -200
            // and sits fully at the offset from -100 upward.
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(rowIndex * 25 - rowNum / 2 * 25 + moveX, transform.localPosition.y), (transform.localPosition.y + 200) / 100);
            if (transform.localPosition.y > Screen.height)
            {
                Singleton.Instance.m_GameMgr.m_BulletControl.RemoveBullet(this);
            }
        }
        else if (Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType == BulletType.Scattering)
        {
            // Space.Self moves the bullet along its rotated up, so each scatter round keeps the
            // angle it was given.
            transform.Translate(Vector3.up * Singleton.Instance.m_GameMgr.m_BulletSpeed * Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime, Space.Self);
            if (transform.localPosition.y > Screen.height)
            {
                Singleton.Instance.m_GameMgr.m_BulletControl.RemoveBullet(this);
            }
        }else if (Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType == BulletType.Follow)
        {
            // Below local y -480, homing rounds just fly straight along their spawn angle before
            // they start seeking.
            if (transform.localPosition.y < -480f)//在自己屏幕下半边
            {
                transform.Translate(Vector3.up * Singleton.Instance.m_GameMgr.m_BulletSpeed * Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime, Space.Self);
                return;
            }
            
            // A missing or inactive target is replaced by a random enemy from the enemy list; with
            // no enemies the target stays empty.
            if (target == null || !target.gameObject.activeSelf)
            {
                if (Singleton.Instance.m_GameMgr.m_EnemyControl.m_ListEnemy.Count > 0)
                {
                    target = Singleton.Instance.m_GameMgr.m_EnemyControl.m_ListEnemy[Random.Range(0, Singleton.Instance.m_GameMgr.m_EnemyControl.m_ListEnemy.Count)];
                }
            }
            timer += Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime;
            // After 20 seconds of homing the bullet is returned to the pool.
            if (timer > 20)
            {
                Singleton.Instance.m_GameMgr.m_BulletControl.RemoveBullet(this);
            }
            if (target == null || !target.gameObject.activeSelf)//敌人死亡 飞向半个屏幕上方 重绕半圈
            {
                // With no live target, the round drifts toward a point above the screen over the
                // player and circles it at random; the rock faces the old target only if it exists.
                Vector3 pos = new Vector3(Singleton.Instance.m_GameMgr.m_Player.transform.position.x, Screen.height + 300, 0);
                transform.position = Vector3.Lerp(transform.position, pos, Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime * 6);
                if (target != null) m_Rock.transform.LookAt2D(target.transform);
                transform.RotateAround(pos, Vector3.forward, Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime * Random.Range(-500, 500));
                // Without a target, rounds that climb past half the screen height in local space
                // are pooled.
                if (transform.localPosition.y > Screen.height / 2)
                {
                    Singleton.Instance.m_GameMgr.m_BulletControl.RemoveBullet(this);
                }
            }
            else
            {
                // Lerping by 5 times the unscaled delta closes in on the target, while a random
                // orbit of up to 200 degrees per second makes the path wobble.
                transform.position = Vector3.Lerp(transform.position, target.transform.position, Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime * 5);
                transform.RotateAround(target.transform.position, Vector3.forward, Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime * Random.Range(-200, 200));
            }
        }
    }

    /// <summary>
    /// Shows or hides the rock child; the default hides it, as GetBullet does for every bullet.
    /// </summary>
    public void Init(bool state = false)
    {
        m_Rock.SetActive(state);
    }
    /// <summary>
    /// 设置子弹位置 根据行数
    /// </summary>
    /// <param name="rowNum">总行数</param>
    /// <param name="rowIndex">行下标</param>
    public void SetLine(float rowIndex, float rowNum)
    {
        this.isSetLine = true;
        this.rowNum = rowNum;
        this.rowIndex = rowIndex;
        moveX = transform.localPosition.x;
    }

    public void InitSkin() {
        // Picks the white bullet sprite when Gutil.SkinChangeColor returns true, and the normal
        // one otherwise.
        if (Gutil.SkinChangeColor())
            spr_Bullet.sprite = Gutil.GetUISpriteByPath("Sprite/Bullet/play_icon_bullet_white");
        else
        spr_Bullet.sprite = Gutil.GetUISpriteByPath("Sprite/Bullet/play_icon_bullet");
    }
    public void SetTime()
    {
        // Restarts the homing lifetime counted in OnUpdate.
        timer = 0;
    }
}
