/*
 * Drives the player's shooting. Each frame, OnUpdate toggles slow motion on the 5 key, advances
 * every live bullet, and calls Fire while the screen is touched. Fire spaces volleys by a rate
 * taken from the game manager and, depending on m_BulletType, builds normal, scatter or homing
 * bullets. Every bullet comes from GetBullet, which reuses pooled instances before creating new
 * ones, and goes back through RemoveBullet, so listBullet holds live rounds and listBulletCatch
 * holds idle ones. bulletIndex counts volleys in a cycle of bulletMaxLine and decides how many
 * rows each normal or homing volley gets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家子弹管理
/// </summary>
public class BulletControl : MonoBehaviour
{

    /// <summary>
    /// 子弹下标标识
    /// </summary>
    int bulletIndex = 0;
    /// <summary>
    /// 子弹实例列表
    /// </summary>
    List<BulletItem> listBullet = new List<BulletItem>();
    /// <summary>
    /// 子弹缓存池
    /// </summary>
    List<BulletItem> listBulletCatch = new List<BulletItem>();
    List<BulletItem> listBulletRock = new List<BulletItem>();
    List<BulletItem> listBulletRockCatch = new List<BulletItem>();

    /// <summary>
    /// 子弹类型
    /// </summary>
    public BulletType m_BulletType = BulletType.Normal;

    /// <summary>
    /// 最大一行子弹数量
    /// </summary>
    int bulletMaxLine = 20;

    /// <summary>
    /// 每颗子弹间角度
    /// </summary>
    public float bulletAngler = 3;

    /// <summary>
    /// Unscaled time gathered since the last volley, set back to 0 when a volley fires.
    /// </summary>
    float bulletTimer = 0;

    public void OnUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            // Toggles between normal speed and 0.3 slow motion; any scale other than exactly 1
            // returns to 1.
            if (Time.timeScale == 1)
            {
                Time.timeScale = 0.3f;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
        if (listBullet.Count > 0)
        {
            // Backward, since a bullet may take itself out of listBullet.
            for (int i = listBullet.Count - 1; i >= 0; i--)
            {
                if (listBullet[i] != null)
                {
                    listBullet[i].OnUpdate();
                }
            }
        }
        // Fire is attempted every frame while at least one finger touches; its own timer sets the
        // actual rate.
        if (Input.touchCount > 0)
        {
            Fire();
        }
    }

    /// <summary>
    /// 玩家开火
    /// </summary>
    void Fire()
    {
        bulletTimer += Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime;
        // The volley interval is 1 over the repeat count capped at bulletMaxLine: a count of 10
        // fires every 0.1 s, while a count of 30 is capped to 20 and fires every 0.05 s.
        if (bulletTimer >= 1f / (Singleton.Instance.m_GameMgr.m_BulletRepeatTimes >= bulletMaxLine ? bulletMaxLine : Singleton.Instance.m_GameMgr.m_BulletRepeatTimes))
        {
            // Resetting to zero rather than subtracting the interval drops any time that overshot
            // it.
            bulletTimer = 0;
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateBullet);
            if (m_BulletType == BulletType.Normal)//普通攻击
            {
                GameObject effect = EffectMgr.Instance.ShowEffectLocal("Spray fire", Singleton.Instance.m_GameMgr.m_Player.m_BulletPos, Vector3.zero, false);
                BuildNormalBullet(Singleton.Instance.m_GameMgr.m_Player.m_BulletPos);
                // With the Wingman item, each normal volley is built twice more, from the left and
                // right skin muzzles, with those bullets flagged as wingman rounds.
                if (Singleton.Instance.m_GameMgr.m_ItemControl.m_ItemType == ItemType.Wingman)
                {
                    BuildNormalBullet(Singleton.Instance.m_GameMgr.m_Player.leftSkin.BulletPos, true);
                    BuildNormalBullet(Singleton.Instance.m_GameMgr.m_Player.rightSkin.BulletPos, true);
                }
            }
            else if (m_BulletType == BulletType.Scattering)//散弹
            {
                BuildScattering();
            }
            else if (m_BulletType == BulletType.Follow)//追踪弹
            {
                BuildFollow();
            }
            // Advanced once per volley of any type, giving a cycle of 0 to bulletMaxLine-1.
            bulletIndex++;
            if (bulletIndex >= bulletMaxLine)
            {
                bulletIndex = 0;
            }
        }
    }

    public void OnFixUpdate()
    {
       
    }

    /// <summary>
    /// 生成普通子弹
    /// </summary>
    public void BuildNormalBullet(GameObject parent = null, bool isWingman = false)
    {
        bulletAngler = 10;
        int Row = 1;//当前发射子弹分几行
        if (Singleton.Instance.m_GameMgr.m_BulletRepeatTimes < bulletMaxLine)//小于最大限制个子弹 只需要一行
        {
            Row = 1;
        }
        else//大于20颗子弹extend行
        {
            // current is the remainder of the repeat count over bulletMaxLine; when it is nonzero,
            // volleys whose bulletIndex is above it fire one row fewer. With Row 3 and current 5,
            // volleys at indices 0 to 5 get 3 rows and those at 6 to 19 get 2.
            Row = Mathf.CeilToInt(Singleton.Instance.m_GameMgr.m_BulletRepeatTimes / bulletMaxLine);
            int current = (int)Singleton.Instance.m_GameMgr.m_BulletRepeatTimes % bulletMaxLine;
            if (bulletIndex > current && current != 0)
            {
                Row--;
            }
        }
        // Each row is one bullet placed at the muzzle; SetLine has to come after the position is
        // set, because it records the current local x as the row's base.
        for (int row = 0; row < Row; row++)
        {
            BulletItem bullet = GetBullet();
            bullet.m_IsWingmanBullet = isWingman;
            bullet.transform.position = parent.transform.position;
            bullet.SetLine(row, Row);
        } 
    }

    /// <summary>
    /// Returns the rotation of bullet i in a fan of bulletRow bullets, in steps of bulletAngler.
    /// Even counts have no centre bullet: with step 10 and 4 bullets the angles are -5, -15, 5, 15.
    /// Odd counts keep one bullet at 0: with 5 bullets they are -10, -20, 0, 10, 20.
    /// </summary>
    private float GetBulletEulerAngle(int i, int bulletRow)
    {
        float angle = 0;

        //偶数
        if (bulletRow % 2 == 0)
        {
            int mid = bulletRow / 2;
            if (i < mid)
            {
                angle = -bulletAngler * (i + 1) + bulletAngler / 2;
            }
            else
            {
                angle = bulletAngler * (i - mid + 1) - bulletAngler / 2;
            }
        }
        else//奇数
        {
            int mid = Mathf.FloorToInt(bulletRow / 2f);
            if (i < mid)
            {
                angle = -bulletAngler * (i + 1);
            }
            else if (i == mid)
            {
                angle = 0;
            }
            else
            {
                angle = bulletAngler * (i - mid);
            }
        }
        return angle;
    }

    /// <summary>
    /// 生成散弹
    /// </summary>
    public void BuildScattering()
    {
        bulletAngler = 10;
        // Scatter fires 5 bullets plus one for each row beyond the first, fanned by
        // GetBulletEulerAngle; with num at 1 that is 5 bullets in 10-degree steps.
        int num = Mathf.CeilToInt(Singleton.Instance.m_GameMgr.m_BulletRepeatTimes / bulletMaxLine);
        for (int i = 0; i < 5 + (num - 1); i++)
        {
            BulletItem bullet = GetBullet();
            bullet.transform.position = Singleton.Instance.m_GameMgr.m_Player.m_BulletPos.transform.position;
            bullet.transform.localEulerAngles = new Vector3(0, 0, GetBulletEulerAngle(i, 5 + (num - 1)));
        }
        
    }

    /// <summary>
    /// 生成追踪弹
    /// </summary>
    public void BuildFollow()
    {
        bulletAngler = 3;
        int Row = 1;//当前发射子弹分几行
        if (Singleton.Instance.m_GameMgr.m_BulletRepeatTimes < bulletMaxLine)//小于最大限制个子弹 只需要一行
        {
            Row = 1;
        }
        else//大于20颗子弹extend行
        {
            // Uses the same row count as BuildNormalBullet, but the rows become a fan of angles 3
            // degrees apart instead of side-by-side lines.
            Row = Mathf.CeilToInt(Singleton.Instance.m_GameMgr.m_BulletRepeatTimes / bulletMaxLine);
            int current = (int)Singleton.Instance.m_GameMgr.m_BulletRepeatTimes % bulletMaxLine;
            if (bulletIndex > current && current != 0)
            {
                Row--;
            }
        }
        for (int row = 0; row < Row; row++)
        {
            BulletItem bullet = GetBullet();
            // Init(true) shows the rock child that GetBullet just hid, and SetTime restarts the
            // 20-second homing lifetime.
            bullet.Init(true);
            bullet.transform.position = Singleton.Instance.m_GameMgr.m_Player.m_BulletPos.transform.position;
            bullet.transform.localEulerAngles = new Vector3(0, 0, GetBulletEulerAngle(row, Row));
            bullet.SetTime();
        }
    }

    /// <summary>
    /// 获取子弹
    /// </summary>
    /// <returns></returns>
    public BulletItem GetBullet()
    {
        // Takes the oldest pooled bullet first; a fresh one is instantiated under this object only
        // when the pool is empty.
        BulletItem item = null;
        if (listBulletCatch.Count > 0)
        {
            item = listBulletCatch[0];
            listBulletCatch.RemoveAt(0);
        }
        else
        {
            GameObject itemObj = Gutil.InstanceGameObject("Game/Bullet/Bullet", gameObject);
            item = itemObj.AddComponent<BulletItem>();
        }
        // Every bullet handed out is reset here: skin set, rock hidden, collider on, object
        // active, rotation zeroed. Callers then set the position and any angle.
        item.InitSkin();
        item.Init();
        item.m_BoxCollider.enabled = true;
        item.gameObject.SetActive(true);
        item.transform.localEulerAngles = Vector3.zero;
        // Keeps the same bullet from being listed twice as live.
        if (!listBullet.Contains(item))
        {
            listBullet.Add(item);
        }
        return item;
    }

    /// <summary>
    /// 移除子弹
    /// </summary>
    /// <param name="bulletItem"></param>
    public void RemoveBullet(BulletItem bulletItem)
    {
        // A bullet already back in the pool is not pooled twice.
        if (listBulletCatch.Contains(bulletItem))
        {
            return;
        }
        listBullet.Remove(bulletItem);

        listBulletCatch.Add(bulletItem);
        bulletItem.gameObject.SetActive(false);
        // Parked far off at local x 10000 while it sits inactive in the pool.
        bulletItem.transform.localPosition = new Vector3(10000, 0, 0);

    }

    public void Reset()
    {
        // RemoveBullet deletes the element at i from listBullet, so i is stepped back to read the
        // next bullet at the same index; null entries are skipped and stay in the list.
        for (int i = 0; i < listBullet.Count; i++)
        {
            if (listBullet[i] != null)
            {
                RemoveBullet(listBullet[i]);
                i--;
            }
        }
    }
}
