using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A panel of tiles to choose from (SkinView, WeaponView): the panel prefab on the UI canvas, its
/// Content holding the tiles, and its btn_Close closing the view.
/// </summary>
public abstract class ChooseView : ViewBase
{
    /// <summary> Tiles per row, and the distance between tile centres. </summary>
    private const int ItemColumn = 4;
    private const float ItemSpace = 250;

    private ViewName m_ViewName;
    private GameObject m_UI;
    private GameObject m_Content;

    /// <summary>
    /// Opens the panel of the view of that name; returns the panel.
    /// </summary>
    protected GameObject InitPanel(string path, ViewName viewName)
    {
        m_ViewName = viewName;
        m_UI = Gutil.InstanceGameObject(path, Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        m_Content = Gutil.FindChirdInParent("Content", m_UI.transform);
        Gutil.FindChirdInParent("btn_Close", m_UI.transform).GetComponent<Button>().onClick.AddListener(OnClickClose);
        return m_UI;
    }

    /// <summary>
    /// The tile at that index in the Content, rows of ItemColumn filled from the top.
    /// </summary>
    protected GameObject CreateItem(string path, string name, int index)
    {
        GameObject item = Gutil.InstanceGameObject(path, m_Content);
        item.name = name;
        item.transform.localPosition = new Vector3((index % ItemColumn - (ItemColumn - 1) / 2f) * ItemSpace, -(index / ItemColumn) * ItemSpace);
        return item;
    }

    public override void Exit()
    {
        Object.Destroy(m_UI);
    }

    private void OnClickClose()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(m_ViewName);
    }
}
