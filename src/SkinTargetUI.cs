using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one skin (an unlocked one with a "new" mark); a tap anywhere on it closes it.
/// </summary>
public class SkinTargetUI : MonoBehaviour
{
    private Image spr_Icon;
    private GameObject m_New;

    private void Awake()
    {
        spr_Icon = Gutil.FindChirdInParent("spr_Icon", transform).GetComponent<Image>();
        m_New = Gutil.FindChirdInParent("New", transform);
        GetComponent<Button>().onClick.AddListener(OnClickClose);
    }

    public void Init(Td_Skin.Param skin, bool isNew)
    {
        spr_Icon.sprite = Gutil.GetUISpriteByPath(skin.Icon);
        m_New.SetActive(isNew);
    }

    private void OnClickClose()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Destroy(gameObject);
    }
}
