// The start: plays the engine's part for the game's first playable scene, "0 Title". It sets up
// the engine stand-in, builds the scene's objects, runs the player loop at 60 frames a second of
// game time and types the keys read from standard input: each character presses and releases
// that key ({Name} presses the KeyCode of that name, e.g. {Return}). After each line, once the
// player has stopped, it prints the key the player stands on. It ends when the game loads
// another scene, or at the end of input.
using System;
using System.IO;
using System.Linq;
using KeyboardSports;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const int MaxFramesPerLine = 60 * 60;

    public static void Main() => Run(Console.In);

    public static void Run(TextReader input)
    {
        EngineHost.Reset();
        EngineHost.LogToConsole = true;
        EngineHost.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        PlayerPrefs.Folder = Application.persistentDataPath;
        SceneManager.SetBuildScenes(SRScenes.All.Select(s => s.name).ToArray(), (int)SRScenes._0_Title);

        string loaded = null;
        Action<UnityEngine.SceneManagement.Scene, LoadSceneMode> onLoad = (scene, mode) => loaded = "The game loads scene " + scene.buildIndex + ": " + scene.name;
        EngineHost.SceneLoaded += onLoad;
        try
        {
            var player = TitleScene.Build();
            var movement = player.movement;
            var body = player.GetComponent<Rigidbody>();
            var keyboard = UnityEngine.Object.FindObjectOfType<KeyboardVisualizer>();
            Func<bool> stopped = () => loaded != null || (movement.IsAtTarget && body.velocity.magnitude < 0.001f);

            EngineHost.RunFrames(2);
            for (string line; loaded == null && (line = input.ReadLine()) != null;)
            {
                foreach (var (key, character) in Keys(line))
                {
                    EngineHost.PressKey(key, character);
                    EngineHost.Frame();
                    EngineHost.ReleaseKey(key);
                    EngineHost.Frame();
                }
                EngineHost.RunUntil(stopped, MaxFramesPerLine);
                if (loaded == null)
                {
                    var closest = keyboard.GetClosestKey(player.transform.position);
                    Console.WriteLine(Vector3.Distance(closest.transform.position, player.transform.position) < 0.5f
                        ? "The player stands on " + closest.key.humanName
                        : "The player is off the keyboard");
                }
            }
            // What the last keys set going may still load a scene.
            EngineHost.RunUntil(() => loaded != null, MaxFramesPerLine);
            Console.WriteLine(loaded ?? "End of input");
        }
        finally
        {
            EngineHost.SceneLoaded -= onLoad;
        }
    }

    /// <summary>The keys of a line: each character, or a KeyCode name in braces.</summary>
    static System.Collections.Generic.IEnumerable<(KeyCode, char)> Keys(string line)
    {
        for (int i = 0; i < line.Length; i++)
        {
            int end = line[i] == '{' ? line.IndexOf('}', i) : -1;
            if (end > i)
            {
                var name = line.Substring(i + 1, end - i - 1);
                i = end;
                if (Enum.TryParse(name, out KeyCode code))
                {
                    yield return (code, '\0');
                }
                else
                {
                    Console.WriteLine("Unknown key name: " + name);
                }
            }
            else
            {
                yield return ((KeyCode)char.ToLowerInvariant(line[i]), line[i]);
            }
        }
    }
}
