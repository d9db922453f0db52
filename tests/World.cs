using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine world and an empty data folder for each test.</summary>
public abstract class World
{
    static readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    protected World()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj"))) dir = dir.Parent;
        Directory.SetCurrentDirectory(dir.FullName);
        Engine.Reset();
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
        Directory.CreateDirectory(dataDir);
        Application.persistentDataPath = dataDir;
        ItemInfo.deleteAll();
        Saver.currentLevel = -1;
        Saver.isBoss = false;
        Saver.activeMenuCanvas = 0;
        Saver.activeMainPanel = 0;
        UnityEngine.Random.InitState(1);
        // Saves written before any scene is in go through a DataController, as in the game.
        new GameObject("Saves").AddComponent<DataController>();
    }

    protected static string DataDir => dataDir;

    /// <summary>The game as the program starts it, played until the Menu is in.</summary>
    protected GameHost Start()
    {
        var host = new GameHost(dataDir);
        host.Run("wait 4");
        return host;
    }

    protected GameHost ToMap()
    {
        var host = Start();
        host.Run("click CanvasLogo/Play");
        host.Run("wait 3");
        Assert.Equal("Map", Engine.activeScene);
        return host;
    }

    /// <summary>Saves as a player who has come this far.</summary>
    protected static void Saved(int progress, int bossesOpened = 0, int bossesKilled = 0)
    {
        Saver.version = "1.0";
        Saver.progressCount = progress;
        Saver.bossCountOpened = bossesOpened;
        Saver.bossCountKilled = bossesKilled;
    }

    /// <summary>From the map into level l (or boss l), as a person taps it.</summary>
    protected GameHost ToLevel(int level, bool boss = false)
    {
        var host = ToMap();
        host.Run("click Canvas/Scroll/Content/" + (boss ? $"Level{level}/Boss/BossImage" : $"Level{level / 4}/Slot{level % 4}"));
        host.Run("wait 3");
        Assert.Equal("MainScene", Engine.activeScene);
        return host;
    }

    /// <summary>Into level l (or boss l) and past its start panel.</summary>
    protected GameHost Playing(int level, bool boss = false)
    {
        var host = ToLevel(level, boss);
        host.Run("click Canvas/StartPanel/Play");
        return host;
    }

    protected static Player Worm => At("NewPlayer").GetComponent<Player>();

    protected static GameObject At(string path) => GameObject.Find(path);
    protected static string TextAt(string path) => At(path).GetComponent<UnityEngine.UI.Text>().text;

    protected static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
}
