/*
 * Assigns fingers to keys and turns taps into tickle progress and laughter sounds. Initialize
 * gives each key every finger whose KeyArea holds the key's XZ position. KeyDown presses with the
 * nearest available finger and counts the tap in amount, and KeyUp lifts that finger. Each Update
 * sets currentProgress to amount over count, measures the tap rate every 0.25 seconds, and picks a
 * laughter clip from rate and progress. Past 0.9 it fades the current clip, plays the end sound
 * once, and keeps raising progress over time. Initialize must run before any key event.
 */
using Attributes;
using System.Collections.Generic;
using UnityEngine;
using static KeyboardSports.Keyboard;

namespace KeyboardSports.Prototypes {
    public class TickleMachine : MonoBehaviour {
        public TickleFinger[] Fingers;
        /// <summary>
        /// A key no finger covers gets an empty list, so its presses are silently ignored.
        /// </summary>
        private Dictionary<KeyboardVisualizer.VisualKey, List<TickleFinger>> _assignedFingerLookup;
        /// <summary>
        /// The single finger pressing each held key.
        /// </summary>
        private Dictionary<KeyboardVisualizer.VisualKey, TickleFinger> _downFingerLookup;

        private float now;

        [Header("SFX")]
        public int count = 500;
        /// <summary>
        /// Taps that actually got a finger. Presses ignored for lack of a finger are not counted.
        /// </summary>
        public float amount;

        public List<AudioClip> sfxTickleSingle;
        public List<AudioClip> sfxTickleLong;
        public List<AudioClip> sfxTickleTired;
        public AudioClip sfxEnd;
        public float LowTapFrequency;

        /// <summary>
        /// Taps in the last 0.25 second window times four.
        /// </summary>
        public float tapsPerSecond;
        private float lastMeasureTime;
        private float lastMeasureTaps = 0;

        /// <summary>
        /// No new laughter clip starts before this time, so clips do not stack.
        /// </summary>
        private float nextTickleTime;
        private bool didPlayEnd = false;
        private AudioSource currentTickle;

        public float currentProgress = 0;

        public void Initialize(KeyboardVisualizer kv) {
            _assignedFingerLookup = new Dictionary<KeyboardVisualizer.VisualKey, List<TickleFinger>>();

            foreach (var key in kv.allKeys) {
                Vector2 keyPos = new Vector2(key.transform.position.x, key.transform.position.z);
                // Dictionary.Add throws if allKeys lists the same key twice.
                _assignedFingerLookup.Add(key, new List<TickleFinger> { });
                foreach (var finger in Fingers) {
                    if (finger.KeyArea.Contains(keyPos)) {
                        _assignedFingerLookup[key].Add(finger);
                    }
                }
            }

            _downFingerLookup = new Dictionary<KeyboardVisualizer.VisualKey, TickleFinger>();
        }

        public void KeyDown(KeyboardVisualizer.VisualKey key) {
            if (_downFingerLookup.ContainsKey(key)) {
                return;
            }

            //find finger closest to the key
            if (_assignedFingerLookup.TryGetValue(key, out List<TickleFinger> fingers)) {
                float nearestKeyDist = float.MaxValue;
                TickleFinger selectedFinger = null;
                foreach (var finger in fingers) {
                    float dist = (finger.transform.position - key.transform.position).sqrMagnitude;
                    // Distance is measured from the finger's own transform, not its IK target.
                    // Fingers that are Down or still moving down are skipped.
                    if (finger.CanPressKey && nearestKeyDist > dist) {
                        nearestKeyDist = dist;
                        selectedFinger = finger;
                    }
                }
                if (selectedFinger != null) {
                    selectedFinger.PressKey(key.transform.position);
                    _downFingerLookup.Add(key, selectedFinger);
                    amount += 1;
                }
            } else {
                // Reached only for keys missing from allKeys; keys with an empty list give no
                // warning.
                Debug.LogWarning(key.key.humanName + " doesn't have a finger assigned!");
            }
        }

        public void KeyUp(KeyboardVisualizer.VisualKey key) {
            // Releasing a key whose press was ignored does nothing.
            if (_downFingerLookup.TryGetValue(key, out TickleFinger finger)) {
                _downFingerLookup.Remove(key);
                finger.LiftFinger();
            }
        }

        public void Update() {
            UpdateProgress();
        }

        private void PlayLongTickle() {
            if (Time.time > nextTickleTime) {
                // The plain long clip plays until progress reaches 0.65 and the rate reaches 8
                // taps per second. After both, the tired clip plays.
                if (currentProgress < 0.65f || tapsPerSecond < 8) {
                    currentTickle = AudioManager.Instance.shortEffects.Play(sfxTickleLong, (s) => {
                        s.volume = Random.Range(.6f, .8f);
                    }, false);
                } else {
                    currentTickle = AudioManager.Instance.shortEffects.Play(sfxTickleTired, (s) => {
                        s.volume = Random.Range(.6f, .8f);
                    }, false);
                }
                // The next clip may start once this one has played in full.
                nextTickleTime = Time.time + currentTickle.clip.length / 1f;
            }
        }

        public void UpdateProgress() {
            // Above 0.9, progress no longer follows amount over count. It rises by 0.13 times
            // amount per second, so 460 taps adds 59.8 per second.
            if (currentProgress > 0.9f) {

                if (!didPlayEnd) {
                    didPlayEnd = true;
                    if (currentTickle != null) {
                        StartCoroutine(pTween.To(0.3f, currentTickle.volume, 0f, (t) => { currentTickle.volume = t; }, false));
                    }
                    AudioManager.Instance.shortEffects.Play(sfxEnd, (s) => s.volume = 1f, true);
                }
                currentProgress += Time.deltaTime * 0.13f * amount;
            } else {

                // Any tap since the last window tries to start a laughter clip.
                if (amount-lastMeasureTaps > 0) {
                    PlayLaughterSfx();
                }

                // Three taps in one 0.25 second window give 12 taps per second.
                if (Time.time - lastMeasureTime >= 0.25f) {
                    lastMeasureTime = Time.time;
                    float t = amount - lastMeasureTaps;
                    lastMeasureTaps = amount;
                    tapsPerSecond = t * 4;
                }

                // 250 taps with count 500 give 0.5.
                currentProgress = amount / (float)(count);
            }
        }

        private void PlayLaughterSfx() {
            // At low tap rates, short single clips play. The next may start after 60 percent of
            // the current clip, so they overlap a little.
            if (tapsPerSecond < LowTapFrequency) {
                if (Time.time > nextTickleTime) {
                    currentTickle = AudioManager.Instance.shortEffects.Play(sfxTickleSingle, (s) => {
                        s.volume = Random.Range(.4f, .6f);
                    }, false);
                    nextTickleTime = Time.time + currentTickle.clip.length * 0.6f;
                }
            } else {
                if (Time.time > nextTickleTime) {
                    PlayLongTickle();
                }
            }
        }
    }
}
