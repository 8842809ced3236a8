/*
 * Builds the consent popup on the UI canvas; its one button plays the click, records consent in
 * the game data and closes the view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Consent screen; MainView opens it until the player has agreed once.
/// </summary>
public class GdprView : ViewBase
{
    private GameObject m_GdprUI;
    private Button btn_Agree;

    public override void Init()
    {
        m_GdprUI = Gutil.InstanceGameObject("UI/GdprUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        btn_Agree = Gutil.FindChirdInParent("btn_Agree", m_GdprUI.transform).GetComponent<Button>();
        btn_Agree.onClick.AddListener(OnClickAgree);
    }

    public override void Exit()
    {
        Object.Destroy(m_GdprUI);
    }

    private void OnClickAgree()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.m_IsGdpr = true;
        // CloseView removes the view from UIMgr's table and then calls Exit, which destroys the
        // popup.
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Gdpr);
    }
}
