using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skin panel: one SkinItem tile per skin row, in a row centred on the panel. Choosing an unlocked
/// skin, or the random tile, saves the choice and redraws the scene; a locked skin changes nothing.
/// </summary>
public class SkinView : ViewBase
{
    /// <summary> The random tile's row in the skin table. </summary>
    private const int RandomSkinId = 1000;
    /// <summary> Distance between tile centres. </summary>
    private const float ItemSpace = 250;

    public GameObject m_SkinUI;
    /// <summary>
    /// The tile clicked last; SkinItem sets it after SelectItem has run.
    /// </summary>
    public SkinItem m_SelectItem;
    private GameObject m_Content;
    private Button btn_Close;

    public override void Init()
    {
        m_SkinUI = Gutil.InstanceGameObject("UI/Skin/SkinUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        m_Content = Gutil.FindChirdInParent("Content", m_SkinUI.transform);
        btn_Close = Gutil.FindChirdInParent("btn_Close", m_SkinUI.transform).GetComponent<Button>();
        btn_Close.onClick.AddListener(OnClickClose);

        List<Td_Skin.Param> skinList = TableMgr.Instance.GetSkinList();
        for (int i = 0; i < skinList.Count; i++)
        {
            GameObject item = Gutil.InstanceGameObject("UI/Skin/SkinItem", m_Content);
            item.name = "Skin_" + skinList[i].SkinId;
            item.transform.localPosition = new Vector3((i - (skinList.Count - 1) / 2f) * ItemSpace, 0);
            item.AddComponent<SkinItem>().Init(skinList[i], this);
        }
    }

    public override void Exit()
    {
        Object.Destroy(m_SkinUI);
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

    private void OnClickClose()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Skin);
    }
}
