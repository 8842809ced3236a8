/*
 * Pause overlay. Tapping puts the game back into Gaming, resumes enemies through GoOn and closes
 * the view. Exit then destroys the instantiated prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseView : ViewBase
{

	GameObject m_PauseUI;
	Button btn_Tap;

	public override void Init ()
	{
		m_PauseUI = Gutil.InstanceGameObject ("UI/PauseUI",Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
		btn_Tap = Gutil.FindChirdInParent ("btn_Tap", m_PauseUI.transform).GetComponent<Button> ();
		btn_Tap.onClick.AddListener (OnClickTap);

	}

	public override void Exit ()
	{
		Object.Destroy (m_PauseUI);
	}

	void OnClickTap()
	{
		Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
		Singleton.Instance.m_GameMgr.m_GameState = GameState.Gaming;
		Singleton.Instance.m_GameMgr.m_EnemyControl.GoOn ();
		Singleton.Instance.m_UIMgr.CloseView (ViewName.Pause);
	}


		
	
}
