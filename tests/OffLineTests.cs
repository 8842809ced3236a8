/*
 * Fakes time spent away by rewriting the exit time saved in PlayerPrefs, then reboots to check the
 * offline-earnings popup, its plain and ad-doubled collects, and that a restart keeps every saved
 * value. RestartAway has to quit before SetAway runs, because quitting writes the exit time that
 * SetAway then overwrites.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OffLineTests : GameTest
{
    /// <summary>
    /// Moves the saved exit time to the given minutes ago.
    /// </summary>
    private static void SetAway(int minutes)
    {
        // Local time is used, so the minutes away are counted against the clock at boot.
        DateTime exit = DateTime.Now.AddMinutes(-minutes);
        OffLineTime time = new OffLineTime { Year = exit.Year, Mouth = exit.Month, Day = exit.Day, Hour = exit.Hour, Minute = exit.Minute, Second = exit.Second };
        // The time is stored as JSON of separate calendar fields under the OffLineTime key, the
        // same key the quit writes.
        PlayerPrefs.SetString("OffLineTime", JsonUtility.ToJson(time));
    }

    /// <summary>
    /// Quits (which saves the exit time), moves that time the given minutes back, starts again.
    /// </summary>
    private static void RestartAway(int minutes)
    {
        EngineHost.ApplicationQuit();
        // This must follow the quit; done before it, the quit would write the real exit time over
        // the moved one.
        SetAway(minutes);
        EngineHost.ClearScene();
        Host.Boot();
    }

    [Fact]
    public void OffLineCoinsAreTheMinutesAwayCappedTimesTheOffTimePercent()
    {
        RestartAway(90);
        // The numbers trace the rule: 90 minutes pay 90 at the starting level, and 117 = 90 x 1.3
        // at level 4. At 600 minutes, 624 = 480 x 1.3, so the minutes stop counting at 480.
        Assert.Equal("90", Label("lbl_EarnCoin"));
        Data.m_OffLineLevel = 4;
        RestartAway(90);
        Assert.Equal("117", Label("lbl_EarnCoin"));
        RestartAway(600);
        Assert.Equal("624", Label("lbl_EarnCoin"));
        // Showing the popup pays nothing; coins are only added by a collect.
        Assert.Equal(0, Data.m_Coin);
    }

    [Fact]
    public void CollectAddsTheCoinsDropsFiftyFadingCoinsAndShowsNoPopupAgain()
    {
        RestartAway(120);
        Click("btn_Collect");
        Assert.Equal(120, Data.m_Coin);
        Assert.Equal("120", Label("lbl_TotalCoin"));
        Assert.False(Shown("btn_Collect"));
        List<GameObject> coins = EngineHost.SceneObjects().FindAll(o => o.name == "OffLineCoin");
        Assert.Equal(50, coins.Count);
        float y = coins[0].transform.position.y;
        Host.Wait(0.5f);
        Assert.True(coins[0].transform.position.y < y);
        // The coin's child image fades, seen as an alpha below 1 on at least one coin.
        Assert.Contains(coins, c => c.transform.GetChild(0).GetComponent<Image>().color.a < 1);
        Host.Wait(2);
        // Two and a half seconds after the collect, every coin object has been destroyed.
        Assert.DoesNotContain(coins, c => c != null);

        // The menu reopened after a round, and a start without a quit to save the time.
        Click("btn_SwipeToBegin");
        PlayUnderBalls(60);
        Assert.Equal(GameState.Sucess, Game.m_GameState);
        Assert.False(Shown("btn_Collect"));
        EngineHost.ClearScene();
        Host.Boot();
        Assert.False(Shown("btn_Collect"));
    }

    [Fact]
    public void DoubleCollectAddsTwiceThroughTheAdAndWaitsForTheAdToLoad()
    {
        RestartAway(120);
        // A load answering the background polls (time 0) must not show the ad.
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdRequestCallBack, "{\"adSite\":\"DoubleOffline\",\"adReqTime\":0}");
        Host.Wait(0.1f);
        Assert.Equal(0, Data.m_Coin);
        Click("btn_DoubleCollect");
        // 120 minutes away pay 120, and the ad collect doubles that to 240.
        Assert.Equal(240, Data.m_Coin);
        Assert.False(Shown("btn_Collect"));

        // An hour later the level summary offers more; the ad, shown once, must load first.
        Click("btn_SwipeToBegin");
        // The exit time is moved back during the round, so the level summary offers another 60
        // minutes. Doubled, that is the +120 checked below.
        SetAway(60);
        PlayUnderBalls(60);
        int coin = Data.m_Coin;
        // Host.Click returns a message rather than failing. The 18 characters skipped match
        // btn_DoubleCollect plus one space, leaving the reason the click was refused.
        Assert.Equal("takes no click", Host.Click("btn_DoubleCollect").Substring(18));
        // After a second of waiting the ad has loaded, and the same click now pays.
        Host.Wait(1);
        Click("btn_DoubleCollect");
        Assert.Equal(coin + 120, Data.m_Coin);
        Assert.False(Shown("btn_Collect"));
    }

    [Fact]
    public void ARestartKeepsEverySavedValue()
    {
        Dictionary<string, object> saved = new Dictionary<string, object>();
        Dictionary<string, object> loaded = new Dictionary<string, object>();
        // The loops below treat every public property of GameDataMgr as a bool or an int: bools
        // are flipped and anything else is cast to int and raised by one. Each property then
        // differs from its fresh value.
        PropertyInfo[] properties = typeof(GameDataMgr).GetProperties();
        foreach (PropertyInfo p in properties)
        {
            object value = p.GetValue(Data);
            p.SetValue(Data, value is bool ? !(bool)value : (int)value + 1);
        }
        Data.m_PlayAction = 2;
        // CheckSkin can change saved values, so the snapshot is taken only after it runs.
        Data.CheckSkin();
        foreach (PropertyInfo p in properties)
        {
            saved[p.Name] = p.GetValue(Data);
        }
        Restart();
        foreach (PropertyInfo p in properties)
        {
            loaded[p.Name] = p.GetValue(Data);
        }
        // Dictionary equality compares every name and value, so a single property that fails to
        // load breaks the test.
        Assert.Equal(saved, loaded);
        // Play action 2 unlocks skin 1002 but not 1003, and the unlock survives the restart too.
        Assert.True(Data.IsUnLockSkin(1002));
        Assert.False(Data.IsUnLockSkin(1003));
    }
}
