using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Weapon panel: a tile per weapon row (Weapon_&lt;id&gt;, showing its gun or a lock) and a random
/// tile (Weapon_Random). Choosing an unlocked weapon, or the random tile, saves the choice and
/// re-dresses the player; a locked weapon changes nothing.
/// </summary>
public class WeaponView : ViewBase
{
    /// <summary> Tiles per row, and the distance between tile centres. </summary>
    private const int ItemColumn = 3;
    private const float ItemSpace = 300;

    private GameObject m_WeaponUI;
    private GameObject m_Content;
    private Button btn_Close;

    public override void Init()
    {
        m_WeaponUI = Gutil.InstanceGameObject("UI/Weapon/WeaponUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        m_Content = Gutil.FindChirdInParent("Content", m_WeaponUI.transform);
        btn_Close = Gutil.FindChirdInParent("btn_Close", m_WeaponUI.transform).GetComponent<Button>();
        btn_Close.onClick.AddListener(OnClickClose);

        List<Td_Weapon.Param> weaponList = TableMgr.Instance.GetWeaponList();
        for (int i = 0; i < weaponList.Count; i++)
        {
            Td_Weapon.Param tdWeapon = weaponList[i];
            GameObject item = CreateItem("Weapon_" + tdWeapon.Id, i);
            bool isUnLock = Singleton.Instance.m_GameDataMgr.IsUnLockWeapon(tdWeapon.Id);
            GameObject spr_Weapon = Gutil.FindChirdInParent("spr_Weapon", item.transform);
            spr_Weapon.GetComponent<Image>().sprite = Gutil.GetUISpriteByPath(tdWeapon.Path + "/role_" + tdWeapon.Id + "_gun");
            spr_Weapon.SetActive(isUnLock);
            Gutil.FindChirdInParent("Lock", item.transform).SetActive(!isUnLock);
            item.GetComponent<Button>().onClick.AddListener(() => OnClickWeapon(tdWeapon.Id));
        }
        GameObject random = CreateItem("Weapon_Random", weaponList.Count);
        Gutil.FindChirdInParent("Random", random.transform).SetActive(true);
        random.GetComponent<Button>().onClick.AddListener(OnClickRandom);
    }

    public override void Exit()
    {
        Object.Destroy(m_WeaponUI);
    }

    /// <summary>
    /// A tile in a grid of ItemColumn columns, filled row by row from the top.
    /// </summary>
    private GameObject CreateItem(string name, int index)
    {
        GameObject item = Gutil.InstanceGameObject("UI/Weapon/WeaponItem", m_Content);
        item.name = name;
        item.transform.localPosition = new Vector3((index % ItemColumn - (ItemColumn - 1) / 2f) * ItemSpace, -(index / ItemColumn) * ItemSpace);
        return item;
    }

    private void OnClickWeapon(int weaponId)
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        if (!Singleton.Instance.m_GameDataMgr.IsUnLockWeapon(weaponId))
        {
            return;
        }
        Singleton.Instance.m_GameDataMgr.IsWeaponRandom = false;
        Singleton.Instance.m_GameDataMgr.m_WeaponId = weaponId;
        Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdatePlayer);
    }

    private void OnClickRandom()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.IsWeaponRandom = true;
        Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdatePlayer);
    }

    private void OnClickClose()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Weapon);
    }
}
