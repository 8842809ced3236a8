/*
 * One entry in the skin picker. Init binds a skin record and the SkinView, sets the icon and shows
 * the lock or skin state. Clicking reports the entry to SkinView, and each frame it scales with
 * its distance from the SkinUI centre.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour {

	Image spr_Select;
	Image spr_Skin;
	Button btn;
	GameObject m_Lock;
	GameObject m_Skin;
	GameObject m_Random;
	public Td_Skin.Param m_TdSkin { get; set; }

	SkinView m_SkinView;

	// Use this for initialization
	void Awake () {
		spr_Skin = Gutil.FindChirdInParent ("spr_Skin", transform).GetComponent<Image> ();
		spr_Select = Gutil.FindChirdInParent ("spr_Select", transform).GetComponent<Image> ();
		m_Lock = Gutil.FindChirdInParent ("Lock", transform);
		m_Skin = Gutil.FindChirdInParent ("Skin", transform);
		m_Random = Gutil.FindChirdInParent ("Random", transform);
		btn = GetComponent<Button> ();
		btn.onClick.AddListener (OnClickItem);
	}

	public void Init(Td_Skin.Param tdSkin, SkinView skinview)
	{
		m_TdSkin = tdSkin;
		m_SkinView = skinview;
		spr_Skin.sprite = Gutil.GetUISpriteByPath (tdSkin.Icon);

		// Skin id 1000 skips the unlock check and only activates the Random child.
		if (m_TdSkin.SkinId != 1000) {
			if (Singleton.Instance.m_GameDataMgr.IsUnLockSkin (m_TdSkin.SkinId)) {
				m_Lock.gameObject.SetActive (false);
				m_Skin.gameObject.SetActive (true);
			} else {
				m_Lock.gameObject.SetActive (true);
				m_Skin.gameObject.SetActive (false);
			}
		} else {
			m_Random.SetActive (true);
		}
	}


	public void ShowSelect(bool state)
	{
	}

	void OnClickItem()
	{
		m_SkinView.SelectItem (gameObject);
		m_SkinView.m_SelectItem = this;
	}

	void Update()
	{
		// Scale goes from 1.5 at the SkinUI x position down to 1 at 200 units away. For example,
		// 100 units away gives 1.25. Vector3.Lerp clamps its factor, so entries farther out stay
		// at 1.
		transform.localScale = Vector3.Lerp (new Vector3 (1.5f, 1.5f, 1.5f), Vector3.one, (Mathf.Abs (transform.position.x - m_SkinView.m_SkinUI.transform.position.x) / 200));
	}
}
