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

    protected static void Click(string name)
    {
        GameObject target = Host.Find(name);
        Assert.True(target != null, name + " is not on screen");
        Assert.True(EngineHost.Click(target), name + " takes no click");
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
