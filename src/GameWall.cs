/*
 * Paints the play-field backdrop for a skin. On creation and on each UpdateBg event it chooses a
 * skin record, then sets the floor image, the lower backdrop sprite and the game camera's
 * background colour from it. With random skins on, id 0 picks skin 1001 and any other id picks
 * among unlocked skins; otherwise the saved m_SkinId decides.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EZCameraShake;

public class GameWall : MonoBehaviour
{
    public Td_Skin.Param m_skin
    {
        get;
        set;
    }
    private GameObject bgPos;
    private Image spr_Down;
    private Image m_Floor;
    private void Awake()
    {
        bgPos = Gutil.FindChirdInParent("bgPos", transform);
        spr_Down = Gutil.FindChirdInParent("spr_Down", transform).GetComponent<Image>();
        m_Floor = Gutil.FindChirdInParent("Floor", transform).GetComponent<Image>();
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateBg, UpdateBg);

        // Paints the first background. With random skins on, id 0 fixes it to skin 1001.
        UpdateBg(0, null);
    }

    private void OnDestroy()
    {
        // Unsubscribes so the event manager stops calling this wall once it is destroyed.
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateBg, UpdateBg);
    }

    public void UpdateBg(int id, object param)
    {
        if (Singleton.Instance.m_GameDataMgr.IsRandomSkin)
        {
            if (id == 0)
            {
                m_skin = TableMgr.Instance.GetSkin(1001);
            }
            else
            {
                // Candidates are unlocked skins other than 1000, and the pick is uniform among
                // them.
                List<Td_Skin.Param> skinList = TableMgr.Instance.GetSkinList();
                List<Td_Skin.Param> temp = new List<Td_Skin.Param>();
                for (int i = 0; i < skinList.Count; i++)
                {
                    if (Singleton.Instance.m_GameDataMgr.IsUnLockSkin(skinList[i].SkinId))
                    {
                        if (skinList[i].SkinId == 1000)
                        {
                            continue;
                        }
                        temp.Add(skinList[i]);
                    }
                }
                int index = UnityEngine.Random.Range(0, temp.Count);
                if (index == temp.Count)
                {
                    index = temp.Count - 1;
                }
                m_skin = temp[index];
            }
        }
        else
        {
            m_skin = TableMgr.Instance.GetSkin(Singleton.Instance.m_GameDataMgr.m_SkinId);
        }

        // Only skins 1007 and 1005 show an opaque floor sprite at y = -440. Every other skin hides
        // the floor with alpha 0 and moves it to -480.
        if (m_skin.SkinId == 1007)
        {
            m_Floor.sprite = Gutil.GetUISpriteByPath("Sprite/Scene/base_img_13_role_stand_location");
            m_Floor.color = new Color(1, 1, 1, 1);
            m_Floor.transform.localPosition = new Vector3(0, -440);
        }
        else if (m_skin.SkinId == 1005)
        {
            m_Floor.sprite = Gutil.GetUISpriteByPath("Sprite/Scene/base_img_12_role_stand_location");
            m_Floor.color = new Color(1, 1, 1, 1);
            m_Floor.transform.localPosition = new Vector3(0, -440);
        }
        else
        {
            m_Floor.color = new Color(1, 1, 1, 0);
            m_Floor.transform.localPosition = new Vector3(0, -480);
        }
        spr_Down.sprite = Gutil.GetUISpriteByPath(m_skin.Path);
        // Writes to GameMgr's m_Camera, which must already be assigned when the wall is created.
        Singleton.Instance.m_GameMgr.m_Camera.backgroundColor = Gutil.StringToColor(m_skin.HexColor);
        // Resizes the image to the sprite just assigned.
        spr_Down.SetNativeSize();
    }
}
