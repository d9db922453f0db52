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
    }

    protected static string DataDir => dataDir;

    /// <summary>The game as the program starts it, played until the Menu is in.</summary>
    protected GameHost Start()
    {
        var host = new GameHost(dataDir);
        host.Run("wait 4");
        return host;
    }

    protected static GameObject At(string path) => GameObject.Find(path);
    protected static string TextAt(string path) => At(path).GetComponent<UnityEngine.UI.Text>().text;

    protected static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
}
