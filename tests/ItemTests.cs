/*
 * Tests pickups during a round: how an item is caught, what each effect changes, how long it lasts
 * and how a new pickup replaces the old one. The helpers start a level-2 round, hold a finger down
 * to fire, drop an item straight onto the tank, and run frames while they knock falling balls back
 * up and clear stray drops, so the round never ends by accident. Effect reads the active item type
 * from ItemControl. Each duration is pinned between a run where the effect is still set and a run
 * a little later where it is not.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests : GameTest
{
    /// <summary>
    /// This is the game's live list, and a kill removes its ball, so loops that kill take a ToList
    /// copy first.
    /// </summary>
    static List<EnemyItem> Balls => Game.m_EnemyControl.m_ListEnemy;
    static ItemType Effect => Game.m_ItemControl.m_ItemType;

    /// <summary> Starts a round of level 2, whose first ball is of table level 3. </summary>
    static void StartRound()
    {
        // The level is set before the begin button is clicked, so that the new round uses it.
        Data.m_ActionLevel = 2;
        Click("btn_SwipeToBegin");
        Host.Wait(0.1f);
    }

    static void Fire(float screenX = 540)
    {
        // y 300 holds a finger on the screen. Elsewhere the tests add 540 to a world x to touch
        // above that point, so 540 is the screen's middle.
        EngineHost.Touch(new Vector2(screenX, 300));
    }

    /// <summary> Drops an item on the tank as ItemControl.BuildItem makes one; the trigger picks it up. </summary>
    static void Catch(ItemType type)
    {
        // The item is built from the prefab path the game uses and placed on the tank, so the
        // trigger collects it within five frames.
        Item item = Gutil.InstanceGameObject("Game/Item/Item", Game.m_ItemControl.gameObject).AddComponent<Item>();
        item.transform.position = Game.m_Player.transform.position;
        item.Init(type);
        for (int i = 0; i < 5 && item != null; i++)
        {
            EngineHost.RunFrame(Host.FrameTime);
        }
        // item == null uses Unity's overloaded equality, which turns true once the object has been
        // destroyed.
        Assert.True(item == null);
        Assert.Equal(type, Effect);
    }

    static T[] Live<T>() where T : Component
    {
        // activeInHierarchy leaves out inactive objects, so only what is in play is returned.
        return EngineHost.SceneObjects().Where(o => o.activeInHierarchy && o.GetComponent<T>() != null).Select(o => o.GetComponent<T>()).ToArray();
    }

    static void Kill(EnemyItem ball)
    {
        // The tests count on this taking effect at once: loops that kill Balls[0] expect the ball
        // to leave the list, and killing a ball under Ice at once leaves two.
        ball.m_Life = 0;
    }

    /// <summary> Runs frames; a ball coming down on the tank is sent back up, and drops other than keep are cleared. </summary>
    static void Play(float seconds, Item keep = null)
    {
        for (int i = Mathf.RoundToInt(seconds * 60); i > 0; i--)
        {
            // A ball below y -100 and within 250 of the tank's x is about to land on it. Its
            // vertical speed is set to 1000 upward and its horizontal speed is kept, so the tank
            // never dies.
            foreach (EnemyItem low in Balls.Where(e => e.transform.position.y < -100 && Mathf.Abs(e.transform.position.x - Game.m_Player.transform.position.x) < 250))
            {
                low.m_Rigibody2d.velocity = new Vector2(low.m_Rigibody2d.velocity.x, 1000);
            }
            // Clearing other drops stops random pickups from replacing the effect under test. keep
            // spares the item a test is following.
            foreach (Item item in Live<Item>().Where(item => item != keep))
            {
                Game.m_ItemControl.Remove(item);
            }
            EngineHost.RunFrame(Host.FrameTime);
        }
        // Each call ends by checking that the round is still on, so a lost round fails at the step
        // that lost it.
        Assert.Equal(GameState.Gaming, Game.m_GameState);
    }

    static bool Iced(EnemyItem ball)
    {
        // The spr_EnemyIce child of each ball is its ice; activeSelf tells whether that ball is
        // iced.
        return Gutil.FindChirdInParent("spr_EnemyIce", ball.transform).activeSelf;
    }

    [Fact]
    public void FollowBulletsHomeOnBallsAndKeepFlyingWhenNoneIsLeft()
    {
        StartRound();
        Fire();
        Play(0.9f);
        // With the finger held at the screen's middle, 0.9 s of straight fire scores no hit.
        Assert.Equal(0, Game.m_GameScore);
        Catch(ItemType.Follow);
        Assert.Equal(BulletType.Follow, Game.m_BulletControl.m_BulletType);
        Play(0.6f);
        // The first ball is now more than 300 to one side and the score has risen, so homing shots
        // are reaching it.
        Assert.True(Mathf.Abs(Balls[0].transform.position.x) > 300);
        Assert.True(Game.m_GameScore > 0);
        // At time level 1 Follow lasts 5 s: it is still set at 0.6 + 4.3 = 4.9 s and gone by 5.1
        // s, when bullets are Normal again.
        Play(4.3f);
        Assert.Equal(ItemType.Follow, Effect);
        Play(0.2f);
        Assert.Equal(ItemType.None, Effect);
        Assert.Equal(BulletType.Normal, Game.m_BulletControl.m_BulletType);

        Catch(ItemType.Follow);
        Play(0.5f);
        // Killing goes on until the spawner has made all of the level's balls, so no target is
        // left for the bullets to home on.
        while (Balls.Count > 0 || Game.m_EnemyControl.m_CreateEnemyCount < Game.m_EnemyControl.m_ActionEnemyCount)
        {
            Balls.ToList().ForEach(Kill);
            Play(1 / 60f);
        }
        BulletItem[] flying = Live<BulletItem>();
        Vector3[] from = flying.Select(b => b.transform.position).ToArray();
        int shots = 0;
        // UpdateBullet counts shots, which shows the tank keeps firing after the balls are gone.
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateBullet, (id, param) => shots++);
        Play(0.4f);
        Assert.NotEmpty(flying);
        for (int i = 0; i < flying.Length; i++)
        {
            // Each recorded bullet has either ended or moved from where it was, so untargeted
            // homing bullets keep flying.
            Assert.True(!flying[i].gameObject.activeSelf || flying[i].transform.position != from[i]);
        }
        Assert.True(shots > 0);
    }

    [Fact]
    public void ALevelTwoBallDropsAnItemThatBouncesOnTheFloorTillTheTankCatchesIt()
    {
        StartRound();
        Host.Wait(1f);
        EnemyItem ball = Balls[0];
        Assert.Equal(2, ball.m_EnemyLevel);
        // With this seed the drop draw is under 15 of 100, and the weights give Scattering.
        Random.InitState(12);
        Kill(ball);
        Item item = Live<Item>().Single();
        Rigidbody2D body = item.GetComponent<Rigidbody2D>();
        // The drop starts where the ball died and is thrown upward.
        Assert.Equal(ball.transform.position, item.transform.position);
        Assert.True(body.velocity.y > 0);
        Balls.ToList().ForEach(Kill);
        // The finger goes to the far side of the screen from the item, at 140 or 940, so the tank
        // stays clear while the item falls and bounces.
        Fire(item.transform.position.x > 0 ? 140 : 940);
        float lowest = float.MaxValue;
        // A bounce is the item dipping below -350 and then moving up again. 240 frames is the
        // limit.
        for (int i = 0; i < 240 && !(lowest < -350 && body.velocity.y > 0); i++)
        {
            Play(1 / 60f, item);
            lowest = Mathf.Min(lowest, item.transform.position.y);
        }
        Assert.True(lowest < -350 && body.velocity.y > 0);
        for (int i = 0; i < 180 && item != null; i++)
        {
            // The tank is then steered under the item, with its world x + 540 as the screen x,
            // until it is caught.
            Fire(item.transform.position.x + 540);
            Play(1 / 60f, item);
        }
        Assert.True(item == null);
        Assert.Equal(ItemType.Scattering, Effect);
    }

    [Fact]
    public void ScatteringFiresAFanOfFiveTillItsTimeEnds()
    {
        StartRound();
        Fire();
        Catch(ItemType.Scattering);
        Play(0.4f);
        // Angles are rounded to whole degrees, and 340 and 350 stand for -20 and -10. The fan
        // spans ±20° in 10° steps and includes a straight shot.
        Assert.Equal(new[] { 0, 10, 20, 340, 350 }, Live<BulletItem>().Select(b => Mathf.RoundToInt(b.transform.localEulerAngles.z)).Distinct().OrderBy(z => z));
        // At 0.4 + 4.5 = 4.9 s Scattering is still set, and by 5.1 s it is Normal, a 5 s effect.
        Play(4.5f);
        Assert.Equal(BulletType.Scattering, Game.m_BulletControl.m_BulletType);
        Play(0.2f);
        Assert.Equal(BulletType.Normal, Game.m_BulletControl.m_BulletType);
    }

    [Fact]
    public void IceHalvesTimeAndIcesEveryBallTillItMelts()
    {
        StartRound();
        Play(1f);
        Catch(ItemType.Ice);
        // Ice runs the whole game at half speed through Time.timeScale.
        Assert.Equal(0.5f, Time.timeScale);
        Kill(Balls[0]);
        Assert.Equal(2, Balls.Count);
        // The two balls left after the kill are both iced, so ice also covers balls that appear
        // while it is active.
        Assert.All(Balls, b => Assert.True(Iced(b)));
        Play(2.9f);
        Assert.Equal(ItemType.Ice, Effect);
        Play(0.2f);
        // When Ice ends, time speed and the ice on each ball are both reset.
        Assert.Equal(1f, Time.timeScale);
        Assert.All(Balls, b => Assert.False(Iced(b)));
    }

    [Fact]
    public void WingmenSlideInFadedFireBesideTheTankAndSlideOut()
    {
        StartRound();
        Fire();
        Catch(ItemType.Wingman);
        PlayerSkin[] wings = { Game.m_Player.leftSkin, Game.m_Player.rightSkin };
        // While the effect lasts, every Image under the wingmen is drawn at alpha 0.3.
        Assert.All(wings.SelectMany(w => w.GetComponentsInChildren<Image>()), i => Assert.Equal(0.3f, i.color.a));
        Play(1.5f);
        foreach (PlayerSkin w in wings)
        {
            // After 1.5 s each wingman has slid to within 5 of its place, and a wingman bullet has
            // left within 30 of its BulletPos.
            Assert.True(w.transform.localPosition.magnitude < 5);
            Assert.Contains(Live<BulletItem>(), b => b.m_IsWingmanBullet && Mathf.Abs(b.transform.position.x - w.BulletPos.transform.position.x) < 30);
        }
        EngineHost.Release();
        // Wingman is still set at 1.5 + 8.4 = 9.9 s. 0.7 s later both skins are past ±500, and 0.6
        // s after that they are destroyed.
        Play(8.4f);
        Assert.Equal(ItemType.Wingman, Effect);
        Play(0.7f);
        Assert.True(wings[0].transform.localPosition.x < -500 && wings[1].transform.localPosition.x > 500);
        Play(0.6f);
        Assert.True(wings[0] == null && wings[1] == null);
    }

    [Fact]
    public void SuctionPullsTheCoinsToTheTankTillItsTimeEnds()
    {
        StartRound();
        Play(1f);
        Catch(ItemType.Suction);
        Play(5.1f);
        Assert.Equal(ItemType.None, Effect);
        // All balls are killed so their coins fall. The loop below waits up to 3 s for every coin
        // to settle below y -440.
        while (Balls.Count > 0)
        {
            Kill(Balls[0]);
        }
        for (int i = 0; i < 30 && Live<CoinItem>().Any(c => c.transform.position.y > -440); i++)
        {
            Play(0.1f);
        }
        CoinItem[] landed = Live<CoinItem>();
        Assert.NotEmpty(landed);
        Play(0.5f);
        // Without Suction, coins that have landed stay where they are, active and collectable.
        Assert.All(landed, c => Assert.True(c.m_Collider2d.enabled && c.gameObject.activeSelf));
        Catch(ItemType.Suction);
        Play(1f);
        // A new Suction pulls them in: each is collected, with its collider off or its object
        // inactive, and the coin count rises.
        Assert.All(landed, c => Assert.False(c.m_Collider2d.enabled && c.gameObject.activeSelf));
        Assert.True(Game.m_GameCoin > 0);
    }

    [Fact]
    public void ASecondPickupCancelsTheFirst()
    {
        StartRound();
        Play(1f);
        Catch(ItemType.Scattering);
        Catch(ItemType.Ice);
        // Each catch undoes the previous effect: Ice puts bullets back to Normal, Wingman restores
        // time speed and removes the ice, Follow destroys the wingmen within 1.1 s, and Suction
        // puts bullets back again.
        Assert.Equal(BulletType.Normal, Game.m_BulletControl.m_BulletType);
        Catch(ItemType.Wingman);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Iced(Balls[0]));
        Catch(ItemType.Follow);
        Play(1.1f);
        Assert.True(Game.m_Player.leftSkin == null);
        Catch(ItemType.Suction);
        Assert.Equal(BulletType.Normal, Game.m_BulletControl.m_BulletType);
        // Only the last effect's timer is left, so everything has ended by 5.1 s.
        Play(5.1f);
        Assert.Equal(ItemType.None, Effect);
    }

    [Fact]
    public void GetItemTypeDrawsByTheTableWeights()
    {
        List<Td_Item.Param> table = TableMgr.Instance.GetItemList();
        ItemType[] draws = Enumerable.Range(0, 2000).Select(i => Game.m_ItemControl.GetItemType()).ToArray();
        foreach (Td_Item.Param row in table)
        {
            // Each item's share of 2000 draws must be within 0.03 of its weight over the total
            // weight. The enum's int value is matched against the row Id.
            float share = (float)row.weight / table.Sum(r => r.weight);
            Assert.InRange(draws.Count(t => (int)t == row.Id) / 2000f, share - 0.03f, share + 0.03f);
        }
    }

    [Fact]
    public void TheTimeUpgradeStretchesEachEffect()
    {
        // GetItemTime(5) at time levels 1 to 3, to three decimals. Each level adds less than the
        // one before: 0.9314, then 0.8675.
        float[] want = { 5, 5.9314f, 6.7989f };
        for (int level = 1; level <= 3; level++)
        {
            Data.m_TimeLevel = level;
            Assert.Equal(want[level - 1], Gutil.GetItemTime(5), 3);
        }
        // m_TimeLevel is left at 3, so Suction lasts 6.7989 s: still set at 6.7 s, gone by 6.9 s.
        StartRound();
        Catch(ItemType.Suction);
        Play(6.7f);
        Assert.Equal(ItemType.Suction, Effect);
        Play(0.2f);
        Assert.Equal(ItemType.None, Effect);
    }

    [Fact]
    public void DebugKeys()
    {
        StartRound();
        // Alpha5 switches time speed between 0.3 and 1.
        EngineHost.PressKey(KeyCode.Alpha5);
        Play(0.1f);
        Assert.Equal(0.3f, Time.timeScale);
        EngineHost.PressKey(KeyCode.Alpha5);
        Play(0.1f);
        Assert.Equal(1f, Time.timeScale);

        // Alpha1 grants Wingman, and within 3 s the wingmen have slid in beside the tank.
        EngineHost.PressKey(KeyCode.Alpha1);
        Play(3f);
        Assert.Equal(ItemType.Wingman, Effect);
        Assert.True(Game.m_Player.leftSkin.transform.localPosition.magnitude < 5);
    }
}
