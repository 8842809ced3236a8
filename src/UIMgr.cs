using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the UI canvas, the coin bar on it, and the views open on it, one per ViewName.
/// </summary>
public class UIMgr
{
    private Canvas m_Canvas;
    private Dictionary<ViewName, ViewBase> m_DicView = new Dictionary<ViewName, ViewBase>();

    public CoinUI m_CoinUI;

    /// <summary>
    /// The canvas goes under the Singleton object, at its origin with scale 1.
    /// </summary>
    public void Init()
    {
        m_Canvas = Gutil.InstanceGameObject("UI/Canvas", Singleton.Instance.gameObject).GetComponent<Canvas>();
        m_CoinUI = Gutil.InstanceGameObject("UI/CoinUI", m_Canvas.gameObject).AddComponent<CoinUI>();
    }

    public Canvas GetCanvas()
    {
        return m_Canvas;
    }

    /// <summary>
    /// A view already open under this name is closed first, so a second Show replaces it.
    /// </summary>
    public void Show(ViewName viewName, ViewBase view)
    {
        CloseView(viewName);
        view.Init();
        view.OnRegister();
        m_DicView[viewName] = view;
    }

    /// <summary>
    /// Does nothing when no view is open under this name.
    /// </summary>
    public void CloseView(ViewName viewName)
    {
        ViewBase view;
        if (m_DicView.TryGetValue(viewName, out view))
        {
            m_DicView.Remove(viewName);
            view.OnUnRegister();
            view.Exit();
        }
    }

    /// <summary>
    /// The view open under this name, or null.
    /// </summary>
    public ViewBase GetView(ViewName viewName)
    {
        ViewBase view;
        m_DicView.TryGetValue(viewName, out view);
        return view;
    }
}
