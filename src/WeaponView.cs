using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Weapon panel: a tile per weapon row (Weapon_&lt;id&gt;, showing its gun or a lock) and a random
/// tile (Weapon_Random). Choosing an unlocked weapon, or the random tile, saves the choice and
/// re-dresses the player; a locked weapon changes nothing.
/// </summary>
public class WeaponView : ChooseView
{
    public override void Init()
    {
        InitPanel("UI/Weapon/WeaponUI", ViewName.Weapon);
        List<Td_Weapon.Param> weaponList = TableMgr.Instance.GetWeaponList();
        for (int i = 0; i < weaponList.Count; i++)
        {
            Td_Weapon.Param tdWeapon = weaponList[i];
            GameObject item = CreateItem("UI/Weapon/WeaponItem", "Weapon_" + tdWeapon.Id, i);
            bool isUnLock = Singleton.Instance.m_GameDataMgr.IsUnLockWeapon(tdWeapon.Id);
            GameObject spr_Weapon = Gutil.FindChirdInParent("spr_Weapon", item.transform);
            spr_Weapon.GetComponent<Image>().sprite = Gutil.GetUISpriteByPath(tdWeapon.Path + "/role_" + tdWeapon.Id + "_gun");
            spr_Weapon.SetActive(isUnLock);
            Gutil.FindChirdInParent("Lock", item.transform).SetActive(!isUnLock);
            item.GetComponent<Button>().onClick.AddListener(() => OnClickWeapon(tdWeapon.Id));
        }
        GameObject random = CreateItem("UI/Weapon/WeaponItem", "Weapon_Random", weaponList.Count);
        Gutil.FindChirdInParent("Random", random.transform).SetActive(true);
        random.GetComponent<Button>().onClick.AddListener(OnClickRandom);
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
}
