using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads each table from Resources/Table once, when first used.
/// </summary>
public class TableMgr
{
    private static TableMgr instance;
    public static TableMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TableMgr();
            }
            return instance;
        }
    }

    private Td_Item m_TdItem;
    private Td_Skin m_TdSkin;
    private Td_Weapon m_TdWeapon;
    private Td_EnemyAction m_TdEnemyAction;
    private Td_EnemyGroup m_TdEnemyGroup;

    private TableMgr()
    {
        m_TdItem = LoadTable<Td_Item>("Item");
        m_TdSkin = LoadTable<Td_Skin>("Skin");
        m_TdWeapon = LoadTable<Td_Weapon>("Weapon");
        m_TdEnemyAction = LoadTable<Td_EnemyAction>("EnemyAction");
        m_TdEnemyGroup = LoadTable<Td_EnemyGroup>("EnemyGroup");
    }

    private T LoadTable<T>(string name)
    {
        TextAsset textAsset = Resources.Load<TextAsset>("Table/" + name);
        return JsonUtility.FromJson<T>(textAsset.text);
    }

    /// <summary>
    /// null when no row has that id.
    /// </summary>
    public Td_Item.Param GetItem(int id)
    {
        return m_TdItem.Params.Find(p => p.Id == id);
    }

    public List<Td_Item.Param> GetItemList()
    {
        return m_TdItem.Params;
    }

    public Td_Skin.Param GetSkin(int skinId)
    {
        return m_TdSkin.Params.Find(p => p.SkinId == skinId);
    }

    /// <summary>
    /// In table order, the random tile 1000 first.
    /// </summary>
    public List<Td_Skin.Param> GetSkinList()
    {
        return m_TdSkin.Params;
    }

    public Td_Weapon.Param GetWeapon(int id)
    {
        return m_TdWeapon.Params.Find(p => p.Id == id);
    }

    public List<Td_Weapon.Param> GetWeaponList()
    {
        return m_TdWeapon.Params;
    }

    /// <summary>
    /// The row of that level; levels past the table's last row play its last row again.
    /// </summary>
    public Td_EnemyAction.Param getEnemyAction(int level)
    {
        return m_TdEnemyAction.Params.Find(p => p.Id == level) ?? m_TdEnemyAction.Params[m_TdEnemyAction.Params.Count - 1];
    }

    public Td_EnemyGroup.Param GetEnemyGroup(int id)
    {
        return m_TdEnemyGroup.Params.Find(p => p.Id == id);
    }
}
