// Stand-in for the engine's Texture2D and ImageConversion: real pixels, read from the active
// render texture (which the stand-in renderer only clears) and encoded to and decoded from PNG
// by SixLabors.ImageSharp. Row 0 is the bottom row, as in the engine.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        internal Color32[] pixels;

        internal TextureFormat format { get; private set; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        internal void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        /// <summary>Copies a rectangle of the active render texture (or the blank screen) into this texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (dx >= width || dy >= height) continue;
                    var c = rt != null && sx < rt.width && sy < rt.height ? rt.pixels[sy * rt.width + sx] : new Color32(0, 0, 0, 255);
                    pixels[dy * width + dx] = c;
                }
        }

        internal Image<Rgba32> ToImage()
        {
            var image = new Image<Rgba32>(width, height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    image[x, height - 1 - y] = new Rgba32(c.r, c.g, c.b, format == TextureFormat.RGB24 ? (byte)255 : c.a);
                }
            return image;
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            using var image = tex.ToImage();
            using var stream = new MemoryStream();
            image.SaveAsPng(stream);
            return stream.ToArray();
        }

        /// <summary>Replaces the texture's size and pixels with the decoded image.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            try
            {
                using var image = Image.Load<Rgba32>(data);
                tex.Resize(image.Width, image.Height);
                for (int y = 0; y < image.Height; y++)
                    for (int x = 0; x < image.Width; x++)
                    {
                        var p = image[x, image.Height - 1 - y];
                        tex.pixels[y * image.Width + x] = new Color32(p.R, p.G, p.B, p.A);
                    }
                return true;
            }
            catch (Exception e) when (e is UnknownImageFormatException || e is InvalidImageContentException)
            {
                return false;
            }
        }
    }
}
