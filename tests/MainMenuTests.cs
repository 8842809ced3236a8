/*
 * Drives the home screen through its named buttons and toggles: the five upgrade panels with their
 * prices and cap, the setting flags and the slide-out panel, and pausing a round. Many tests set
 * save data and then call Restart to boot again on that save, so the screen is built from stored
 * values. Round-based tests count shots and score steps through EventMgr subscriptions. The sound
 * test captures stderr, where vibrations show up as text lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    /// <summary>
    /// The order matches the titles, values and colours arrays in the first test.
    /// </summary>
    static readonly string[] Upgrades = { "Speed", "Power", "Time", "Coin", "OffTime" };

    static bool Interactable(string name)
    {
        return Host.Find(name).GetComponent<Button>().interactable;
    }

    static string Icon(string name)
    {
        // The sprite name carries the on or off state of a setting icon.
        return Host.Find(name).GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void EachToggleShowsItsPanelAndBuyingSpendsTheCostAndRaisesTheLevel()
    {
        Data.m_Coin = 100;
        // Restart boots again so the menu is built with the 100 coins.
        Restart();
        string[] titles = { "Speed", "Power", "Item time", "Coin", "Offline earnings" };
        string[] values = { "4 shots/s", "110%", "109%", "110%", "110%" };
        string[] colours = { "1fa5ff", "b41fff", "ff621f", "ffd21f", "5bc217" };
        for (int i = 0; i < 5; i++)
        {
            Click("toggle_" + Upgrades[i]);
            // The toggles act as a group: exactly one is on, the one just clicked.
            Assert.Equal(new[] { Upgrades[i] }, Upgrades.Where(u => Host.Find("toggle_" + u).GetComponent<Toggle>().isOn));
            Assert.Equal(titles[i], Label("lbl_AttributeUpgradeTitle"));
            Assert.Equal(Gutil.StringToColor(colours[i]).ToString(), Host.Find("spr_BgTitle").GetComponent<Image>().color.ToString());
            // At level 1, Speed shows 3 shots/s and the others 100%. One level adds 1 shot/s, or
            // 10%, or 9% for item time.
            Assert.Equal(i == 0 ? "3 shots/s" : "100%", Label("lbl_AttributeUpgrade"));
            Assert.Equal("1", Label("lbl_Cost"));
            Click("btn_Upgrade");
            // Every level-1 upgrade costs 1, so after panel i the coins are 99 - i.
            Assert.Equal(99 - i, Data.m_Coin);
            Assert.Equal(values[i], Label("lbl_AttributeUpgrade"));
            Assert.Equal("2", Label("lbl_Cost"));
        }
        Assert.Equal(new[] { 2, 2, 2, 2, 2 }, new[] { Data.m_SpeedLevel, Data.m_PowerLevel, Data.m_TimeLevel, Data.m_CoinLevel, Data.m_OffLineLevel });

        // The price climbs 1, 2, 4, 6, 9 and each is taken.
        Click("toggle_Speed");
        foreach (int cost in new[] { 2, 4, 6, 9 })
        {
            Assert.Equal(cost.ToString(), Label("lbl_Cost"));
            int coin = Data.m_Coin;
            Click("btn_Upgrade");
            Assert.Equal(coin - cost, Data.m_Coin);
        }
        // Level 6 gives 3 shots/s at level 1 plus 1 for each of 5 levels, which is 8.
        Assert.Equal(6, Data.m_SpeedLevel);
        Assert.Equal("8 shots/s", Label("lbl_AttributeUpgrade"));
    }

    [Fact]
    public void WithTooFewCoinsTheButtonTakesNoClickAndNothingChanges()
    {
        // Power level 3 costs 4 and offline level 12 also costs more than 3 coins, while the three
        // level-1 upgrades cost 1 each.
        Data.m_PowerLevel = 3;
        Data.m_OffLineLevel = 12;
        Data.m_Coin = 3;
        Restart();
        foreach (string upgrade in Upgrades)
        {
            Click("toggle_" + upgrade);
            Assert.Equal(upgrade != "Power" && upgrade != "OffTime", Interactable("btn_Upgrade"));
        }
        // The panel left open is OffTime: level 12 shows 100% plus 10% for each of 11 levels,
        // which is 210%.
        Assert.Equal("210%", Label("lbl_AttributeUpgrade"));
        Click("toggle_Power");
        Assert.Equal("120%", Label("lbl_AttributeUpgrade"));
        Assert.Equal("4", Label("lbl_Cost"));
        // Host.Click returns a message when the button refuses input, so the raw call is used here
        // in place of Click, which asserts null.
        Assert.Equal("btn_Upgrade takes no click", Host.Click("btn_Upgrade"));
        Assert.Equal(new[] { 3, 3 }, new[] { Data.m_PowerLevel, Data.m_Coin });
    }

    [Fact]
    public void TimeStopsAtLevel40WithTheMaxLabel()
    {
        Data.m_TimeLevel = 39;
        Data.m_CoinLevel = 10;
        Data.m_Coin = 2000;
        Click("toggle_Time");
        // Time level 39 costs 594, so paying it leaves 2000 - 594 = 1406 coins.
        Assert.Equal("594", Label("lbl_Cost"));
        Assert.False(Shown("lbl_Max"));
        Click("btn_Upgrade");
        Assert.Equal(new[] { 40, 1406 }, new[] { Data.m_TimeLevel, Data.m_Coin });
        Assert.True(Shown("lbl_Max"));
        Assert.False(Shown("lbl_Cost"));
        // Though level 40's price (625) is affordable.
        Assert.False(Interactable("btn_Upgrade"));

        // The other upgrades have no cap.
        Click("toggle_Coin");
        Assert.False(Shown("lbl_Max"));
        // Coin level 10 shows 100% plus 10% for each of 9 levels.
        Assert.Equal("190%", Label("lbl_AttributeUpgrade"));
        Assert.Equal("37", Label("lbl_Cost"));
    }

    [Fact]
    public void SpeedAndPowerSetTheNextRoundsFireRateAndDamage()
    {
        Data.m_SpeedLevel = 5;
        Data.m_PowerLevel = 6;
        int shots = 0;
        float score = 0;
        List<float> hits = new List<float>();
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateBullet, (id, param) => shots++);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateGameScore, (id, param) =>
        {
            hits.Add(Game.m_GameScore - score);
            score = Game.m_GameScore;
        });
        // The levels are set before the round begins, and the round takes its fire rate and damage
        // from them.
        Click("btn_SwipeToBegin");
        PlayUnderBalls(2);
        // The round must still be running so that the counts cover the whole two seconds.
        Assert.Equal(GameState.Gaming, Game.m_GameState);
        // 7 shots a second, one every 9 frames at 60 a second (3 a second at level 1).
        Assert.InRange(shots, 12, 14);
        // Each hit takes 2 × 1.5 (2 at level 1).
        Assert.NotEmpty(hits);
        Assert.All(hits, hit => Assert.Equal(3f, hit, 3));
    }

    [Fact]
    public void SettingButtonsSwitchFlagAndIconAndStaySwitchedAfterARestart()
    {
        string[] buttons = { "btn_MobleShake", "btn_Sound", "btn_Music" };
        string[] icons = { "vibration", "sound", "music" };
        Func<bool[]> flags = () => new[] { Data.m_MobleOpen, Data.m_SoundOpen, Data.m_MusicOpen };
        // Round 0 clicks each button once and round 1 clicks it again. Each round is checked after
        // a reboot on the save: all flags are false after the first round and true after the
        // second.
        for (int round = 0; round < 2; round++)
        {
            string state = round == 0 ? "_off@2x" : "_on@2x";
            foreach (string button in buttons)
            {
                Click(button);
            }
            Restart();
            Assert.Equal(Enumerable.Repeat(round == 1, 3), flags());
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal("home_page_icon_" + icons[i] + state, Icon(buttons[i]));
            }
        }
    }

    [Fact]
    public void SoundMusicAndVibrationFollowTheirFlags()
    {
        MusicMgr music = Singleton.Instance.m_MusicMgr;
        Assert.Equal("bgm", music.m_MusicSource.clip.name);
        Assert.True(music.m_MusicSource.isPlaying);
        Assert.False(music.m_MusicSource.mute);
        Click("toggle_Power");
        // A click plays the click sound through the sound source.
        Assert.Equal("click", music.m_SoundSource.clip.name);
        Click("btn_Sound");
        Click("btn_Music");
        // The clip is cleared so the test can show that a click with sound off leaves it empty.
        music.m_SoundSource.clip = null;
        Click("toggle_Coin");
        Assert.Null(music.m_SoundSource.clip);
        // With music off, the music is muted, not stopped.
        Assert.True(music.m_MusicSource.mute);
        Click("btn_Music");
        Assert.False(music.m_MusicSource.mute);

        // A ball's death vibrates only while vibration is on.
        TextWriter stderr = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            Click("btn_SwipeToBegin");
            PlayUnderBalls(4);
            int kills = Game.m_EnemyControl.DestoryEnemyCount;
            int shakes = log.ToString().Split("vibrate 20 ms").Length - 1;
            // At least one ball has died, with at least one 20 ms vibration per kill.
            Assert.InRange(kills, 1, shakes);
            // The flag is turned off in the data with no restart: more balls die, but the
            // vibration count stays the same.
            Data.m_MobleOpen = false;
            PlayUnderBalls(3);
            Assert.InRange(Game.m_EnemyControl.DestoryEnemyCount, kills + 1, int.MaxValue);
            Assert.Equal(shakes, log.ToString().Split("vibrate 20 ms").Length - 1);

            // Nor does the tank's death.
            EngineHost.Release();
            PlayToDeath();
            Assert.Equal(GameState.Relife, Game.m_GameState);
            Assert.DoesNotContain("vibrate 1000 ms", log.ToString());
        }
        finally
        {
            Console.SetError(stderr);
        }
    }

    [Fact]
    public void SettingButtonSlidesThePanelAwayAndBack()
    {
        Transform panel = Host.Find("Setting").transform;
        // The panel is open at x 440 and put away at 800. A slide takes about 0.3 s: at 0.15 s it
        // is between the two, and by 0.35 s it has arrived.
        Assert.Equal(440f, panel.localPosition.x);
        Click("btn_Setting");
        Assert.False(Shown("btn_SettingOut"));
        Host.Wait(0.15f);
        Assert.InRange(panel.localPosition.x, 500f, 740f);
        Host.Wait(0.2f);
        Assert.Equal(800f, panel.localPosition.x);

        Click("btn_Setting");
        Host.Wait(0.15f);
        Assert.InRange(panel.localPosition.x, 500f, 740f);
        // btn_SettingOut stays hidden while the panel slides and while it is away, and appears
        // only once the panel is back at 440.
        Assert.False(Shown("btn_SettingOut"));
        Host.Wait(0.2f);
        Assert.Equal(440f, panel.localPosition.x);
        Assert.True(Shown("btn_SettingOut"));

        // btn_SettingOut sends the panel away as the setting button does.
        Click("btn_SettingOut");
        Host.Wait(0.35f);
        Assert.Equal(800f, panel.localPosition.x);
        Assert.False(Shown("btn_SettingOut"));
    }

    [Fact]
    public void BackgroundPausesTheRoundAndTapResumesTheBallsWhereTheyWere()
    {
        Click("btn_SwipeToBegin");
        PlayUnderBalls(1.5f);
        List<EnemyItem> balls = Game.m_EnemyControl.m_ListEnemy.ToList();
        Vector2[] speeds = balls.Select(b => b.GetComponent<Rigidbody2D>().velocity).ToArray();
        // At least one ball must be moving, or the checks that follow would prove nothing.
        Assert.Contains(speeds, v => v.magnitude > 0);
        // Backgrounding the app pauses the round and shows a tap button. Two seconds of frames
        // then leave every ball where it was.
        EngineHost.ApplicationPause(true);
        Assert.Equal(GameState.Pause, Game.m_GameState);
        Assert.True(Shown("btn_Tap"));
        Vector3[] at = balls.Select(b => b.transform.position).ToArray();
        Host.Wait(2);
        Assert.Equal(at, balls.Select(b => b.transform.position));

        Click("btn_Tap");
        Assert.Equal(GameState.Gaming, Game.m_GameState);
        Assert.False(Shown("btn_Tap"));
        // Each goes on from where it stopped, at the speed it had (less one step's pull).
        for (int i = 0; i < balls.Count; i++)
        {
            // The lower bound of 0.1 shows the ball moves again. The upper bounds rule out a jump
            // in position, or a restart from zero speed.
            Assert.InRange(((Vector2)balls[i].transform.position - (Vector2)at[i]).magnitude, 0.1f, 20f);
            Assert.InRange((balls[i].GetComponent<Rigidbody2D>().velocity - speeds[i]).magnitude, 0f, 30f);
        }
    }
}
