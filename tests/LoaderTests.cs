using System.Collections.Generic;
using KeyboardSports;
using UnityEngine;
using Xunit;

public class LoaderTests : GameTest
{
    class RecordingLevel : Level
    {
        public Keyboard keyboard;
        public override void Initialize(Keyboard keyboard) => this.keyboard = keyboard;
    }

    const string Fallback = "Loader couldn't find the requested keyboard layout file. Will use default.";

    [Fact]
    public void GameStartsThroughLoaderWithItsAudioLevelsAndKeyboard()
    {
        PlayerPrefs.SetString("layout", "missing_layout");
        var levels = new[] { new GameObject("A").AddComponent<RecordingLevel>(), new GameObject("B").AddComponent<RecordingLevel>() };
        var loader = StartLoader();
        var down = new List<string>();
        loader.Keyboard.OnKeyDown += k => down.Add(k.humanName);

        EngineHost.PressKey(KeyCode.T, 't');
        EngineHost.Frame();

        Assert.Contains(Fallback, Log);
        Assert.Equal(new[] { "T" }, down);
        Assert.All(levels, l => Assert.Same(loader.Keyboard, l.keyboard));
        Assert.NotEmpty(AudioManager.Instance.music.music);

        Log.Clear();
        PlayerPrefs.SetString("layout", "windows_default");
        loader.ReloadKeyboard();
        Assert.DoesNotContain(Fallback, Log);
    }
}
