// Stand-in for the engine's audio: nothing is heard. An AudioSource keeps its state (clip,
// isPlaying, time) on the audio clock, AudioSettings.dspTime, which runs with the frames, so what
// was played or scheduled can be read back. A clip read from a WAV file gets that file's length.
using System;
using System.IO;

namespace UnityEngine
{
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public class AudioClip : Object
    {
        public float length { get; internal set; }

        /// <summary>Length of a PCM WAV file: its data size over its byte rate.</summary>
        internal static float WavLength(string file)
        {
            using var reader = new BinaryReader(File.OpenRead(file));
            if (reader.BaseStream.Length < 12 || new string(reader.ReadChars(4)) != "RIFF") return 0;
            reader.ReadInt32();
            reader.ReadChars(4);
            int byteRate = 0;
            while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
            {
                var id = new string(reader.ReadChars(4));
                int size = reader.ReadInt32();
                if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0;
                long next = reader.BaseStream.Position + size;
                if (id == "fmt ")
                {
                    reader.ReadBytes(8);
                    byteRate = reader.ReadInt32();
                }
                reader.BaseStream.Position = next;
            }
            return 0;
        }
    }

    public class AudioSettings
    {
        public static double dspTime => Time.realtimeSinceStartup;
        public static int outputSampleRate { get; set; } = 48000;
    }

    public class AudioSource : Behaviour
    {
        double startDsp;
        float storedTime;
        bool playing;

        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float pitch { get; set; } = 1;
        public float spatialBlend { get; set; }
        public float volume { get; set; } = 1;
        public int priority { get; set; } = 128;

        float Elapsed => (float)Math.Max(0, AudioSettings.dspTime - startDsp) * Mathf.Abs(pitch);
        float Length => clip == null ? 0 : clip.length;

        /// <summary>True from Play or PlayScheduled until the clip has run out (never, when looping).</summary>
        public bool isPlaying => playing && clip != null && (loop || Elapsed < Length);

        public float time
        {
            get => !isPlaying ? storedTime : loop && Length > 0 ? Elapsed % Length : Elapsed;
            set { storedTime = value; startDsp = AudioSettings.dspTime - value / Mathf.Max(Mathf.Abs(pitch), 1e-6f); }
        }

        public void Play() => PlayScheduled(AudioSettings.dspTime - storedTime);

        public void PlayScheduled(double time)
        {
            startDsp = time;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
            storedTime = 0;
        }

        public void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);
    }
}
