/*
 * Revive prompt. Init builds the panel and shows either the owned-heart count or the buy section.
 * It plays RelifeAni or RelifeAniNoAds depending on whether a Revive ad is ready. The player can
 * revive by watching an ad, spend one heart, buy hearts through IAPManager, or restart. Each heart
 * purchase arrives as AddLifeCallBack and adds ten hearts. A revive sets GameState.Relive and a
 * restart sets GameState.Result before the view closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReliveView : ViewBase
{
	ReliveUI reliveUI;
	Button btn_Revive;
	Button btn_Restart;
	Button btn_BuyLife;
	GameObject m_Buy;
	GameObject m_Have;
	Text lbl_HeartNum;
	/// <summary>
	/// Click timestamp of the last Revive request. The starting value of -1 keeps the answer to
	/// Init's 0-stamped check from matching.
	/// </summary>
	long ReviveTimer = -1;

	public override void Init ()
	{
		reliveUI = Gutil.InstanceGameObject ("UI/ReliveUI",Singleton.Instance.m_UIMgr.GetCanvas().gameObject).AddComponent<ReliveUI>();
		btn_Revive = Gutil.FindChirdInParent ("btn_Revive", reliveUI.transform).GetComponent<Button> ();
		btn_Revive.onClick.AddListener (OnClickRevive);

		btn_BuyLife = Gutil.FindChirdInParent ("btn_BuyLife", reliveUI.transform).GetComponent<Button> ();
		btn_BuyLife.onClick.AddListener (OnClickBuyLife);

		btn_Restart = Gutil.FindChirdInParent ("btn_ReStart", reliveUI.transform).GetComponent<Button> ();
		btn_Restart.onClick.AddListener (OnClickRestart);

		m_Buy = Gutil.FindChirdInParent ("Buy", reliveUI.transform);
		m_Have = Gutil.FindChirdInParent ("Have", reliveUI.transform);
		lbl_HeartNum = Gutil.FindChirdInParent ("lbl_HeartNum", reliveUI.transform).GetComponent<Text> ();
		lbl_HeartNum.text = Singleton.Instance.m_GameDataMgr.m_HeartNUm.ToString ();
		// A heart count above zero shows the Have group, while zero or below shows Buy.
		// AddLifeCallBack repeats this check after a purchase.
		if (Singleton.Instance.m_GameDataMgr.m_HeartNUm > 0) {
			m_Buy.gameObject.SetActive (false);
			m_Have.gameObject.SetActive (true);
		} else {
			m_Buy.gameObject.SetActive (true);
			m_Have.gameObject.SetActive (false);
		}

		// Passing 0 makes this a bare availability check, whose result only chooses the animation.
		if(Singleton.Instance.m_GSdk.AdAvailable ("Revive", 0L))
		{
			reliveUI.GetComponent<Animation>().Play ("RelifeAni");
		}
		else
		{
			reliveUI.GetComponent<Animation>().Play ("RelifeAniNoAds");
		}
	}

	public override void OnRegister ()
	{
		Singleton.Instance.m_EventMgr.AddEvent (EventName.AdRequestCallBack, AdRequestCallBack);
		Singleton.Instance.m_EventMgr.AddEvent (EventName.AdMoiveEnd, AdMoiveEndCallBack);
		Singleton.Instance.m_EventMgr.AddEvent (EventName.AdClose, AdCloseCallBack);
		Singleton.Instance.m_EventMgr.AddEvent (EventName.AddLifeCallBack, AddLifeCallBack);
	}

	public override void OnUnRegister ()
	{
		Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AdRequestCallBack, AdRequestCallBack);
		Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AdMoiveEnd, AdMoiveEndCallBack);
		Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AdClose, AdCloseCallBack);
		Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AddLifeCallBack, AddLifeCallBack);
	}

	void AdMoiveEndCallBack(int id, object param)
	{
		string json = (string)param;
		AdsitData data = JsonUtility.FromJson<AdsitData> (json);
		if (data != null)
		{
			if (data.adSite == "Revive")
			{
				// Finishing the Revive ad grants the revive without spending a heart.
				Singleton.Instance.m_GameMgr.m_GameState = GameState.Relive;
				Singleton.Instance.m_UIMgr.CloseView (ViewName.Relife);
			}
		}

	}

	void AdRequestCallBack(int id, object param)
	{
		string json = (string)param;
		AdsitData data = JsonUtility.FromJson<AdsitData> (json);
		if (data != null)
		{
			// Both the site and the timestamp must match, so only the answer to the OnClickRevive
			// request shows the ad.
			if (data.adSite == "Revive" && data.adReqTime == ReviveTimer)
			{
				Singleton.Instance.m_GSdk.DisplayAd ("Revive", ReviveTimer);
				
			}
		}
	}

	public void AdCloseCallBack(int id, object param)
	{
		string json = (string)param;
		AdsitData data = JsonUtility.FromJson<AdsitData> (json);
		if (data != null)
		{
			
		}
	}

	public override void Exit ()
	{
		Object.Destroy (reliveUI.gameObject);
	}

	void OnClickRevive()
	{
		Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
		reliveUI.GetComponent<Animation> ().Stop ();
		// Each click takes a new timestamp, so answers to earlier requests no longer match in
		// AdRequestCallBack.
		ReviveTimer = TimeUtil.GetNowTimeFrom1970 ();
		if (Singleton.Instance.m_GSdk.AdAvailable ("Revive", ReviveTimer))
		{
			Singleton.Instance.m_GSdk.DisplayAd ("Revive", ReviveTimer);
		}
	}


	void OnClickBuyLife()
	{
		Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
		// With hearts, one is spent and the revive is immediate. With none, a purchase starts and
		// the view stays open until AddLifeCallBack refreshes the count and groups.
		if (Singleton.Instance.m_GameDataMgr.m_HeartNUm > 0) {
			Singleton.Instance.m_GameDataMgr.m_HeartNUm--;
			Singleton.Instance.m_GameMgr.m_GameState = GameState.Relive;
			Singleton.Instance.m_UIMgr.CloseView (ViewName.Relife);
		} else {

			Singleton.Instance.GetComponent<IAPManager> ().BuyProductID ("addlife");
		}
	}

	void AddLifeCallBack(int id, object param)
	{
		// Each purchase event adds ten hearts. For example, 0 becomes 10, so the Have group
		// replaces Buy.
		Singleton.Instance.m_GameDataMgr.m_HeartNUm += 10;
		lbl_HeartNum.text = Singleton.Instance.m_GameDataMgr.m_HeartNUm.ToString ();
		if (Singleton.Instance.m_GameDataMgr.m_HeartNUm > 0) {
			m_Buy.gameObject.SetActive (false);
			m_Have.gameObject.SetActive (true);
		} else {
			m_Buy.gameObject.SetActive (true);
			m_Have.gameObject.SetActive (false);
		}
	}


	void OnClickRestart()
	{
		Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
		// Declining the revive moves the game to Result instead of Relive.
		Singleton.Instance.m_GameMgr.m_GameState = GameState.Result;
		Singleton.Instance.m_UIMgr.CloseView (ViewName.Relife);
	}
}
