using System;
using System.Collections.Generic;
using System.IO;
using KeyboardSports;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: the engine stand-in is one global state, so each test starts from a reset
/// engine with its own PlayerPrefs and save folders, and records the engine's log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "ks-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.LogToConsole = false;
        EngineHost.Logged += OnLog;
        Application.persistentDataPath = Application.dataPath = Folder;
        PlayerPrefs.Folder = Folder;
        SceneManager.SetBuildScenes(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(SRScenes.All, s => s.name)), 1);
        // Each test is a new run of the game, whose first Music.Load reads wwise.xml again.
        typeof(WwiseFake.Music).GetField("didLoadFiles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
    }

    void OnLog(LogType type, string message) => Log.Add(message);

    public virtual void Dispose()
    {
        EngineHost.Logged -= OnLog;
        EngineHost.Reset();
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
    }

    protected static Loader StartLoader() => TitleScene.Loader();

    /// <summary>Sets a serialized field, as the scene would.</summary>
    protected static void Set(object target, string field, object value) => TitleScene.Set(target, field, value);

    protected static string Layout(string name) => Resources.Load<TextAsset>("KeyboardLayouts/" + name).text;
}
