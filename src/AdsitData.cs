/// <summary>
/// Payload of the ad events, sent as its JsonUtility JSON: which ad site, and the request time the
/// caller passed, so a view can tell a reply to its own request from any other.
/// </summary>
[System.Serializable]
public class AdsitData
{
    public string adSite;
    public long adReqTime;
}
