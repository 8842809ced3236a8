// Stand-in for the ad SDK (GSdk): every site's ad starts ready and stays ready until it is shown.
// Showing raises AdMoiveEnd then AdClose; asking for a site that is not ready answers false and
// starts a load that raises AdRequestCallBack one second (unscaled) later, the site ready again.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ads by site ("Revive", "Upgrade", "PerLevel", "DoubleReward", "DoubleOffline"). Every event's
/// param is the JSON of an AdsitData carrying the site and the request time its caller passed.
/// </summary>
public class GSdk : MonoBehaviour
{
    /// <summary> Seconds a load takes. </summary>
    private const float LoadTime = 1f;

    /// <summary>
    /// A load under way: the request it answers and the seconds left.
    /// </summary>
    private class AdLoad
    {
        public AdsitData m_Data;
        public float m_Timer;
    }

    /// <summary> Sites shown and not loaded again yet. </summary>
    private HashSet<string> m_NotReady = new HashSet<string>();
    private List<AdLoad> m_ListLoad = new List<AdLoad>();

    /// <summary>
    /// true when the site's ad is ready. Otherwise false, and a load starts that answers this call's
    /// reqTime with AdRequestCallBack.
    /// </summary>
    public bool AdAvailable(string site, long reqTime)
    {
        if (!m_NotReady.Contains(site))
        {
            return true;
        }
        AdLoad load = new AdLoad();
        load.m_Data = new AdsitData();
        load.m_Data.adSite = site;
        load.m_Data.adReqTime = reqTime;
        load.m_Timer = LoadTime;
        m_ListLoad.Add(load);
        return false;
    }

    /// <summary>
    /// Plays the ad at once: the movie ends, then the ad closes. No between-level ("PerLevel") ad
    /// plays once no-ads is bought.
    /// </summary>
    public void DisplayAd(string site, long reqTime)
    {
        if (site == "PerLevel" && Singleton.Instance.m_GameDataMgr.m_IsNoAds)
        {
            return;
        }
        Debug.Log("GSdk: ad shown, site " + site + ", request " + reqTime);
        m_NotReady.Add(site);
        AdsitData data = new AdsitData();
        data.adSite = site;
        data.adReqTime = reqTime;
        string json = JsonUtility.ToJson(data);
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdMoiveEnd, json);
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdClose, json);
    }

    /// <summary>
    /// Finished loads are taken off the list before their events run, since a handler may ask for
    /// an ad again and so start another load.
    /// </summary>
    private void Update()
    {
        List<AdLoad> listDone = new List<AdLoad>();
        for (int i = 0; i < m_ListLoad.Count; i++)
        {
            m_ListLoad[i].m_Timer -= Time.unscaledDeltaTime;
            if (m_ListLoad[i].m_Timer <= 0)
            {
                listDone.Add(m_ListLoad[i]);
            }
        }
        for (int i = 0; i < listDone.Count; i++)
        {
            m_ListLoad.Remove(listDone[i]);
            m_NotReady.Remove(listDone[i].m_Data.adSite);
            Singleton.Instance.m_EventMgr.DisEvent(EventName.AdRequestCallBack, JsonUtility.ToJson(listDone[i].m_Data));
        }
    }
}
