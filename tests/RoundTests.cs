/*
 * Plays rounds frame by frame and checks level progress and score, the death and revive path, coin
 * pickup and expiry, ball splitting, coin drop values and fire rate. The helpers read scene state.
 * Active lists tagged objects that are active in the hierarchy. Shake reads the camera shaker's
 * offset. Sprite and Value read a coin's image and worth. NextDrop plays on until new coins
 * appear. Shots counts bullets leaving the muzzle each frame. Most tests click start and then step
 * the game in small slices, so they can see short-lived states such as a coin's landing frame or a
 * ball's last life.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
    private static List<GameObject> Active(string tag)
    {
        // Inactive objects are left out, so objects that are hidden rather than destroyed do not
        // count.
        return EngineHost.SceneObjects().FindAll(o => o.tag == tag && o.activeInHierarchy);
    }

    /// <summary>
    /// With no shake running this sits at its rest value, so any other value means a shake is in
    /// progress.
    /// </summary>
    private static Vector3 Shake => Game.m_EZCameraShaker.transform.localPosition;

    [Fact]
    public void ClearingLevelOneShowsItsSummaryAndTapToContinueStartsLevelTwo()
    {
        Data.m_HeartNUm = 10;
        Click("btn_SwipeToBegin");
        Host.Wait(0.1f);
        Assert.Equal("1", Label("lbl_EnemyLife"));
        Slider slider = Host.Find("Slider_Progress").GetComponent<Slider>();
        List<float> progress = new List<float> { slider.value };
        List<int> scores = new List<int> { int.Parse(Label("lbl_Score")) };
        // The game advances in half-second slices, at most 120 of them, and the slider and score
        // are sampled after each slice.
        for (int i = 0; i < 120 && Game.m_GameState != GameState.Sucess; i++)
        {
            PlayUnderBalls(0.5f);
            progress.Add(slider.value);
            scores.Add(int.Parse(Label("lbl_Score")));
        }
        Assert.Equal(GameState.Sucess, Game.m_GameState);
        Assert.Equal(0, progress[0]);
        Assert.Equal(1, progress.Last());
        // A list equal to its own sorted copy never decreases; the same test is applied to the
        // scores below.
        Assert.Equal(progress.OrderBy(v => v), progress);
        Assert.Equal(scores.OrderBy(v => v), scores);
        Assert.Equal(Game.m_GameScore, scores.Last());
        Assert.True(scores.Last() > 0);

        Assert.Equal("1", Label("lbl_CurLevel"));
        Assert.Equal("2", Label("lbl_NextLevel"));
        Assert.Equal("Level 1 Completed", Label("lbl_Progress"));
        Assert.Empty(Game.m_EnemyControl.m_ListEnemy);
        // The saved level has already moved to 2 while the level 1 summary is still shown.
        Assert.Equal(2, Data.m_ActionLevel);

        Click("btn_TapToContinue");
        Host.Wait(0.1f);
        Assert.Equal(GameState.Gaming, Game.m_GameState);
        Assert.Equal("2", Label("lbl_CurLevel"));
        Assert.Equal("3", Label("lbl_NextLevel"));
        // Level 2 holds 15 units and starts with a single ball of level 2.
        Assert.Equal(15, Game.m_EnemyControl.m_ActionEnemyCount);
        EnemyItem ball = Assert.Single(Game.m_EnemyControl.m_ListEnemy);
        Assert.Equal(2, ball.m_EnemyLevel);
        Assert.Equal(ball.m_Life.ToString(), Label("lbl_EnemyLife"));
    }

    [Fact]
    public void DeathGoesThroughTheRevivePopupAndTheResultBackToAClearedMenu()
    {
        Click("btn_SwipeToBegin");
        PlayTillACoin();
        Vector3 rest = Shake;
        Vector3 beforeDeath = rest;
        bool bounceShake = false;
        // The loop runs at most 60 x 30 frames. bounceShake records any shake seen while the round
        // is still running. beforeDeath keeps the shake of the last frame before the state left
        // Gaming.
        for (int i = 0; i < 60 * 30 && Game.m_GameState == GameState.Gaming; i++)
        {
            beforeDeath = Shake;
            EngineHost.RunFrame(Host.FrameTime);
            bounceShake |= Shake != rest && Game.m_GameState == GameState.Gaming;
        }
        // A floor bounce shakes the camera; the shake had ended before the death shakes it again.
        Assert.True(bounceShake);
        Assert.Equal(rest, beforeDeath);
        Assert.Equal(GameState.Relife, Game.m_GameState);
        Assert.True(Shown("btn_Revive"));
        // The death shake is still running at 1.9 s and over by 2.1 s.
        Host.Wait(1.9f);
        Assert.NotEqual(rest, Shake);
        Host.Wait(0.2f);
        Assert.Equal(rest, Shake);

        float score = Game.m_GameScore;
        // The completed share is computed before the click, from destroyed units out of level 1's
        // 9 units to one decimal place. For example, 4 destroyed units give 44.4% completed.
        string percent = (100f * Game.m_EnemyControl.DestoryEnemyCount / 9).ToString("f1") + "% completed";
        Assert.True(score > 0 && Game.m_GameCoin > 0);
        Click("btn_ReStart");
        Assert.Equal(GameState.Result, Game.m_GameState);
        Assert.Equal(score.ToString(), Label("lbl_Score"));
        Assert.Equal("Best " + score, Label("lbl_BestScore"));
        Assert.Equal(percent, Label("lbl_Progress"));
        Assert.Equal(Game.m_GameCoin.ToString(), Label("lbl_Reward"));
        Assert.Equal(Data.m_Coin.ToString(), Label("lbl_TotalCoin"));

        // Leaving the result screen must clear every ball, bullet and coin, and the next start
        // goes back to level 1 with a zero score.
        Click("btn_TapToContinue");
        Assert.True(Shown("btn_SwipeToBegin"));
        Assert.Empty(Game.m_EnemyControl.m_ListEnemy);
        Assert.Empty(Active("Enemy"));
        Assert.Empty(Active("Bullet"));
        Assert.Empty(Active("Coin"));
        Click("btn_SwipeToBegin");
        Host.Wait(0.1f);
        Assert.Equal("0", Label("lbl_Score"));
        Assert.Equal(9, Game.m_EnemyControl.m_ActionEnemyCount);
        Assert.Equal(1, Assert.Single(Game.m_EnemyControl.m_ListEnemy).m_EnemyLevel);
    }

    private static Image Sprite(GameObject coin)
    {
        return coin.transform.GetChild(0).GetComponent<Image>();
    }

    /// <summary> A coin's worth, from its sprite (coin_5, diamond_20). </summary>
    private static int Value(GameObject coin)
    {
        return int.Parse(Sprite(coin).sprite.name.Split('_')[1]);
    }

    [Fact]
    public void CoinsTheTankTouchesCountAndThoseLeftOnTheFloorBlinkAndVanishAfterThreeSeconds()
    {
        Click("btn_SwipeToBegin");
        // landed maps a coin to the frame it first counted as landed. labels maps a CoinAdd label
        // to the height it was spawned at. blinked holds coins seen with alpha 0. flying holds
        // coins already counted as picked. rose holds labels seen above their start.
        Dictionary<GameObject, int> landed = new Dictionary<GameObject, int>();
        Dictionary<GameObject, float> labels = new Dictionary<GameObject, float>();
        HashSet<GameObject> blinked = new HashSet<GameObject>(), flying = new HashSet<GameObject>(), rose = new HashSet<GameObject>();
        List<int> vanished = new List<int>();
        int total = 0;
        for (int frame = 0; Game.m_GameState == GameState.Gaming; frame++)
        {
            // The list is taken before the frame runs, so coins that go inactive during the frame
            // are still visited afterwards.
            List<GameObject> coins = Active("Coin");
            List<int> picked = new List<int>();
            PlayUnderBalls(1 / 60f);
            // Destroyed labels are skipped by the null check.
            foreach (GameObject label in labels.Keys.Where(o => o != null && o.transform.position.y > labels[o]))
            {
                rose.Add(label);
            }
            foreach (GameObject coin in coins)
            {
                if (!coin.activeSelf)
                {
                    flying.Remove(coin);
                    // A vanish counts only while the round runs; the end of a round can remove
                    // coins without an expiry.
                    if (landed.Remove(coin, out int at) && Game.m_GameState == GameState.Gaming)
                    {
                        vanished.Add(frame - at);
                        Assert.Contains(coin, blinked);
                    }
                }
                else if (!coin.GetComponent<Collider2D>().enabled && flying.Add(coin))
                {
                    // Picked up: counted for the round and the save at once, shown as a $N label.
                    landed.Remove(coin);
                    total += Value(coin);
                    picked.Add(Value(coin));
                }
                else if (coin.transform.position.y < -459 && !landed.ContainsKey(coin))
                {
                    landed[coin] = frame;
                }
                if (coin.activeSelf && Sprite(coin).color.a == 0)
                {
                    blinked.Add(coin);
                }
            }
            if (picked.Count > 0)
            {
                Assert.Equal(total, Game.m_GameCoin);
                Assert.Equal(total, Data.m_Coin);
                Assert.Equal(total.ToString(), Label("lbl_GameCoin"));
                Assert.Equal(total.ToString(), Label("lbl_TotalCoin"));
                List<GameObject> added = EngineHost.SceneObjects().FindAll(o => o.name == "CoinAdd");
                // The newest labels are taken to be the last entries of the scene list, one per
                // coin picked this frame and in the same order.
                added = added.GetRange(added.Count - picked.Count, picked.Count);
                Assert.Equal(picked.Select(v => "$" + v), added.Select(label => label.transform.GetChild(0).GetComponent<Text>().text));
                added.ForEach(label => labels[label] = label.transform.position.y);
            }
        }
        Assert.Equal(GameState.Sucess, Game.m_GameState);
        Assert.True(total > 0);
        // Every label spawned was seen above its start height at some point.
        Assert.Equal(labels.Count, rose.Count);
        Assert.NotEmpty(vanished);
        // Each expiry takes exactly 180 frames, which is three seconds at 60 frames a second.
        Assert.All(vanished, frames => Assert.Equal(180, frames));

        // A coin caught while its blink hides it is seen again when a later drop reuses it.
        Data.m_HeartNUm = 10;
        GameObject hidden = null, caught = null;
        // The loop stops once the caught coin's collider is on again, meaning a later drop has
        // reused it. It gives up after 3600 frames.
        for (int i = 0; i < 60 * 60 && (caught == null || !caught.GetComponent<Collider2D>().enabled); i++)
        {
            if (hidden == null || !hidden.activeSelf || !hidden.GetComponent<Collider2D>().enabled)
            {
                // Only a coin hidden by its blink that can still be picked up is a target. The
                // target is picked again once it vanishes or is taken.
                hidden = Active("Coin").Find(c => Sprite(c).color.a == 0 && c.GetComponent<Collider2D>().enabled);
            }
            if (Game.m_GameState == GameState.Sucess)
            {
                Click("btn_TapToContinue");
                Host.Wait(0.1f);
            }
            if (caught != null || hidden == null || Game.m_GameState != GameState.Gaming)
            {
                PlayUnderBalls(1 / 60f);
                continue;
            }
            // The touch goes below the coin, with its x shifted by half the screen width to get a
            // screen coordinate.
            EngineHost.Touch(new Vector2(hidden.transform.position.x + Screen.width / 2, 300));
            EngineHost.RunFrame(Host.FrameTime);
            // A pickup made in a frame where the sprite's alpha is 0 is the case under test.
            if (!hidden.GetComponent<Collider2D>().enabled && Sprite(hidden).color.a == 0)
            {
                caught = hidden;
            }
        }
        Assert.True(caught.activeSelf);
        // On reuse the sprite shows at full alpha again.
        Assert.Equal(1, Sprite(caught).color.a);
    }

    [Fact]
    public void AHitTakesThePowerAndABallSplitsIntoTwoHalfLifeBallsOneLevelDownUntilLevelZeroCountsAUnit()
    {
        // Upgrades toughen the balls: life is drawn from (power + speed + level - 2) ^ the level's Min..Max.
        Data.m_ActionLevel = 2;
        Data.m_SpeedLevel = 2;
        Click("btn_SwipeToBegin");
        Host.Wait(0.1f);
        EnemyControl enemies = Game.m_EnemyControl;
        // Level 2's groups hold table levels 3, 2|1, 1|1,2 and 3: units 4 + 3 + 4 + 4.
        Assert.Equal(15, enemies.m_ActionEnemyCount);
        EnemyItem ball = Assert.Single(enemies.m_ListEnemy);
        Assert.Equal(2, ball.m_EnemyLevel);
        // The 4 units match a level-2 ball: two level-1 halves, each splitting into two level-0
        // balls.
        Assert.Equal(4, enemies.m_CreateEnemyCount);
        List<float> lives = new List<float>();
        Vector3 at = Vector3.zero;
        // A destroyed ball compares equal to null, so this loop ends at the split. at keeps the
        // position from the frame before the split.
        while (ball != null)
        {
            lives.Add(ball.m_Life);
            at = ball.transform.position;
            PlayUnderBalls(1 / 60f);
        }
        // Each hit takes the bullet power (2) off the life and adds it to the score.
        List<float> hits = lives.Distinct().ToList();
        Assert.True(hits.Count > 2);
        // The distinct lives fall by 2 per hit. With a first life of 6, the lives seen are 6, 4
        // and 2, and the third hit ends the ball. So three distinct values match a score of 6.
        Assert.All(hits, life => Assert.Equal(lives[0] - 2 * hits.IndexOf(life), life));
        Assert.Equal(2 * hits.Count, Game.m_GameScore);
        List<EnemyItem> halves = enemies.m_ListEnemy.FindAll(e => (e.transform.position - at).magnitude < 30);
        Assert.Equal(2, halves.Count);
        // Each half is level 1 with half the first life, cut to an int: 6 gives 3.
        Assert.All(halves, e => Assert.Equal((1, (int)lives[0] / 2), (e.m_EnemyLevel, (int)e.m_Life)));
        // The halves fly apart, since their x velocities have opposite signs, and both move
        // upward.
        Assert.True(halves[0].m_Rigibody2d.velocity.x * halves[1].m_Rigibody2d.velocity.x < 0);
        Assert.All(halves, e => Assert.True(e.m_Rigibody2d.velocity.y > 0));

        // Only level-0 balls count as destroyed units; bigger ones split.
        int zeros = 0, splits = 1;
        while (Game.m_GameState == GameState.Gaming && (zeros < 1 || splits < 2))
        {
            List<EnemyItem> before = enemies.m_ListEnemy.ToList();
            PlayUnderBalls(1 / 60f);
            // Balls in the snapshot that are gone after the frame are sorted by level. Level 0
            // ones count as destroyed, the rest as splits.
            zeros += before.Count(e => e == null && e.m_EnemyLevel == 0);
            splits += before.Count(e => e == null && e.m_EnemyLevel > 0);
            Assert.Equal(zeros, enemies.DestoryEnemyCount);
        }
        Assert.Equal(GameState.Gaming, Game.m_GameState);
    }

    private static List<GameObject> NextDrop()
    {
        List<GameObject> before = Active("Coin");
        while (Game.m_GameState == GameState.Gaming)
        {
            PlayUnderBalls(1 / 60f);
            // Coins that are active now but were not in the previous frame form the drop. If the
            // round ends first, null is returned.
            List<GameObject> drop = Active("Coin").Except(before).ToList();
            if (drop.Count > 0)
            {
                return drop;
            }
            before = Active("Coin");
        }
        return null;
    }

    [Fact]
    public void ADropIsADrawnSumScaledByTheCoinLevelSplitIntoTheFewestCoins()
    {
        Click("btn_SwipeToBegin");
        foreach (int coinLevel in new[] { 1, 21 })
        {
            Data.m_CoinLevel = coinLevel;
            List<int> values = NextDrop().Select(Value).OrderByDescending(v => v).ToList();
            // (50 + 3 x level) / the level's 9 units, x 0.7..1.5, x (1 + 0.1 per coin level above 1).
            float mean = 53f / 9 * (1 + (coinLevel - 1) * 0.1f);
            int sum = values.Sum();
            Assert.InRange(sum, (int)(0.7f * mean), (int)(1.5f * mean));
            List<int> fewest = new List<int>();
            // A greedy split with these values gives the fewest coins. For example, 17 becomes 10,
            // 5, 2, and the drop sorted from largest must match it.
            foreach (int coin in new[] { 20, 10, 5, 2, 1 })
            {
                for (; sum >= coin; sum -= coin)
                {
                    fewest.Add(coin);
                }
            }
            Assert.Equal(fewest, values);
        }
    }

    /// <summary> Bullets fired in each frame with a shot, the finger held still. </summary>
    private static List<int> Shots(float seconds)
    {
        List<int> shots = new List<int>();
        for (int i = Mathf.RoundToInt(seconds * 60); i > 0; i--)
        {
            EngineHost.RunFrame(Host.FrameTime);
            float y = Game.m_Player.m_BulletPos.transform.position.y;
            // A bullet within 1 unit of the muzzle height was fired this frame, so each entry
            // counts the bullets of one shot, or rows when several are fired together.
            int fired = Active("Bullet").Count(b => Mathf.Abs(b.transform.position.y - y) < 1);
            if (fired > 0)
            {
                shots.Add(fired);
            }
        }
        return shots;
    }

    [Fact]
    public void FireRateIsSpeedPlusTwoShotsOnUnscaledTimeCappedAtTwentyWithRowsForTheRest()
    {
        Click("btn_SwipeToBegin");
        EngineHost.Touch(new Vector2(540, 300));
        List<int> shots = Shots(2);
        // The starting speed gives 3 shots a second, so two seconds give 6 single shots.
        Assert.Equal(Enumerable.Repeat(1, 6), shots);
        EngineHost.PressKey(KeyCode.Alpha5);
        // Key 5 slows time to 0.3, yet the shots stay the same, so firing runs on unscaled time.
        Assert.Equal(shots, Shots(2));
        Assert.Equal(0.3f, Time.timeScale);

        // 45 a second fire as 20 shots of 45 / 20 rounded up = 3 rows, but after the first
        // 45 % 20 + 1 shots of each 20 one row fewer.
        Data.m_SpeedLevel = 43;
        Restart();
        Click("btn_SwipeToBegin");
        EngineHost.Touch(new Vector2(540, 300));
        List<int> cycle = Enumerable.Repeat(3, 6).Concat(Enumerable.Repeat(2, 14)).ToList();
        // Each second is one cycle of 20 shots, 6 of 3 rows and then 14 of 2, and two seconds
        // repeat it.
        Assert.Equal(cycle.Concat(cycle), Shots(2));
    }
}
