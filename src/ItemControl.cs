/*
 * Spawns item pickups at an enemy's position, picks their type by table weight, and tracks one
 * timed effect at a time. GetItem(ItemType) resets any running effect and starts a timer. OnUpdate
 * advances that timer by the game manager's delta time and switches the effect off once its
 * duration is reached. Effects are changed through the bullet, coin, player and game managers
 * reached via Singleton.Instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具控制类
/// </summary>
public class ItemControl : MonoBehaviour {

    List<Item> m_ListItem;
    public ItemType m_ItemType = ItemType.None;
    private float m_NeedTime;
    /// <summary>
    /// Base durations in seconds for each item type; a type missing here makes the indexer in
    /// GetItem(ItemType) throw KeyNotFoundException.
    /// </summary>
    Dictionary<ItemType, float> dicItemTime;
    float timer;
    public ItemControl()
    {
        m_ListItem = new List<Item>();

        dicItemTime = new Dictionary<ItemType, float>();
        dicItemTime.Add(ItemType.Follow, 5);
        dicItemTime.Add(ItemType.Scattering, 5);
        dicItemTime.Add(ItemType.Ice, 1.5f);
        dicItemTime.Add(ItemType.Wingman, 10);
        dicItemTime.Add(ItemType.Suction, 5);
    }
    bool IsCreateItem()
    {
        // Int Random.Range yields 0..99, so 15 of the 100 values spawn an item, a 15% chance.
        if (Random.Range(0, 100) < 15)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 随机道具类型
    /// </summary>
    /// <returns></returns>
    public ItemType GetItemType()
    {
        List<Td_Item.Param> item = TableMgr.Instance.GetItemList();
        float weight = 0;
        for (int i = 0; i < item.Count; i++)
        {
            weight += item[i].weight;
        }
        // The float overload includes both ends. With weights 10 and 20, temp falls in 0..30, and
        // a draw under 10 picks the first entry.
        float temp = Random.Range(0, weight);
        float itemweight = 0;
        Debug.Log(temp);
        Debug.Log(weight);
        for (int i = 0; i < item.Count; i++)
        {
            itemweight += item[i].weight;
            if (temp < itemweight)
            {
                return (ItemType)item[i].Id;
            }
        }
        // Reached when the table is empty or the draw equals the total weight exactly, since no
        // entry then satisfies temp < itemweight.
        return ItemType.None;
    }
    public void BuildItem(EnemyItem enemyItem)
    {
        if (IsCreateItem())
        {
            Item item = GetItem();
            item.transform.localPosition = enemyItem.transform.localPosition;
            item.Init(GetItemType());
        }
    }
    public void GetItem(ItemType itemType)
    {
        // Clears any running effect first, so picking up a second item ends the previous one. The
        // duration is then stretched by the player's time level.
        ResetProperty();
        m_NeedTime = Gutil.GetItemTime(dicItemTime[itemType]);
        timer = 0;
        m_ItemType = itemType;
    }
    public void OnUpdate()
    {
        if (m_ItemType != ItemType.None)
        {
            timer += Singleton.Instance.m_GameMgr.m_DeltaTime;
            if (timer >= m_NeedTime)
            {
                switch (m_ItemType)
                {
                    case ItemType.Follow:
                        Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Normal;
                        break;
                    case ItemType.Scattering:
                        Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Normal;
                        break;
                    case ItemType.Suction:
                        Singleton.Instance.m_GameMgr.m_CoinControl.SuctionCoin(false);//吸金币
                        break;
                    // Wingman has no switch-off here, so for it the end of the timer only clears
                    // m_ItemType.
                    case ItemType.Wingman:
                        break;
                    case ItemType.Ice:
                        Singleton.Instance.m_GameMgr.IceItem(false);
                        break;
                }
                m_ItemType = ItemType.None;
                timer = 0;
            }
        }
        // Pressing the 1 key grants the Wingman effect directly.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            GetItem(ItemType.Wingman);
            Singleton.Instance.m_GameMgr.m_Player.SetWingman(true);
        }
    }
    Item GetItem()
    {
        GameObject obj = Gutil.InstanceGameObject("Game/Item/Item", gameObject);
        // When the instance is active, AddComponent runs Item.Awake at once, so the image and
        // rigidbody are cached before BuildItem calls Init.
        Item item = obj.AddComponent<Item>();
        item.transform.SetParent(transform);
        m_ListItem.Add(item);
        return item;
    }
    public void Remove(Item item)
    {
        m_ListItem.Remove(item);
        GameObject.Destroy(item.gameObject);
    }
    public void Reset()
    {
        ResetProperty();
        for (int i = 0; i < m_ListItem.Count; i--, i++)
        {
            Remove(m_ListItem[i]);
        }
    }
    void ResetProperty()
    {
        m_ItemType = ItemType.None;
        Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Normal;
        Singleton.Instance.m_GameMgr.m_CoinControl.SuctionCoin(false);//吸金币
        Singleton.Instance.m_GameMgr.IceItem(false);
        // Besides switching every effect off, this also restores Time.timeScale to 1.
        Time.timeScale = 1.0f;
    }
}
