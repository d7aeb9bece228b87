// The start: plays the engine's part, from the build's scene 0, "00 Splash", as the engine starts
// it. It sets up the engine stand-in, builds the splash scene's objects and runs the player loop
// at 60 frames a second of game time; when the splash loads "0 Title" it builds the title's
// objects, then types the keys read from standard input: each character presses and releases
// that key ({Name} presses the KeyCode of that name, e.g. {Return}). At each scene load it prints
// the scene and the playlists playing; after each line, once the player has stopped, the key the
// player stands on. It ends when the game loads a scene after the title, or at the end of input.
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
        SceneManager.SetBuildScenes(SRScenes.All.Select(s => s.name).ToArray(), (int)SRScenes._00_Splash);

        string loaded = null;
        Player player = null;
        Action<UnityEngine.SceneManagement.Scene, LoadSceneMode> onLoad = (scene, mode) =>
        {
            var playing = AudioManager.Instance.music.music.Where(p => p.isPlaying).Select(p => p.name).ToArray();
            var line = "The game loads scene " + scene.buildIndex + ": " + scene.name + " (music: " + (playing.Length > 0 ? string.Join(", ", playing) : "none") + ")";
            if (scene.buildIndex == (int)SRScenes._0_Title)
            {
                Console.WriteLine(line);
                player = TitleScene.Build();
            }
            else
            {
                loaded = line;
            }
        };
        EngineHost.SceneLoaded += onLoad;
        try
        {
            SplashScene.Build();
            EngineHost.RunUntil(() => player != null, MaxFramesPerLine);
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
