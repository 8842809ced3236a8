/*
 * The in-play bar of score, round coins and level progress. Init places the GameUI prefab on the
 * UI canvas, caches its labels and slider, and draws them once. OnRegister hooks three EventMgr
 * events so each part redraws when raised, and OnUnRegister unhooks them. Every handler ignores
 * its id and param and reads current values straight from GameMgr and GameDataMgr. Exit destroys
 * the prefab.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar shown during play: session score, the round's coins, the level and its progress.
/// </summary>
public class GameView : ViewBase
{
    private GameObject m_GameUI;
    private Text lbl_Score;
    private Text lbl_GameCoin;
    private Text lbl_CurLevel;
    private Text lbl_NextLevel;
    private Slider Slider_Progress;

    public override void Init()
    {
        m_GameUI = Gutil.InstanceGameObject("UI/GameUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        lbl_Score = Gutil.FindChirdInParent("lbl_Score", m_GameUI.transform).GetComponent<Text>();
        lbl_GameCoin = Gutil.FindChirdInParent("lbl_GameCoin", m_GameUI.transform).GetComponent<Text>();
        lbl_CurLevel = Gutil.FindChirdInParent("lbl_CurLevel", m_GameUI.transform).GetComponent<Text>();
        lbl_NextLevel = Gutil.FindChirdInParent("lbl_NextLevel", m_GameUI.transform).GetComponent<Text>();
        Slider_Progress = Gutil.FindChirdInParent("Slider_Progress", m_GameUI.transform).GetComponent<Slider>();

        // The handlers ignore their arguments, so calling them with 0 and null draws the starting
        // values before any event is raised.
        UpdateGameScore(0, null);
        UpdateGameCoin(0, null);
        UpdateActionProgress(0, null);
    }

    public override void OnRegister()
    {
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateGameScore, UpdateGameScore);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateGameCoin, UpdateGameCoin);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateActionProgress, UpdateActionProgress);
    }

    public override void OnUnRegister()
    {
        // This must mirror OnRegister. A handler left registered would keep running after Exit has
        // destroyed the labels it writes.
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateGameScore, UpdateGameScore);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateGameCoin, UpdateGameCoin);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateActionProgress, UpdateActionProgress);
    }

    public override void Exit()
    {
        Object.Destroy(m_GameUI);
    }

    private void UpdateGameScore(int id, object param)
    {
        lbl_Score.text = Gutil.ConvertNum(Singleton.Instance.m_GameMgr.m_GameScore);
    }

    private void UpdateGameCoin(int id, object param)
    {
        lbl_GameCoin.text = Gutil.ConvertNum(Singleton.Instance.m_GameMgr.m_GameCoin);
    }

    /// <summary>
    /// Progress is units destroyed over the level's units, as the result screen shows it. The bar
    /// opens a frame before the level's units are counted, so until then it shows none.
    /// </summary>
    private void UpdateActionProgress(int id, object param)
    {
        EnemyControl enemyControl = Singleton.Instance.m_GameMgr.m_EnemyControl;
        lbl_CurLevel.text = Singleton.Instance.m_GameDataMgr.m_ActionLevel.ToString();
        lbl_NextLevel.text = (Singleton.Instance.m_GameDataMgr.m_ActionLevel + 1).ToString();
        // The float cast keeps integer division from rounding the value down: 12 of 40 units
        // destroyed gives 0.3, not 0. The zero check keeps 0/0 from setting NaN.
        Slider_Progress.value = enemyControl.m_ActionEnemyCount > 0 ? (float)enemyControl.DestoryEnemyCount / enemyControl.m_ActionEnemyCount : 0;
    }
}
