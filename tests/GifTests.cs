using System;
using System.IO;
using System.Linq;
using KeyboardSports;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Color = UnityEngine.Color;

public class GifTests : GameTest
{
    string scene => SceneManager.GetActiveScene().name;
    string GifPath => Path.Combine(GIFCreator.PARENT_FOLDER_PATH, scene + ".gif");

    public GifTests()
    {
        GIFCreator.PARENT_FOLDER_PATH = Path.Combine(Folder, "Gifs");
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
    }

    // The stand-in renderer draws no objects, only clears to the camera's background colour, so
    // each frame clears the recording camera to its own colour: frame n gives the value n.
    void RunUntil(Func<bool> done)
    {
        var cam = UnityEngine.Object.FindObjectsOfType<Camera>().Single(c => c.name == "GIFCamera");
        for (int n = Time.frameCount; !done() && n < 1000; n = Time.frameCount)
        {
            cam.backgroundColor = new Color(n % 256 / 255f, n / 256 / 255f, 0, 1);
            EngineHost.Frame();
        }
    }

    static int Value(Rgba32 p) => p.G * 256 + p.R;

    // The GIF and the numbered PNGs hold the same frames, oldest first, each shown for 1/15 s.
    void AssertSavedInOrder(int minCount, int maxCount)
    {
        int count = Directory.GetFiles(Path.Combine(GIFCreator.PARENT_FOLDER_PATH, scene), "*.png").Length;
        Assert.InRange(count, minCount, maxCount);
        using var gif = Image.Load<Rgba32>(GifPath);
        Assert.Equal(0, gif.Metadata.GetGifMetadata().RepeatCount);
        Assert.Equal(count, gif.Frames.Count);
        var frames = gif.Frames.Cast<ImageFrame<Rgba32>>().ToArray();
        var values = frames.Select(f => Value(f[0, 0])).ToArray();
        for (int i = 1; i < count; i++) Assert.True(values[i] > values[i - 1], string.Join(",", values));
        Assert.All(frames, f => Assert.Equal(7, f.Metadata.GetGifMetadata().FrameDelay));
        using var png = Image.Load<Rgba32>(Path.Combine(GIFCreator.PARENT_FOLDER_PATH, scene, count - 1 + ".png"));
        Assert.Equal(values[count - 1], Value(png[0, 0]));
    }

    [Fact]
    public void RecordingForASecondSavesTheFramesAsALoopingGifAndTheTypedKeys()
    {
        GIFCreator.Instance.RecordScreenshotsFor(1);
        EngineHost.PressKey((KeyCode)'q', 'q');
        RunUntil(() => Time.frameCount == 10);
        EngineHost.PressKey((KeyCode)'w', 'w');
        RunUntil(() => File.Exists(GifPath));

        AssertSavedInOrder(14, 15);
        Assert.Equal("qw", GIFCreator.GetKeysPressed(scene));
    }

    [Fact]
    public void AWrappedBufferIsSavedFromItsOldestFrame()
    {
        GIFCreator.Instance.StartRecording();
        RunUntil(() => Time.frameCount == 700);
        GIFCreator.Instance.StopRecording();
        GIFCreator.Instance.SaveGif();
        RunUntil(() => File.Exists(GifPath));

        AssertSavedInOrder(150, 150);
    }

    [Fact]
    public void GifAnimatorShowsTheSavedFramesOfItsSceneInTurn()
    {
        var dir = Path.Combine(GIFCreator.PARENT_FOLDER_PATH, "Street");
        Directory.CreateDirectory(dir);
        for (int i = 0; i < 3; i++)
            File.WriteAllBytes(Path.Combine(dir, i + ".png"), new Texture2D(i + 1, 1, TextureFormat.RGBA32, false).EncodeToPNG());
        var go = new GameObject("gif");
        var renderer = go.AddComponent<MeshRenderer>();
        var animator = go.AddComponent<GifAnimator>();
        typeof(GifAnimator).GetField("sceneName", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(animator, "Street");

        var shown = new int[4];
        EngineHost.RunFrames(2);
        for (int i = 0; i < 4; i++, EngineHost.RunFrames(60 / GIFCreator.FPS))
            shown[i] = renderer.material.mainTexture.width;
        Assert.Equal(new[] { 1, 2, 3, 1 }, shown);
    }
}
