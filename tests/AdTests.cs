/*
 * Drives the game's ad and store flows from start to finish: reviving by ad or with stored lives,
 * the free upgrade on the level summary, the between-level ad and the paid purchase that removes
 * it, a refused purchase, and the double reward on the result screen. Each test clicks named
 * buttons and advances frames with the GameTest helpers. It then checks the game state, the saved
 * Data fields, which buttons show and what the labels read. The constructor records the site of
 * each ad the game reports as ended, in order. Tests that buy something set m_Paid on the
 * IAPManager first, because without it the store refuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdTests : GameTest
{
    /// <summary> Sites of the ads shown, as the game's own AdMoiveEnd event reports them. </summary>
    private readonly List<string> shown = new List<string>();

    public AdTests()
    {
        // xUnit makes a new instance for each test, so each test starts with an empty list and its
        // own listener. The event's param is a JSON string, and its adSite names the ad.
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdMoiveEnd, (id, param) => shown.Add(JsonUtility.FromJson<AdsitData>((string)param).adSite));
    }

    private static void StartAndDie()
    {
        Click("btn_SwipeToBegin");
        PlayToDeath();
    }

    [Fact]
    public void ReviveByAdGoesOnWithABlinkingTankThatTakesNoHit()
    {
        StartAndDie();
        Assert.Equal(GameState.Relife, Game.m_GameState);
        // The first ball's position is kept so the test can show, after the revive, that play has
        // resumed and the ball moves again.
        EnemyItem ball = Game.m_EnemyControl.m_ListEnemy[0];
        Vector3 before = ball.transform.position;

        Click("btn_Revive");
        Assert.Equal(new[] { "Revive" }, shown);
        Assert.False(Shown("btn_Revive"));
        Host.Wait(0.2f);
        Assert.NotEqual(before, ball.transform.position);

        // A ball held on the tank for the rest of the 3 s hurts nothing while the tank blinks.
        Transform tank = Game.m_Player.m_SkinPos;
        bool blinked = false;
        for (int i = 0; i < 160; i++)
        {
            // Each frame the ball is put back 120 units below the tank's skin point, so the two
            // overlap on every frame. blinked is set if the tank is hidden on any frame, and the
            // state must stay Gaming throughout.
            ball.transform.position = tank.position + new Vector3(0, -120);
            EngineHost.RunFrame(Host.FrameTime);
            blinked |= !tank.gameObject.activeSelf;
            Assert.Equal(GameState.Gaming, Game.m_GameState);
        }
        Assert.True(blinked);

        // Once it ends, the ball coming again kills; with the Revive ad still to load, no popup.
        Host.Wait(0.2f);
        Assert.True(tank.gameObject.activeSelf);
        // Moving the ball clear for one frame and then back makes the overlap new again. The
        // physics stub sends OnTriggerEnter2D only for a pair that was not already overlapping on
        // the step before.
        ball.transform.position = tank.position + new Vector3(0, 500);
        EngineHost.RunFrame(Host.FrameTime);
        ball.transform.position = tank.position + new Vector3(0, -120);
        EngineHost.RunFrame(Host.FrameTime);
        Assert.Equal(GameState.Result, Game.m_GameState);
        Assert.True(Shown("btn_DoubleReward"));
    }

    [Fact]
    public void StoredLivesBoughtWhenPaidReviveOneAtATime()
    {
        StartAndDie();
        Singleton.Instance.GetComponent<IAPManager>().m_Paid = true;
        Click("btn_BuyLife");
        Assert.Equal(10, Data.m_HeartNUm);
        Assert.True(Shown("Have"));
        Assert.Equal("10", Label("lbl_HeartNum"));
        // This revive is by ad, and it gives the single Revive entry asserted at the end. The
        // stored lives are untouched, as the label check after the next death shows.
        Click("btn_Revive");

        // With lives stored, a death opens the popup though the Revive ad is still loading.
        PlayToDeath();
        Assert.Equal(GameState.Relife, Game.m_GameState);
        Assert.Equal("10", Label("lbl_HeartNum"));
        Click("btn_BuyLife");
        Assert.Equal(9, Data.m_HeartNUm);
        Assert.Equal(GameState.Gaming, Game.m_GameState);
        Assert.False(Shown("btn_BuyLife"));
        Assert.Equal(new[] { "Revive" }, shown);
    }

    [Fact]
    public void TheFreeUpgradeOfTheLevelSummaryRaisesItsLevelWithNoCoins()
    {
        Click("btn_SwipeToBegin");
        PlayUnderBalls(60);
        Assert.Equal(GameState.Sucess, Game.m_GameState);
        Data.m_Coin = 0;
        // Clicks each upgrade toggle in UpgradeType name order until the free button shows. free
        // is that index, or -1 if no toggle shows it. The levels array below must list the levels
        // in the same order, or the index will point at the wrong level.
        int free = Array.FindIndex(Enum.GetNames(typeof(UpgradeType)), u =>
        {
            Click("toggle_" + u);
            return Shown("btn_Free");
        });
        Func<int[]> levels = () => new[] { Data.m_SpeedLevel, Data.m_PowerLevel, Data.m_TimeLevel, Data.m_CoinLevel, Data.m_OffLineLevel };
        int[] before = levels();
        Click("btn_Free");
        Assert.Equal(new[] { "Upgrade" }, shown);
        // Only the free slot rises by one. With free = 2 and levels {1,1,3,1,1}, the expected
        // array is {1,1,4,1,1}.
        Assert.Equal(before.Select((level, i) => i == free ? level + 1 : level), levels());
        Assert.Equal(0, Data.m_Coin);
        Assert.False(Shown("btn_Free"));
    }

    [Fact]
    public void GivingUpShowsTheResultAndContinuingPastLevel5ShowsABetweenLevelAd()
    {
        Data.m_ActionLevel = 6;
        StartAndDie();
        Click("btn_ReStart");
        Assert.Equal(GameState.Result, Game.m_GameState);
        Assert.False(Shown("btn_ReStart"));
        Assert.Equal("6", Label("lbl_CurLevel"));

        Click("btn_TapToContinue");
        Assert.Equal(new[] { "PerLevel" }, shown);
        Assert.True(Shown("btn_SwipeToBegin"));
    }

    [Fact]
    public void NoBetweenLevelAdAfterAPaidNoAds()
    {
        Singleton.Instance.GetComponent<IAPManager>().m_Paid = true;
        Click("btn_NoAds");
        Assert.True(Data.m_IsNoAds);

        Data.m_ActionLevel = 6;
        StartAndDie();
        Click("btn_ReStart");
        Click("btn_TapToContinue");
        Assert.Empty(shown);
        Assert.True(Shown("btn_SwipeToBegin"));
    }

    [Fact]
    public void TheStoreRefusesByDefault()
    {
        Click("btn_NoAds");
        Assert.False(Data.m_IsNoAds);
        StartAndDie();
        Click("btn_BuyLife");
        Assert.Equal(0, Data.m_HeartNUm);
        Assert.True(Shown("Buy"));
        Assert.Equal(GameState.Relife, Game.m_GameState);
    }

    /// <summary> A round that picks up a coin, then dies and gives up, to the result screen. </summary>
    private static void EarnAndGiveUp()
    {
        Click("btn_SwipeToBegin");
        PlayTillACoin();
        PlayToDeath();
        Click("btn_ReStart");
    }

    [Fact]
    public void DoubleRewardAddsTheRoundCoinsAgainOnceTheAdHasLoaded()
    {
        EarnAndGiveUp();
        int coins = Data.m_Coin;
        Assert.True(Game.m_GameCoin > 0);
        Click("btn_DoubleReward");
        Assert.Equal(coins + (int)Game.m_GameCoin, Data.m_Coin);

        // The next result screen's ad is still loading when asked: it shows once loaded.
        Click("btn_TapToContinue");
        EarnAndGiveUp();
        coins = Data.m_Coin;
        Assert.True(Game.m_GameCoin > 0);
        Click("btn_DoubleReward");
        // Asking before the ad has loaded pays nothing at once. After 1.1 s of frames the ad shows
        // and the coins arrive, and shown holds one DoubleReward entry per result screen.
        Assert.Equal(coins, Data.m_Coin);
        Host.Wait(1.1f);
        Assert.Equal(coins + (int)Game.m_GameCoin, Data.m_Coin);
        Assert.Equal(new[] { "DoubleReward", "DoubleReward" }, shown);
    }
}
