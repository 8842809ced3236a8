/*
 * Offline earnings popup. Init builds the panel, attaches an OffLineMono poller and shows the
 * stored offline coins. The double button is enabled only if an ad is ready. Collecting credits
 * the coins, spawns 50 OffLineCoin animations, closes the view and then calls SetOffLineCoin.
 * Doubling requests a DoubleOffline ad stamped with the click time. The ad callbacks show that ad
 * when the matching answer arrives, and double the amount before collecting when the movie ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffLineUI : ViewBase
{
    private OffLineMono m_OffLineMono;
    private Text lbl_EarnCoin;
    private Button btn_Collect;
	private Button btn_DoubleCollect;
    private int m_offLineCoin;
	/// <summary>
	/// Click timestamp of the last double request. It starts at -1, so answers to availability
	/// checks stamped 0 never match it.
	/// </summary>
	private long offLineTimer = -1;

    public override void Init()
    {
	    m_OffLineMono = Gutil.InstanceGameObject ("UI/OffLine/OffLineUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject).AddComponent<OffLineMono>();
		m_OffLineMono.Init (this);

	    lbl_EarnCoin = Gutil.FindChirdInParent("lbl_EarnCoin", m_OffLineMono.transform).GetComponent<Text>();
	    btn_Collect = Gutil.FindChirdInParent("btn_Collect", m_OffLineMono.transform).GetComponent<Button>();
        btn_Collect.onClick.AddListener(OnClickCollect);

		btn_DoubleCollect = Gutil.FindChirdInParent("btn_DoubleCollect", m_OffLineMono.transform).GetComponent<Button>();
		btn_DoubleCollect.onClick.AddListener(OnClickDoubleCollect);

        InitData();
		if (Singleton.Instance.m_GSdk.AdAvailable ("DoubleOffline", 0L)) {
			btn_DoubleCollect.interactable = true;
		} else {
			btn_DoubleCollect.interactable = false;
		}
    }

    void InitData()
    {
        m_offLineCoin = Singleton.Instance.m_GameDataMgr.GetOffLineCoin();
        lbl_EarnCoin.text = Gutil.ConvertNum(m_offLineCoin);
    }

	public override void OnRegister ()
	{
		Singleton.Instance.m_EventMgr.AddEvent (EventName.AdRequestCallBack, AdRequestCallBack);
		Singleton.Instance.m_EventMgr.AddEvent (EventName.AdMoiveEnd, AdMoiveEndCallBack);
		Singleton.Instance.m_EventMgr.AddEvent (EventName.AdClose, AdCloseCallBack);
	}

	public override void OnUnRegister ()
	{
		Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AdRequestCallBack, AdRequestCallBack);
		Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AdMoiveEnd, AdMoiveEndCallBack);
		Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AdClose, AdCloseCallBack);
	}

    public override void Exit()
    {
        Object.Destroy(m_OffLineMono.gameObject);
    }

	void AdMoiveEndCallBack(int id, object param)
	{
		string json = (string)param;
		AdsitData data = JsonUtility.FromJson<AdsitData> (json);
		if (data != null)
		{
			if (data.adSite == "DoubleOffline")
			{
				// The amount is doubled before OnClickCollect credits m_offLineCoin. For example,
				// 300 stored becomes 600 added.
				m_offLineCoin = m_offLineCoin * 2;
				OnClickCollect ();
			}
		}
	}

	void AdRequestCallBack(int id, object param)
    {
		string json = (string)param;
		AdsitData data = JsonUtility.FromJson<AdsitData> (json);
		if (data != null)
		{
			if (data.adSite == "DoubleOffline")
			{
				// Any answer for this site re-enables the button, including the answers to
				// OffLineMono's five-second polls.
				btn_DoubleCollect.interactable = true;
			}

			// Only the answer carrying the timestamp from OnClickDoubleCollect displays the ad, so
			// poll answers never pop one up.
			if (data.adSite == "DoubleOffline" && data.adReqTime == offLineTimer) {
				Singleton.Instance.m_GSdk.DisplayAd ("DoubleOffline", offLineTimer);
			}

		}

    }

	public void AdCloseCallBack(int id, object param)
	{
		string json = (string)param;
		AdsitData data = JsonUtility.FromJson<AdsitData> (json);
		if (data != null)
		{
			if (data.adSite == "DoubleOffline")
			{
				btn_DoubleCollect.interactable = true;
			}

		}
	}

    void OnClickCollect()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.m_Coin += m_offLineCoin;
        //打开放coin动画
        for (int i = 0; i < 50; i++)  {
              GameObject offLine = Gutil.InstanceGameObject("UI/OffLine/OffLineCoin", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
              offLine.AddComponent<OffLineCoin>();
        }

        Singleton.Instance.m_UIMgr.CloseView(ViewName.OffLine);
        Singleton.Instance.m_GameDataMgr.SetOffLineCoin();
    }

    void OnClickDoubleCollect()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
		offLineTimer = TimeUtil.GetNowTimeFrom1970 ();
		// The button stays disabled until AdRequestCallBack or AdCloseCallBack sees a
		// DoubleOffline answer.
		btn_DoubleCollect.interactable = false;
		// If this returns false, AdRequestCallBack can still display the ad when an answer arrives
		// carrying this same timestamp.
		if (Singleton.Instance.m_GSdk.AdAvailable ("DoubleOffline", offLineTimer)) {
			Singleton.Instance.m_GSdk.DisplayAd ("DoubleOffline", offLineTimer);
		}

    }
   
}
