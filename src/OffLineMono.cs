/*
 * Polls ad availability for the DoubleOffline site every five seconds after Start, and stops when
 * destroyed.
 */
using UnityEngine;

public class OffLineMono : MonoBehaviour {

	OffLineUI m_OffLineUI;

	public	void Init(OffLineUI offLineUI)
	{
		m_OffLineUI = offLineUI;
	}

	// Use this for initialization
	void Start () {
		InvokeRepeating ("GetAds", 5, 5);
	}

	void OnDestroy()
	{
		CancelInvoke ("GetAds");
	}

	void GetAds()
	{
		Singleton.Instance.m_GSdk.AdAvailable ("DoubleOffline", 0L);
	}
}
