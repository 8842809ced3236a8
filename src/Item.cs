/*
 * A pickup that shows an item icon, is launched by a physics impulse in Init, and applies its
 * effect when a collider tagged "Player" enters its trigger. Init relies on the image and
 * Rigidbody2D cached in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 道具图片
/// </summary>
public class Item : MonoBehaviour
{
    ItemType itemType;
    Image spr_Item;
    Rigidbody2D m_Rigibody2d;
    public ItemType m_ItemType
    {
        get
        {
            return itemType;
        }
        set
        {
            itemType = value;
        }
    }
    private void Awake()
    {
        spr_Item = Gutil.FindChirdInParent("spr_Item", transform).GetComponent<Image>();
        m_Rigibody2d = GetComponent<Rigidbody2D>();
    }
    public void Init(ItemType itemType)
    {
        m_ItemType = itemType;
        Td_Item.Param param = TableMgr.Instance.GetItem((int)itemType);
        spr_Item.sprite = Gutil.GetUISpriteByPath("Sprite/Item/"+ param.Icon);
        // Int Random.Range excludes its maximum, so the sideways push is -15000..14999, while the
        // upward push is always 18000.
        m_Rigibody2d.AddForce(new Vector2(Random.Range(-15000, 15000), 18000));
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            Singleton.Instance.m_GameMgr.m_ItemControl.Remove(this);
            // GetItem first resets every active effect, so the switch that turns this item's
            // effect on has to come after it. Remove's Destroy is deferred, so the rest of this
            // method still runs.
            Singleton.Instance.m_GameMgr.m_ItemControl.GetItem(m_ItemType);
            switch (m_ItemType)
            {
                case ItemType.Follow:
                    Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Follow;
                    break;
                case ItemType.Scattering:
                    Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Scattering;
                    break;
                case ItemType.Suction:
                    Singleton.Instance.m_GameMgr.m_CoinControl.SuctionCoin(true);//吸金币
                    break;
                case ItemType.Wingman:
                    Singleton.Instance.m_GameMgr.m_Player.SetWingman(true);
                    break;
                case ItemType.Ice:
                    Singleton.Instance.m_GameMgr.IceItem(true);
                    break;
            }
        }
    }
}
