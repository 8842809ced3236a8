/*
 * Spawns, tracks and retires the balls of one action level. Init loads the level's action row,
 * picks one enemy group per listed group column, expands each group into sub-groups of enemy
 * levels, and totals a kill weight for the action; it then sets the life range from the player's
 * levels. OnUpdate, meant to run every frame, ticks each live enemy and builds the next sub-group
 * whenever the field's remaining score falls below midScore. Enemies report final kills through
 * DestoryEnemyCount, which raises the progress event, feeds the difficulty coefficient and
 * schedules success. InitAction appends to m_ListActionEnemy, so Reset must run before a second
 * Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyControl : MonoBehaviour
{
    /// <summary>
    /// Live enemies: GetEnemyItem adds to it, RemoveItem takes out of it, and OnUpdate, Pause and
    /// GoOn walk it.
    /// </summary>
    public List<EnemyItem> m_ListEnemy = new List<EnemyItem>();

    /// <summary>
    /// Pool read by GetEnemyItem, which takes its first entry before it instantiates a new prefab.
    /// </summary>
    private List<EnemyItem> m_ListEnemyCatch = new List<EnemyItem>();

    /// <summary>
    /// Index of the next sub-group in m_ListActionEnemy that BuildEnemy spawns; it goes up by one
    /// per build and Reset puts it back to 0.
    /// </summary>
    private int EnemyGroupIndex = 0;
    /// <summary>
    /// Flat list of sub-groups in group order, each holding table enemy levels (1-based), filled by
    /// InitAction.
    /// </summary>
    private List<List<int>> m_ListActionEnemy = new List<List<int>> ();
    private Td_EnemyAction.Param m_TdEnemyAction;
    private int destoryEnemyCount = 0;

    /// <summary>
    /// Total kill weight of the action. An enemy of table level L spawns at item level L-1 and
    /// splits into two at each level down to 0, so it yields 2^(L-1) final kills: table level 3
    /// gives 2, then 4 balls, weight 4.
    /// </summary>
    public int m_ActionEnemyCount{
        get{
            return actionEnemyCount;
        }
        set{
            actionEnemyCount = value;
        }
    }

    public int DestoryEnemyCount{
        get{
            return destoryEnemyCount;
        }
        set{
            // Every change raises UpdateActionProgress. The first time the count reaches the
            // action total, Sucess is scheduled after 0.5 s, and isSucess stops it being scheduled
            // again on later increments.
            destoryEnemyCount = value;
            if(destoryEnemyCount >= actionEnemyCount&&!isSucess){
                isSucess =true;
                Invoke("Sucess", 0.5f);
            }
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateActionProgress,null);
        }
    }
    private int ActionScore = 1000;
    /// <summary>
    /// Overwritten by InitAction, which zeroes it and sums the group weights.
    /// </summary>
    public int actionEnemyCount = 50;

    private bool isSucess = false;
    /// <summary>
    /// Clears the guard so a later action can succeed again, then switches the game state.
    /// </summary>
    void Sucess()
    {
        isSucess = false;
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Sucess;
    }

    //生成怪物的数量
    private int createEnemyCount = 0;
    /// <summary>
    /// Sum of the weights already spawned, using the same 2^(L-1) weights as the action total, so
    /// the two become equal once the last sub-group is built.
    /// </summary>
    public int m_CreateEnemyCount
    {
        get{
            return createEnemyCount;
        }
        set{
            createEnemyCount = value;
        }
    }
    //场上最大怪物分数
    public float midScore = 0;
    /// <summary>
    /// One of 0.3, 0.6 or 1, picked from the kill ratio; it scales both the life range in
    /// GetEnemyLife and midScore.
    /// </summary>
    private float coefficien = 0;


    /// <summary>
    /// 怪物的最小最大分数
    /// </summary>
    public float minScore{
        get;
        set;
    }
    public float maxScore{
        get;
        set;
    }

    public void AddCatch(){
    }


    /// <summary>
    /// Set by OnUpdate before it calls BuildEnemy and cleared at the end of BuildEnemy, so one
    /// frame's check cannot start a second build.
    /// </summary>
    private bool IsBuild = false;
    /// <summary>
    /// InitAction must come first: it loads m_TdEnemyAction, whose Min and Max exponents follow,
    /// and sets the action total that InitCoefficien divides by.
    /// </summary>
    public void Init()
    {
        InitAction();

        // The base is (power-1)+(speed-1)+action; with power 2, speed 3 and action 4 it is 7, and
        // minScore is 7 raised to the table's Min exponent.
        minScore = Mathf.Pow(Singleton.Instance.m_GameDataMgr.m_PowerLevel-1
            + Singleton.Instance.m_GameDataMgr.m_SpeedLevel-1
            + Singleton.Instance.m_GameDataMgr.m_ActionLevel,
            m_TdEnemyAction.Min);
        maxScore = Mathf.Pow(Singleton.Instance.m_GameDataMgr.m_PowerLevel-1
            + Singleton.Instance.m_GameDataMgr.m_SpeedLevel-1
            + Singleton.Instance.m_GameDataMgr.m_ActionLevel,
            m_TdEnemyAction.Max);

        // Right after Reset the kill count is 0, so the ratio is 0 and the coefficient starts at
        // 0.3.
        InitCoefficien();
        Debug.Log("Min - " + minScore + "Max- " + maxScore);
    }

    private void InitAction(){
        m_ActionEnemyCount = 0;
        m_TdEnemyAction = TableMgr.Instance.getEnemyAction(Singleton.Instance.m_GameDataMgr.m_ActionLevel);

        // Takes one group id from each of the Grounp1, Grounp2, Grounp4 and Grounp5 columns, in
        // that order.
        List<int> GrounpId = new List<int>();
        GrounpId.Add(GetGroupId(m_TdEnemyAction.Grounp1));
        GrounpId.Add(GetGroupId(m_TdEnemyAction.Grounp2));
        GrounpId.Add(GetGroupId(m_TdEnemyAction.Grounp4));
        GrounpId.Add(GetGroupId(m_TdEnemyAction.Grounp5));

        for (int i = 0; i < GrounpId.Count; i++)
        {
            List<List<int>> ListEnemyGroup = GetGroupEnemy(GrounpId[i]);
            m_ListActionEnemy.AddRange(ListEnemyGroup);
        }
    }
    /// <summary>
    /// Splits a comma list of ids and picks one at random; the integer Random.Range excludes its
    /// maximum, so "3,7,9" gives index 0, 1 or 2. int.Parse throws on an entry that is not a
    /// number.
    /// </summary>
    int GetGroupId(string group){
        string[] strGroupId = group.Split(',');
        int temp = UnityEngine.Random.Range(0, strGroupId.Length);
        if(temp == group.Length){
            temp = group.Length - 1;
        }
        return int.Parse(strGroupId[temp]);
    }
    /// <summary>
    /// Commas separate sub-groups and pipes separate levels within one: "1|2,3" becomes [[1,2],[3]]
    /// and adds 1+2+4 = 7 to the action total.
    /// </summary>
    List<List<int>> GetGroupEnemy(int groupId){
        List<List<int>>  listEnemyGroup = new List<List<int>>();
        Td_EnemyGroup.Param tdEnemyGroup = TableMgr.Instance.GetEnemyGroup(groupId);
        string[] arrayEnemyGroup = tdEnemyGroup.EnemyGroup.Split(',');
        for (int i = 0; i < arrayEnemyGroup.Length; i++)
        {
            string[] arraySubEnemy = arrayEnemyGroup[i].Split('|');
            List<int> ListSubEnemy = new List<int> ();
            for (int j = 0; j < arraySubEnemy.Length; j++)
            {
                int enemyLevel = int.Parse(arraySubEnemy[j]);
                m_ActionEnemyCount += (int)Mathf.Pow(2f,enemyLevel - 1);
                ListSubEnemy.Add(enemyLevel);
                Debug.Log("Level -- " + enemyLevel);
            }
            listEnemyGroup.Add(ListSubEnemy);
        }
        return listEnemyGroup;
    }

    //刷新怪物系数
    public void RefreshCoefficien()
    {
        InitCoefficien();
        Debug.Log("coefficien - " + coefficien);
        midScore = maxScore * 1.5f * coefficien;
    }

    /// <summary>
    /// Buckets the kill ratio: 15 kills of 50 gives 0.3, which falls in the middle band, so
    /// coefficien becomes 0.6 and midScore is maxScore*1.5*0.6. With no action total it returns and
    /// leaves the earlier values in place.
    /// </summary>
    private void InitCoefficien(){
        if(m_ActionEnemyCount <= 0){
            return;
        }
        float ratio = (float)DestoryEnemyCount/ m_ActionEnemyCount;
        if(ratio < 0.3f){
            coefficien = 0.3f;
        }else if(ratio >= 0.3f && ratio < 0.6f){
            coefficien = 0.6f;
        }else if(ratio > 0.6f){
            coefficien = 1;
        }
        midScore = maxScore * 1.5f * coefficien;
    }
    /// <summary>
    /// 获取当前怪物总分数
    /// </summary>
    public float GetCurEnemyNum()
    {
        float score = 0;
        for (int i = 0; i < m_ListEnemy.Count; i++)
        {
            score += m_ListEnemy[i].m_Life;
            if (m_ListEnemy[i].m_EnemyLevel > 0)
            {
                score += m_ListEnemy[i].m_EnemyLevel * m_ListEnemy[i].m_MaxLife;
            }
        }
        return score;
    }

    /// <summary>
    /// 构建怪物
    /// </summary>
    public void BuildEnemy()
    {
        if (m_CreateEnemyCount >= m_ActionEnemyCount)
        {
            return;
        }

        List<int> ListSubGroup = m_ListActionEnemy[EnemyGroupIndex];
        for(int i = 0;i < ListSubGroup.Count;i++){
            EnemyItem enemyItem = GetEnemyItem();
            int enemyLevel = ListSubGroup[i] - 1;
            int score = (int)Mathf.Pow(2,enemyLevel);
            int enemyLife = GetEnemyLife();
            enemyItem.Init(enemyLevel,enemyLife, UnityEngine.Random.Range(0f, 1f) > 0.5f,true);
            m_CreateEnemyCount += score;
            Debug.Log(enemyLevel);
        }
        EnemyGroupIndex++;
       
        IsBuild =false;
    }


    int enemyIndex = 0;
    /// <summary>
    /// 分类怪物
    /// </summary>
    public void BuileSplitEnemy(int level, int life, EnemyItem enemyItem)
    {
        EnemyItem one = GetEnemyItem();
        one.transform.localPosition = enemyItem.transform.localPosition;
        one.Init(level, life,true,false);
        one.m_Rigibody2d.AddForce(new Vector2(10000, 20000) / (level * 0.5f + 1));
        EnemyItem two = GetEnemyItem();
        two.transform.localPosition = enemyItem.transform.localPosition;
        two.Init(level, life,true,false);
        two.m_Rigibody2d.AddForce(new Vector2(-10000, 20000) / (level * 0.5f + 1));
    }

    /// <summary>
    /// 获取下一关的大怪
    /// </summary>
    public int GetEnemySizeLevel()
    {
        return 0;
    }

    /// <summary>
    /// 获取怪物生命
    /// </summary>
    /// <returns>The enemy life.</returns>
    int GetEnemyLife()
    {
        // Picks a float between the two scaled bounds, raises it to 1 if lower and truncates it,
        // so every spawned life is at least 1 and the death branch of m_Life cannot fire during
        // Init.
        float life = UnityEngine.Random.Range(minScore*coefficien, maxScore * coefficien);
        if(life < 1){
            life = 1;
        }
        return (int)life;
    }


    /// <summary>
    /// 更新每一帧
    /// </summary>
    public void OnUpdate()
    {
        if (m_ListEnemy.Count > 0)
        {
            for (int i = 0; i < m_ListEnemy.Count; i++)
            {
                m_ListEnemy[i].OnUpdate();
            }

        }
        // Builds only while the field is empty or below midScore, while unspawned weight remains,
        // and while no build is in progress.
        if (m_ListEnemy.Count < 1||GetCurEnemyNum() < midScore)
        {
            if (m_CreateEnemyCount < m_ActionEnemyCount&&!IsBuild)
            {
                IsBuild = true;
                BuildEnemy();

            }
        }
    }
    /// <summary>
    /// 创建小球
    /// </summary>
    /// <returns>The enemy item.</returns>
    public EnemyItem GetEnemyItem()
    {
        // Reuses a pooled item if there is one, otherwise instantiates the prefab under this
        // object and names it by a running counter. Either way it activates the item and registers
        // it once; an item that is already listed only logs a warning.
        EnemyItem enemyItem = null;
        if (m_ListEnemyCatch.Count > 0)
        {
            enemyItem = m_ListEnemyCatch[0];
            m_ListEnemyCatch.RemoveAt(0);
        }
        else
        {
            GameObject enemyObj = Gutil.InstanceGameObject("Game/Enemy/EnemyItem", gameObject);
            enemyItem = enemyObj.AddComponent<EnemyItem>();
            enemyObj.name = enemyIndex.ToString();
            enemyIndex++;
        }
        enemyItem.gameObject.SetActive(true);
        if(!m_ListEnemy.Contains(enemyItem)){
            m_ListEnemy.Add(enemyItem);
        }else{
            Debug.LogWarning("Enemy Item - " + enemyItem.name);
        }
        return enemyItem;
    }

    /// <summary>
    /// Removes the item.
    /// </summary>
    /// <param name="enemyItem">Enemy item.</param>
    public void RemoveItem(EnemyItem enemyItem)
    {
        // Unregisters the item first, so the lists walked by OnUpdate and GetCurEnemyNum no longer
        // hold it, and stops its body before destroying the object.
        m_ListEnemy.Remove(enemyItem);
        enemyItem.gameObject.SetActive(false);
        enemyItem.m_Rigibody2d.velocity = Vector2.zero;
        enemyItem.m_Rigibody2d.isKinematic = true;
        Destroy(enemyItem.gameObject);
    }
    public void Reset()
    {

        for (int i = 0; i < m_ListEnemy.Count; i--, i++)
        {
            RemoveItem(m_ListEnemy[i]);
        }
        m_ListActionEnemy.Clear();
        EnemyGroupIndex = 0;
        m_CreateEnemyCount = 0;
        // This runs while the action total still holds its old value, so the setter's 0 >= total
        // check only fires if that total was already 0; the setter also raises one progress event.
        DestoryEnemyCount =0;
        m_ActionEnemyCount = 0;
        IsBuild = false;
    }

    /// <summary>
    /// Each EnemyItem stores its own velocity, which GoOn restores.
    /// </summary>
    public void Pause()
    {
        for (int i = 0; i < m_ListEnemy.Count; i++)
        {
            m_ListEnemy[i].Pause();
        }
    }

    public void GoOn()
    {
        for (int i = 0; i < m_ListEnemy.Count; i++)
        {
            m_ListEnemy[i].GoOn();
        }
    }
}
