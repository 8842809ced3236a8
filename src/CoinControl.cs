/*
 * Turns a defeated enemy into coin drops and pools the coin objects. BuildCoin asks GetCoinNum for
 * a random total split into denominations, then takes one CoinItem per coin from GetCoinItem,
 * places it on the enemy and flings it. Coins come back through RemoveCoinItem, called on pickup
 * or timeout, which parks them in listCoinItemCatch for reuse. SuctionCoinState is shared with the
 * coins: new coins inherit it, and SuctionCoin pushes each change to all live ones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 金币管理器
/// </summary>
public class CoinControl : MonoBehaviour
{
    /// <summary>
    /// 开始吸金币
    /// </summary>
    bool SuctionCoinState = false;

    /// <summary>
    /// 金币实例列表
    /// </summary>
    List<CoinItem> listCoinItem = new List<CoinItem>();
    /// <summary>
    /// 金币列表缓存池
    /// </summary>
    List<CoinItem> listCoinItemCatch = new List<CoinItem>();
    /// <summary>
    /// 金币数组
    /// </summary>
    int[] coinNums = { 1, 2, 5, 10, 20};

    public void OnUpdate()
    {
        if (SuctionCoinState)
        {
        }
    }

    /// <summary>
    ///生成金币
    /// </summary>
    /// <param name="enemyItem"></param>
    public void BuildCoin(EnemyItem enemyItem)
    {
        //金币随机生成列表
        List<int> listCoinNum = GetCoinNum();
        //循环生产
        for (int i = 0; i < listCoinNum.Count; i++)
        {
            CoinItem coinItem = GetCoinItem();
            coinItem.transform.localPosition = enemyItem.transform.localPosition;
            //爆炸效果
            coinItem.m_RigidBody.AddForce(new Vector2(Random.Range(enemyItem.m_IsClock? -6000 : 6000, enemyItem.m_IsClock ? -20000 : 20000), Random.Range(10000, 20000)));
            coinItem.Init(listCoinNum[i]);
        }
    }


    /// <summary>
    /// 金币随机生成
    /// </summary>
    /// <returns></returns>
    private List<int> GetCoinNum()
    {
        List<int> listCoinNum = new List<int>();
        //随机基数
        float randomNumBase =(50f + Singleton.Instance.m_GameDataMgr.m_ActionLevel * 3f) / Singleton.Instance.m_GameMgr.m_EnemyControl.m_ActionEnemyCount;
        //金币随机数值
        int num = (int)(Random.Range(0.7f, 1.5f) * randomNumBase * ((Singleton.Instance.m_GameDataMgr.m_CoinLevel - 1) * 0.1f + 1));
        // Guarantees that at least one coin drops.
        if (num < 1)
        {
            num = 1;
        }

        // Greedy split starting from the largest denomination: 38 gives 20, 10, 5, 2, 1.
        for (int i = coinNums.Length - 1; i >= 0; i--)
        {
            if (num >= coinNums[i])
            {
                while (true)
                {
                    num -= coinNums[i];
                    listCoinNum.Add(coinNums[i]);
                    if (num < coinNums[i])
                    {
                        break;
                    }
                }
            }
        }
        return listCoinNum;

    }

    /// <summary>
    /// 获取金币实例
    /// </summary>
    /// <returns></returns>
    private CoinItem GetCoinItem()
    {
        CoinItem coinItem = null;
        if (listCoinItemCatch.Count > 0)
        {
            coinItem = listCoinItemCatch[0];
            listCoinItemCatch.RemoveAt(0);
        }
        else
        {
            GameObject itemObj = Gutil.InstanceGameObject("Game/Coin/Coin", gameObject);
            coinItem = itemObj.AddComponent<CoinItem>();
        }
        // Made non-kinematic so that the AddForce in BuildCoin takes effect.
        coinItem.m_RigidBody.isKinematic = false;
        coinItem.gameObject.SetActive(true);
        coinItem.SetSuctionCoin(SuctionCoinState);
        listCoinItem.Add(coinItem);

        return coinItem;
    }

    /// <summary>
    /// 移除金币实例
    /// </summary>
    /// <param name="coinItem"></param>
    public void RemoveCoinItem(CoinItem coinItem)
    {
        if (listCoinItem.Contains(coinItem))
        {
            listCoinItem.Remove(coinItem);
        }
        // Returned coins are freed of suction, made kinematic, parked at local x 10000 and hidden
        // before joining the pool.
        coinItem.SetSuctionCoin(false);
        coinItem.m_RigidBody.isKinematic = true;
        coinItem.transform.localPosition = new Vector3(10000, 0, 0);
        coinItem.gameObject.SetActive(false);
        listCoinItemCatch.Add(coinItem);
    }

    public void Reset()
    {
        // Walks backward because RemoveCoinItem removes each coin from listCoinItem.
        for (int i = listCoinItem.Count - 1; i >= 0; i--)
        {
            RemoveCoinItem(listCoinItem[i]);
        }
    }

    /// <summary>
    /// 是否吸取所有金币
    /// </summary>
    public void SuctionCoin(bool state)
    {
        SuctionCoinState = state;
        //修改现有金币
        for (int i = 0; i < listCoinItem.Count; i++)
        {
            listCoinItem[i].SetSuctionCoin(state);
        }
    }
}
