using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skin panel: one SkinItem tile per skin row. Choosing an unlocked skin, or the random tile,
/// saves the choice and redraws the scene; a locked skin changes nothing.
/// </summary>
public class SkinView : ChooseView
{
    /// <summary> The random tile's row in the skin table. </summary>
    private const int RandomSkinId = 1000;

    public GameObject m_SkinUI;
    /// <summary>
    /// The tile clicked last; SkinItem sets it after SelectItem has run.
    /// </summary>
    public SkinItem m_SelectItem;

    public override void Init()
    {
        m_SkinUI = InitPanel("UI/Skin/SkinUI", ViewName.Skin);
        List<Td_Skin.Param> skinList = TableMgr.Instance.GetSkinList();
        for (int i = 0; i < skinList.Count; i++)
        {
            CreateItem("UI/Skin/SkinItem", "Skin_" + skinList[i].SkinId, i).AddComponent<SkinItem>().Init(skinList[i], this);
        }
    }

    /// <summary>
    /// Called by a tile when it is clicked.
    /// </summary>
    public void SelectItem(GameObject item)
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Td_Skin.Param tdSkin = item.GetComponent<SkinItem>().m_TdSkin;
        if (tdSkin.SkinId == RandomSkinId)
        {
            Singleton.Instance.m_GameDataMgr.IsRandomSkin = true;
        }
        else if (Singleton.Instance.m_GameDataMgr.IsUnLockSkin(tdSkin.SkinId))
        {
            Singleton.Instance.m_GameDataMgr.IsRandomSkin = false;
            Singleton.Instance.m_GameDataMgr.m_SkinId = tdSkin.SkinId;
        }
        else
        {
            return;
        }
        Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateBg);
    }
}
