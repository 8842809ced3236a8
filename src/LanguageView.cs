using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Language panel: the buttons btn_Lang_0, btn_Lang_1, ... of the prefab name the language table's
/// languages in order; choosing one saves it, relabels the open views and closes the panel.
/// </summary>
public class LanguageView : ViewBase
{
    private GameObject m_LanguageUI;

    public override void Init()
    {
        m_LanguageUI = Gutil.InstanceGameObject("UI/LanguageUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        List<string> languages = Singleton.Instance.m_GameLanguage.GetLanguages();
        for (int i = 0; i < languages.Count; i++)
        {
            int language = i;
            GameObject btn_Lang = Gutil.FindChirdInParent("btn_Lang_" + i, m_LanguageUI.transform);
            Gutil.FindChirdInParent("lbl_Lang", btn_Lang.transform).GetComponent<Text>().text = languages[i];
            btn_Lang.GetComponent<Button>().onClick.AddListener(() => OnClickLanguage(language));
        }
    }

    public override void Exit()
    {
        Object.Destroy(m_LanguageUI);
    }

    private void OnClickLanguage(int language)
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.m_Language = language;
        Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateLanguage);
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Language);
    }
}
