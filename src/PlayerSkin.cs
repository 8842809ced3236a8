/*
 * Drives a character built from UI Images. Awake finds its parts by name and subscribes to the
 * UpdateBullet event, which plays the gun animation, and OnDestroy unsubscribes. Init loads each
 * part's sprite from the weapon table. Every frame, Update mirrors the figure toward its
 * horizontal movement and swings the legs from its x position.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSkin : MonoBehaviour
{
    GameObject Up;
    GameObject Down;
    GameObject GunPos;
    GameObject Leg_LeftRot;
    GameObject Leg_RightRot;
    GameObject Arm_RightRot;
    public float speed = 50f;
    public float maxAngle = 70f;
    public float manScale = 0.8f;
    private Vector3 pos;
    public GameObject BulletPos;

    Image[] images;
    #region 模型素材
    Image Arm_Left;
    Image Arm_Right;
    Image Leg_Right;
    Image Leg_Left;
    Image Body;
    Image Gun;
    #endregion

    private void Awake()
    {
        Up = Gutil.FindChirdInParent("Up", transform);
        Down = Gutil.FindChirdInParent("Down", transform);
        GunPos = Gutil.FindChirdInParent("GunPos", transform);
        Arm_Left = Gutil.FindChirdInParent("Arm_Left", transform).GetComponent<Image>();
        Arm_Right = Gutil.FindChirdInParent("Arm_Right", transform).GetComponent<Image>();
        Leg_Right = Gutil.FindChirdInParent("Leg_Right", transform).GetComponent<Image>();
        Leg_Left = Gutil.FindChirdInParent("Leg_Left", transform).GetComponent<Image>();
        Arm_RightRot = Gutil.FindChirdInParent("Arm_RightRot", transform);
        Body = Gutil.FindChirdInParent("Body", transform).GetComponent<Image>();
        Gun = Gutil.FindChirdInParent("Gun", transform).GetComponent<Image>();
        Leg_LeftRot = Gutil.FindChirdInParent("Leg_LeftRot", transform);
        Leg_RightRot = Gutil.FindChirdInParent("Leg_RightRot", transform);
        BulletPos = Gutil.FindChirdInParent("BulletPos", transform);
        // Captured once in Awake, so only the child Images active at that moment are tinted by
        // SetColor.
        images = GetComponentsInChildren<Image>();
        // Paired with RemoveEvent in OnDestroy, so the handler is unregistered when this object is
        // destroyed.
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateBullet, UpdateBulletCallBack);
    }
    public void Init(int id)
    {
        Td_Weapon.Param param = TableMgr.Instance.GetWeapon(id);
        // Sprite paths follow Path/role_<Id>_<part>; for example, Path "A" with Id 3 gives
        // "A/role_3_arm_left". SetNativeSize then sizes each image to its sprite.
        Arm_Left.sprite = Gutil.GetUISpriteByPath(param.Path + "/role_" + param.Id + "_arm_left");
        Arm_Left.SetNativeSize();
        Arm_Right.sprite = Gutil.GetUISpriteByPath(param.Path + "/role_" + param.Id + "_arm_right");
        Arm_Right.SetNativeSize();

        Leg_Right.sprite = Gutil.GetUISpriteByPath(param.Path + "/role_" + param.Id + "_leg_right");
        Leg_Right.SetNativeSize();
        Leg_Left.sprite = Gutil.GetUISpriteByPath(param.Path + "/role_" + param.Id + "_leg_left");
        Leg_Left.SetNativeSize();

        Body.sprite = Gutil.GetUISpriteByPath(param.Path + "/role_" + param.Id + "_head_plus_coat");
        Body.SetNativeSize();

        Gun.sprite = Gutil.GetUISpriteByPath(param.Path + "/role_" + param.Id + "_gun");
        Gun.SetNativeSize();

        BulletPos.transform.localPosition = new Vector3(param.GunPosX, param.GunPosY);
    }
    private void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateBullet, UpdateBulletCallBack);
    }
    private void UpdateBulletCallBack(int id, object param)
    {
        GunPos.GetComponent<Animation>().Play("Gun");
    }

    private void Update()
    {
        // pos holds last frame's position. Moving left makes the x scale negative and swaps GunPos
        // and Arm_Left between the Up and Down containers; with no change in x, the facing is
        // kept.
        if (pos.x > transform.position.x)
        {
            transform.localScale = new Vector3(-manScale, manScale, manScale);
            GunPos.transform.SetParent(Up.transform);
            Arm_Left.transform.SetParent(Down.transform);
        }
        else if (pos.x < transform.position.x)
        {
            transform.localScale = new Vector3(manScale, manScale, manScale);
            GunPos.transform.SetParent(Down.transform);
            Arm_Left.transform.SetParent(Up.transform);
        }
        // The angle follows |sin(x / speed)|, so the legs swing with distance moved rather than
        // time and freeze while standing still. Example: speed 50 and x ≈ 78.5 give t = 1, with
        // the left leg at +70° and the right at -70°; at x = 0 they reverse.
        Leg_LeftRot.transform.localEulerAngles = Vector3.Lerp(new Vector3(0, 0, -maxAngle), new Vector3(0, 0, maxAngle), Mathf.Abs(Mathf.Sin(transform.position.x / speed)));
        Leg_RightRot.transform.localEulerAngles = Vector3.Lerp(new Vector3(0, 0, maxAngle), new Vector3(0, 0, -maxAngle), Mathf.Abs(Mathf.Sin(transform.position.x / speed)));
        pos = transform.position;
    }

    public void SetColor(bool state)
    {
        if (state)
        {
            for (int i = 0; i < images.Length; i++)
            {
                images[i].color = new Color(1, 1, 1, 0.3f);
            }
            // The new manScale takes effect only when Update next sees the x position change, and
            // passing false does not restore it.
            manScale = 0.7f;
        }
        else
        {
            for (int i = 0; i < images.Length; i++)
            {
                images[i].color = new Color(1, 1, 1, 1);
            }
        }
    }
}
