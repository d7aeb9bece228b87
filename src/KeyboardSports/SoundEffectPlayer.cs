using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace KeyboardSports
{
    /// <summary>
    /// Plays short clips, each on an AudioSource of its own object under the holder, so callers can
    /// move and change the source they get. A source that has stopped playing is used again; a new
    /// one is made when all are playing.
    /// </summary>
    public class SoundEffectPlayer
    {
        private readonly Transform holder;
        private readonly List<AudioSource> sources = new List<AudioSource>();
        private AudioClip lastClip;

        public SoundEffectPlayer(Transform holder)
        {
            this.holder = holder;
        }

        public AudioSource Play(AudioClip clip, Action<AudioSource> setup = null, bool restrictRepeatedClips = false)
        {
            return Play(new List<AudioClip> { clip }, setup, restrictRepeatedClips);
        }

        /// <summary>
        /// Plays a clip of the list picked at random; with restrictRepeatedClips, not the one this
        /// player played last, unless the list holds no other.
        /// </summary>
        public AudioSource Play(List<AudioClip> clips, Action<AudioSource> setup = null, bool restrictRepeatedClips = false)
        {
            var choices = clips;
            if (restrictRepeatedClips && clips.Exists(c => c != lastClip))
            {
                choices = clips.FindAll(c => c != lastClip);
            }
            var clip = choices[Random.Range(0, choices.Count)];
            lastClip = clip;

            var source = sources.Find(s => !s.isPlaying);
            if (source == null)
            {
                source = new GameObject("SoundEffect").AddComponent<AudioSource>();
                source.transform.parent = holder;
                source.playOnAwake = false;
                sources.Add(source);
            }

            // Every play starts from the same values: full volume and pitch, once, and in 3D at the
            // holder; callers move the source to where the sound is, or set spatialBlend to 0 to
            // have it heard alike everywhere.
            source.clip = clip;
            source.loop = false;
            source.volume = 1f;
            source.pitch = 1f;
            source.spatialBlend = 1f;
            source.transform.localPosition = Vector3.zero;

            if (setup != null)
            {
                setup(source);
            }
            source.Play();
            return source;
        }
    }
}
