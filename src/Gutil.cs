/*
 * Static helpers with no state of their own. They instantiate prefabs under a parent with a reset
 * local transform, find children by name, load sprites from Resources, and format numbers and
 * colours. Some also read Singleton.Instance managers, such as the UI canvas, the wall skin and
 * the time level, so their results depend on those managers' current values.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gutil
/// </summary>
public class Gutil : MonoBehaviour {

    /// <summary> 实例化GameObject资源 </summary>
    /// <param name="path">资源路径</param>
    ///  <param name="parent">父节点</param>
    public static GameObject InstanceGameObject(string path,GameObject parent)
    {
        // Resets local position and scale after parenting, so the instance sits at the parent's
        // origin at unit scale whatever the prefab's saved transform.
        GameObject obj = GameObject.Instantiate(Resources.Load(path) as GameObject, parent.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        return obj;
    }
    public static GameObject InstanceGameObject(GameObject obj, GameObject parent)
    {
        GameObject go = GameObject.Instantiate(obj,parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }
    /// <summary>
    /// Searches depth first: a non-matching child's whole subtree is searched before its next
    /// sibling, and the first match in that order wins. The parent itself is never compared, and
    /// the result is null when nothing matches.
    /// </summary>
    public static  GameObject FindChirdInParent(string name,Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            if (name == parent.GetChild(i).name)
            {
                return parent.GetChild(i).gameObject;
            }
            else
            {
                GameObject obj = FindChirdInParent(name, parent.GetChild(i));
                if (obj != null)
                {
                    return obj;
                }
            }
        }
        return null;
    }
    public static void ClearList(Transform tran)
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same during the
        // loop and every child is removed.
        for (int i = 0; i < tran.childCount; i++)
        {
            GameObject.Destroy(tran.GetChild(i).gameObject);
        }
    }
    public static Sprite GetUISprite(string spriteName)
    {
        // When no Sprite exists at the path, the method logs a message and returns null to the
        // caller.
        Sprite sprite = Resources.Load("Sprite/UI/" + spriteName, typeof(Sprite)) as Sprite;
        if (sprite == null)
        {
            Debug.Log("<color=#00FFB5>Sprite</color>" + spriteName + " Not Found!!");
        }
        return sprite;
    }
    public static Sprite GetUISpriteByPath(string path)
    {
        Sprite sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
        if (sprite == null)
        {
            Debug.Log("<color=#00FFB5>Sprite</color>" + path + " Not Found!!");
        }
        return sprite;
    }

    public static string ConvertNum(float num)
    {
        string str = string.Empty;
        // Example: 999.4 gives "999", 1530 gives "1.5K" and 2500000 gives "2.5M". Values of
        // 1000000000 or more match no branch and return string.Empty.
        if (num < 1000)
        {
            str = num.ToString("f0");
        }
        else if (num >= 1000 && num < 1000000)
        {
            str = (num / 1000).ToString("f1") + "K";
        }
        else if (num >= 1000000 && num < 1000000000)
        {
            str = (num / 1000000).ToString("f1") + "M";
        }
        return str;
    }
    public static GameObject CreateCamerRender(GameObject parent,int offsetIndex = 0)
    {
        GameObject Render = Gutil.InstanceGameObject("UI/CamerRenderTex", parent);
        // Each offsetIndex shifts the render 2000 units along x, so indices 0, 1 and 2 land at
        // local x 10000, 12000 and 14000.
        Render.transform.localPosition = new Vector3(10000 + offsetIndex*2000, 0, 0);
        return Render;
    }
    /// <summary>
    /// 把世界坐标转化为UGUI坐标
    /// </summary>
    ///<param name="pos">世界坐标位置</param>
    public static Vector2 ConvertWorldPosToUguiPos(Vector3 pos)
    {
        Canvas canvas = Singleton.Instance.m_UIMgr.GetCanvas();
        Vector2 uguiSize = canvas.GetComponent<RectTransform>().sizeDelta;
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(pos);
        Vector2 uguiPos;
        // Moves the origin to the screen centre, then scales by canvas size over screen size.
        // Example: a 1920x1080 screen, a 1280x720 canvas and the screen point (1440, 540) give
        // (480, 0), then (320, 0).
        uguiPos.x = screenPoint.x - Screen.width / 2;
        uguiPos.y = screenPoint.y - Screen.height / 2;
        Vector2 uguiResultVector2;
        uguiResultVector2.x = uguiPos.x / Screen.width * uguiSize.x;
        uguiResultVector2.y = uguiPos.y / Screen.height * uguiSize.y;
        return uguiResultVector2;
    }
    /// <summary>
    /// 展示的皮肤ui
    /// </summary>
    /// <param name="parent">父节点</param>
    /// <param name="skin">皮肤</param>
    public static void ShowTargentUI(GameObject parent, Td_Skin.Param skin,bool isNew = false)
    {
        GameObject target = InstanceGameObject("UI/Skin/SkinTargetUI",parent);
        SkinTargetUI targetUI = target.AddComponent<SkinTargetUI>();
        targetUI.Init(skin,isNew);
    }

    /// <summary>
    /// 转换rgb值
    /// </summary>
    /// <param name="colorStr">"407faa"</param>
    public static Color StringToColor(string colorStr)
    {
        if(string.IsNullOrEmpty(colorStr))
        {
            return new Color();
        }
        // AllowHexSpecifier accepts bare hex digits only, so a leading "#" or "0x" makes int.Parse
        // throw FormatException.
        int num = int.Parse(colorStr, System.Globalization.NumberStyles.AllowHexSpecifier);
        return IntToColor(num);
    }
    /// <summary>
    /// 转换rgb值
    /// </summary>
    /// <param name="colorInt">"16进制颜色"</param>
    public static Color IntToColor(int colorInt)
    {
        float unit = 255.0f;
        // Bits 16-23 become red, 8-15 green and 0-7 blue; any higher bits are ignored and alpha is
        // always 1. Example: 0x336699 gives 51, 102 and 153, that is (0.2, 0.4, 0.6).
        int colorb = 0xFF & colorInt;
        int colorg = 0xFF00 & colorInt;
        colorg >>= 8;
        int colorr = 0xFF0000 & colorInt;
        colorr >>= 16;
        Color color = new Color(colorr / unit, colorg / unit, colorb / unit, 1);
        return color;
    }
    /// <summary>
    /// 皮肤1006和1007是否变色
    /// </summary>
    public static bool SkinChangeColor()
    {
        if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1007 || Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1006)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取道具持续时间
    /// </summary>
    /// <param name="time">加速前持续时间</param>
    /// <returns>加速后持续时间</returns>
    public static float GetItemTime(float time)
    {
        // A time level of 1 leaves the duration unchanged, and each higher level adds one term
        // through the overload below.
        if(Singleton.Instance.m_GameDataMgr.m_TimeLevel == 1)
        {
            return time;
        }
        return GetItemTime(time, 1);
    }
    static float GetItemTime(float time, int Level)
    {
        // Adds 0.9314^Level per call until Level reaches m_TimeLevel - 1. Example: at level 3 a
        // 5-second item gets 5 + 0.9314 + 0.8675, about 6.80 seconds.
        float newTime = time + 1.0f * Mathf.Pow(0.9314f, Level);
        if (Level >= Singleton.Instance.m_GameDataMgr.m_TimeLevel - 1)
        {
            return newTime;
        }
        else
        {
            return GetItemTime(newTime, Level + 1);
        }
    }
}
