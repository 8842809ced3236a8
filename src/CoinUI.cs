using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin bar at the top of the UI: the saved coin total, and m_Coin, where collected coins fly
/// to.
/// </summary>
public class CoinUI : MonoBehaviour
{
    public GameObject m_Coin;
    private Text lbl_TotalCoin;

    private void Awake()
    {
        m_Coin = Gutil.FindChirdInParent("Coin", transform);
        lbl_TotalCoin = Gutil.FindChirdInParent("lbl_TotalCoin", transform).GetComponent<Text>();
    }

    /// <summary>
    /// Coins change in many places and raise no event, so the label is refreshed every frame.
    /// </summary>
    private void Update()
    {
        lbl_TotalCoin.text = Gutil.ConvertNum(Singleton.Instance.m_GameDataMgr.m_Coin);
    }
}
