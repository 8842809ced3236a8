// Stand-in for the app store's in-app purchases (IAPManager): the store answers unpaid, so a
// purchase is logged as refused and changes nothing. Only a test may set m_Paid.
using UnityEngine;

/// <summary>
/// Products: "noads" (raises BuySubscriptionSucess) and "addlife" (raises AddLifeCallBack), each
/// only when paid.
/// </summary>
public class IAPManager : MonoBehaviour
{
    /// <summary>
    /// Whether the store takes payment. Nothing in the game or the host sets it.
    /// </summary>
    public bool m_Paid;

    public void BuyProductID(string productId)
    {
        if (!m_Paid)
        {
            Debug.Log("IAPManager: purchase of " + productId + " refused, not paid");
            return;
        }
        Debug.Log("IAPManager: purchase of " + productId + " paid");
        if (productId == "noads")
        {
            Singleton.Instance.m_EventMgr.DisEvent(EventName.BuySubscriptionSucess);
        }
        else if (productId == "addlife")
        {
            Singleton.Instance.m_EventMgr.DisEvent(EventName.AddLifeCallBack);
        }
    }
}
