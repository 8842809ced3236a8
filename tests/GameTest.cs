using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one shared scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared scene and a temporary save folder, and boots through Singleton
/// as the host does.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
        EngineHost.ClearScene();
        UnityEngine.Random.InitState(7);
        Host.Boot();
    }

    public void Dispose()
    {
        EngineHost.ClearScene();
        if (Directory.Exists(saveDir))
        {
            Directory.Delete(saveDir, true);
        }
    }

    protected static GameMgr Game => Singleton.Instance.m_GameMgr;
    protected static GameDataMgr Data => Singleton.Instance.m_GameDataMgr;

    /// <summary> Quits and starts again on the same save. </summary>
    protected static void Restart()
    {
        EngineHost.ApplicationQuit();
        EngineHost.ClearScene();
        Host.Boot();
    }

    /// <summary>
    /// Holds a finger under the lowest ball in play for that long, so the tank follows and fires
    /// at it; returns when the round stops. While lives are stored, a death spends one and play
    /// goes on.
    /// </summary>
    protected static void PlayUnderBalls(float seconds)
    {
        for (int i = Mathf.RoundToInt(seconds * 60); i > 0; i--)
        {
            if (Game.m_GameState == GameState.Relife && Data.m_HeartNUm > 0)
            {
                Click("btn_BuyLife");
            }
            if (Game.m_GameState != GameState.Gaming)
            {
                return;
            }
            EnemyItem lowest = null;
            foreach (EnemyItem enemy in Game.m_EnemyControl.m_ListEnemy)
            {
                if (lowest == null || enemy.transform.position.y < lowest.transform.position.y)
                {
                    lowest = enemy;
                }
            }
            EngineHost.Touch(new Vector2((lowest != null ? lowest.transform.position.x : 0) + Screen.width / 2, 300));
            EngineHost.RunFrame(Host.FrameTime);
        }
    }

    /// <summary> Plays under the balls till the tank has picked up a coin, then lifts the finger. </summary>
    protected static void PlayTillACoin()
    {
        for (int i = 0; i < 60 * 60 && Game.m_GameCoin == 0; i++)
        {
            PlayUnderBalls(1 / 60f);
        }
        EngineHost.Release();
    }

    /// <summary> Runs frames, the finger held where it is, until a ball ends the round. </summary>
    protected static void PlayToDeath()
    {
        for (int i = 0; i < 60 * 60 && Game.m_GameState == GameState.Gaming; i++)
        {
            EngineHost.RunFrame(Host.FrameTime);
        }
    }

    protected static void Click(string name)
    {
        Assert.Null(Host.Click(name));
    }

    protected static string Label(string name)
    {
        return Host.Find(name).GetComponent<Text>().text;
    }

    protected static bool Shown(string name)
    {
        return Host.Find(name) != null;
    }
}
