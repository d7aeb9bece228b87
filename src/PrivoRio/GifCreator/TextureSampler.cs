/*
 * Declares the recorder's states and an interface for textures that can be flushed, converted with
 * recorder parameters and read as a Texture2D.
 */
using UnityEngine;

namespace PrivoRio.GifCreator
{
    public enum RecorderState
    {
        None,
        Recording,
        Paused,
        PreProcessing,
        Saving
    }

    public interface ITexture
    {
        void Flush();
        void Convert(RecorderParameters parameters);
        Texture2D GetTexture2D();
    }
}
