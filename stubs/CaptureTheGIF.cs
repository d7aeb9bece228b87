// Stand-in for the CaptureTheGIF encoder package: a component singleton (Instance) and, made with
// new over a stream, a plain encoder that collects texture frames and writes them as one animated
// GIF through SixLabors.ImageSharp.
using System.Collections.Generic;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

public class CaptureTheGIF : MonoBehaviour
{
    /// <summary>None: no palette shared by the frames; each frame gets its own colour table.</summary>
    public enum PaletteMode { None }

    private static CaptureTheGIF instance;

    private readonly Stream stream;
    private readonly List<Image<Rgba32>> frames = new List<Image<Rgba32>>();

    private CaptureTheGIF() { }

    public CaptureTheGIF(Stream stream)
    {
        this.stream = stream;
    }

    public static CaptureTheGIF Instance
    {
        get
        {
            if (instance == null)
                instance = new GameObject("CaptureTheGIF").AddComponent<CaptureTheGIF>();
            return instance;
        }
    }

    /// <summary>Seconds each frame is shown.</summary>
    public float FrameDuration { get; set; }

    /// <summary>Times the animation plays again; 0 loops for ever.</summary>
    public int Repeat { get; set; }

    public PaletteMode BitmapPalette { get; set; }

    /// <summary>Takes a copy of the texture's pixels as the next frame.</summary>
    public void AddFrame(Texture2D frame)
    {
        frames.Add(frame.ToImage());
    }

    /// <summary>Writes the frames added so far to the stream as an animated GIF.</summary>
    public void Flush()
    {
        if (frames.Count == 0)
            return;
        using var gif = new Image<Rgba32>(frames[0].Width, frames[0].Height);
        gif.Metadata.GetGifMetadata().RepeatCount = (ushort)Repeat;
        foreach (var frame in frames)
            gif.Frames.AddFrame(frame.Frames.RootFrame).Metadata.GetGifMetadata().FrameDelay = (int)System.Math.Round(FrameDuration * 100);
        gif.Frames.RemoveFrame(0);
        gif.SaveAsGif(stream, new GifEncoder { ColorTableMode = GifColorTableMode.Local });
    }

    /// <summary>Frees the frames; the stream stays open for the caller.</summary>
    public void Dispose()
    {
        foreach (var frame in frames)
            frame.Dispose();
        frames.Clear();
    }
}
