/*
 * Runs a key-mashing minigame in which ghosts sit on random keys of an on-screen keyboard, and
 * pressing a key near a live ghost kills it. StartButtonMashingLevel marks every key except Space
 * as a free spawn slot, subscribes to the keyboard's key-down and key-up events, and starts
 * GameSequence. GameSequence spawns ghosts up to a cap set by curves, and it ends once the
 * smoothed kill rate has held at its win level for winDelay seconds. Update turns the kills
 * counted in each measurement interval into killSpeed and eases smoothKills toward it. Progress is
 * derived from smoothKills and drives the spawn curves, the music intensity and the glitch sound.
 * A dead ghost gives its key back to freeKeys and returns itself to a reuse pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Meditation
{

    public class ButtonMashingLevel : MonoBehaviour
    {
        [Header("Gameplay Parameters")]
        [SerializeField] private int killGhostDistance = 2;
        [SerializeField] private PlayerGhostMaker ghostPrefab = null;
        /// <summary>
        /// Sampled at progress plus passive growth and rounded up to give the number of ghosts
        /// allowed at once.
        /// </summary>
        [SerializeField] private AnimationCurve maxGhosts = null;
        /// <summary>
        /// Seconds to wait between spawns, sampled at the current Progress.
        /// </summary>
        [SerializeField] private AnimationCurve spawnDelay = null;
        /// <summary>
        /// Sampled at the seconds elapsed since the game started and added to progress before
        /// maxGhosts is read, so the cap can rise over time even without kills.
        /// </summary>
        [SerializeField] private AnimationCurve passiveMaxGhostGrowth = null;

        [SerializeField] private float measurementInterval = 0.2f;

        /// <summary>
        /// Lerp factors applied per second in Update: the growing factor when killSpeed is above
        /// smoothKills, the decreasing one otherwise. At 60 fps, 0.02 closes about 0.03% of the gap
        /// each frame and 0.7 closes about 1.2%, so the smoothed rate rises slowly and falls fast.
        /// </summary>
        [SerializeField] private float smoothFactorGrowing = 0.02f;
        [SerializeField] private float smoothFactorDecreasing = 0.7f;

        /// <summary>
        /// The smoothKills value, in kills per second, at which Progress reaches 1. It also
        /// normalizes killSpeed for the music.
        /// </summary>
        [SerializeField] private float winSmoothKillSpeed = 2f;
        /// <summary>
        /// Seconds that Progress must stay at 1 without a break. Any frame below 1 resets the
        /// count.
        /// </summary>
        [SerializeField] private float winDelay = 3f;

        /// <summary>
        /// Deactivated ghosts waiting to be reused, taken from the end of the list.
        /// </summary>
        private List<PlayerGhostMaker> availableGhosts = new List<PlayerGhostMaker>();
        /// <summary>
        /// Maps each occupied key to its ghost. A ghost stays here until its death callback removes
        /// it, and the number of entries is compared against the spawn cap.
        /// </summary>
        private Dictionary<KeyboardVisualizer.VisualKey, PlayerGhostMaker> usedKeys = new Dictionary<KeyboardVisualizer.VisualKey, PlayerGhostMaker>();
        /// <summary>
        /// Keys with no ghost on them. Space is never added.
        /// </summary>
        private List<KeyboardVisualizer.VisualKey> freeKeys = new List<KeyboardVisualizer.VisualKey>();

        /// <summary>
        /// Holds the key currently pressed. Repeated key-down events for the same key, without a
        /// key-up in between, skip sound, brightness and kills.
        /// </summary>
        private Keyboard.Key lastKey;
        private float lastKeyTime = Mathf.NegativeInfinity;

        private SpeechBubble speech = null;
        private KeyboardVisualizer keyboardVisualizer;
        private Action gameFinishedCallback;

        private float spawnTimer = 0f;

        [Header("Visual Parameters")]
        [SerializeField] private float ghostDeathDuration = 0.3f;

        private float startTime;

        private int ghostsKilled = 0;

        /// <summary>
        /// Distinct presses since the last measurement reset, used to scale the brightness flash.
        /// </summary>
        private int keypressCounter = 0;
        private int totalKeysPressed = 0;

        private float ghostsKilledSinceLastMeasurement = 0;
        private float timeSinceLastMeasurement = 0;

        /// <summary>
        /// Kills per second over the last completed measurement interval.
        /// </summary>
        private float killSpeed = 0;
        private float smoothKills = 0;

        [SerializeField] private float carpetMoveWithEachKeyPress = 0f;
        private float nextResetBrightness = 0f;
        private bool isBright = false;
        private float carpetZTarget = 0f;

        private Coroutine animatingFilter = null;
        private MeditationLevel meditationLevel = null;

        [Header("Sound Parameters")]
        [SerializeField] private AudioClip keypressSfx;
        [SerializeField] private AudioClip killSfx;
        [SerializeField] public string musicPlaylist;
        [SerializeField] public string actionMusicRTPC;
        [SerializeField] private AnimationCurve sfxPitch;
        [SerializeField] private floatRange sfxPitchRange;
        [SerializeField] private AnimationCurve musicVolume;
        [SerializeField] private floatRange musicVolumeRange;

        [Space]
        [SerializeField] private bool enableGlitchSfx;
        [SerializeField] private floatRange glitchPitchRange;
        [SerializeField] private AnimationCurve glitchIntensity;

        private float musicIntensity = 0.0f;

        private AudioSource sound;

        /// <summary>
        /// For example, smoothKills 1 with winSmoothKillSpeed 2 gives 0.5. The value is clamped to
        /// the range 0 to 1.
        /// </summary>
        private float Progress => Mathf.Clamp(smoothKills / winSmoothKillSpeed, 0f, 1);

        /// <summary>
        /// Sets the action music RTPC to 0, stores the callback and keyboard, builds freeKeys and
        /// hooks the input handlers before the game loop starts.
        /// </summary>
        public void StartButtonMashingLevel(KeyboardVisualizer kbdVisualizer, SpeechBubble speechBubble, SceneLoader scnLoader, Action doneCallback)
        {
            meditationLevel = GetComponent<MeditationLevel>();
            AudioManager.Instance.SetTrackRTPC(musicPlaylist, actionMusicRTPC, 0);

            sound = GetComponent<AudioSource>();
            // The glitch source only starts playing when enabled, but GameSequence still writes
            // its pitch and volume every frame.
            if (enableGlitchSfx)
            {
                sound.Play();
            }
            gameFinishedCallback = doneCallback;
            keyboardVisualizer = kbdVisualizer;
            keypressCounter = 0;


            animatingFilter = StartCoroutine(AnimateFilter());

            // Convert keyboard to ghosts
            var spaceKey = keyboardVisualizer.GetVisualKey(KeyCode.Space);

            foreach (var key in keyboardVisualizer.allKeys)
            {
                if (key != spaceKey)
                {
                    freeKeys.Add(key);
                }
            }

            keyboardVisualizer.keyboard.OnKeyDown += HandleKeyDown;
            keyboardVisualizer.keyboard.OnKeyUp += HandleKeyUp;
            
            StartCoroutine(GameSequence());
        }

        private void HandleKeyDown(Keyboard.Key key)
        {
            var spaceKey = keyboardVisualizer.GetVisualKey(KeyCode.Space);
            var pressedKey = keyboardVisualizer.VisualKeyLookup[key];

            // Only a new press plays the click, moves the carpet target, flashes brightness and
            // can kill ghosts.
            if (lastKey != key)
            {
                AudioManager.Instance.shortEffects.Play(keypressSfx, (s) =>
                {
                    s.volume = UnityEngine.Random.Range(0.6f, 0.8f);
                    s.pitch = UnityEngine.Random.Range(0.6f, 1.3f);
                }, true);

                if (pressedKey != null && pressedKey != spaceKey)
                {
                    carpetZTarget += carpetMoveWithEachKeyPress;
                }

                keypressCounter += 1;
                totalKeysPressed += 1;
                // For example, 1 press in the interval gives 1.05 and 4 presses give 1.2, which is
                // the ceiling. Update resets the counter each interval.
                CameraFilterPack_Colors_Brightness.ChangeBrightness = Mathf.Clamp(1 + keypressCounter / 20f, 1f, 1.2f);
                isBright = true;

                // The flash lasts about 30 ms before ResetBrightness restores a brightness of 1.
                nextResetBrightness = Time.time + 0.03f;

                // Every live ghost in range dies, so one press can kill several. The alive check
                // keeps a ghost that is already dying from being counted twice.
                foreach (var ghost in usedKeys)
                {
                    if (Vector3.Distance(ghost.Key.transform.position, pressedKey.transform.position) < killGhostDistance && ghost.Value.alive)
                    {
                        usedKeys[ghost.Key].Die(ghostDeathDuration, musicIntensity);

                        ghostsKilledSinceLastMeasurement++;
                        ghostsKilled++;
                    }
                }
            }

            lastKeyTime = Time.time;
            lastKey = key;
        }

        /// <summary>
        /// Clearing lastKey lets the next press of the same key count as a new one.
        /// </summary>
        private void HandleKeyUp(Keyboard.Key key)
        {
            if (key == lastKey)
            {
                lastKey = null;
            }
        }

        /// <summary>
        /// Returns false when no free key is left. Otherwise it takes a random free key and gives
        /// it a pooled ghost, or a new instance if the pool is empty.
        /// </summary>
        private bool SpawnGhost()
        {
            if (freeKeys.Count == 0)
            {
                return false;
            }

            var spawnIndex = UnityEngine.Random.Range(0, freeKeys.Count);
            var spawnKey = freeKeys[spawnIndex];

            freeKeys.RemoveAt(spawnIndex);

            PlayerGhostMaker newGhost;
            if (availableGhosts.Count > 0)
            {
                newGhost = availableGhosts[availableGhosts.Count - 1];
                availableGhosts.RemoveAt(availableGhosts.Count - 1);
            }
            else
            {
                newGhost = Instantiate(ghostPrefab);
            }

            // OnGhostDeath is passed in, so the ghost reports when it is finished and its key can
            // be freed.
            newGhost.Initialize(spawnKey, OnGhostDeath, musicIntensity);

            usedKeys[spawnKey] = newGhost;

            return true;
        }

        /// <summary>
        /// Reverses SpawnGhost: the key goes back to freeKeys, and the ghost is deactivated and
        /// pooled for reuse.
        /// </summary>
        private void OnGhostDeath(PlayerGhostMaker ghost)
        {
            freeKeys.Add(ghost.key);
            usedKeys.Remove(ghost.key);

            availableGhosts.Add(ghost);
            ghost.gameObject.SetActive(false);
        }


        /// <summary>
        /// Advances the dream effect's time at twice its speed every frame, for as long as the
        /// coroutine runs.
        /// </summary>
        private IEnumerator AnimateFilter()
        {
            while (true)
            {
                meditationLevel.camEffectDream.Time += Time.deltaTime * meditationLevel.camEffectDream.Speed * 2f;

                yield return null;
            }
        }

        private IEnumerator ResetBrightness()
        {
            while (true)
            {
                if (isBright && Time.time > nextResetBrightness)
                {
                    isBright = false;
                    CameraFilterPack_Colors_Brightness.ChangeBrightness = 1;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Runs one frame per loop until the win holds for winDelay seconds, then kills the
        /// remaining ghosts, unhooks input and calls the finish callback.
        /// </summary>
        private IEnumerator GameSequence()
        {
            startTime = Time.time;

            StartCoroutine(ResetBrightness());

            // The first ghost appears at once, before any spawn delay.
            SpawnGhost();

            var timeWinning = 0f;

            while (timeWinning < winDelay)
            {
                var progress = Progress;
                var elapsed = Time.time - startTime;

                var extraGhosts = passiveMaxGhostGrowth.Evaluate(elapsed);

                // For example, progress 0.4 plus extra 0.1 samples maxGhosts at 0.5. A curve value
                // of 2.3 there allows 3 ghosts.
                var allowedGhosts = (int) Mathf.Ceil(maxGhosts.Evaluate(progress + extraGhosts));

                // The spawn timer advances only while below the cap, so time spent at the cap does
                // not count toward the next spawn.
                if (usedKeys.Count < allowedGhosts)
                {
                    var desiredDelay = spawnDelay.Evaluate(progress);
                    if (spawnTimer > desiredDelay)
                    {
                        // A failed spawn, when no key is free, keeps the timer so the spawn is
                        // retried on the next frame.
                        spawnTimer = SpawnGhost() ? 0 : spawnTimer;
                    }

                    spawnTimer += Time.deltaTime;
                }

                if (progress >= 1)
                {
                    timeWinning += Time.deltaTime;
                }
                else
                {
                    timeWinning = 0f;
                }

                var normalizedKillSpeed = Mathf.Clamp(killSpeed / winSmoothKillSpeed, 0.0f, 1.0f);

                // At full kill speed with a measurementInterval of 0.2, the target is 1 / 0.2 /
                // 3.5, about 1.43, so the target can exceed 1.
                var newTarget = normalizedKillSpeed / measurementInterval / 3.5f;

                // Intensity rises at 9 units per second and falls at 2 units per second.
                musicIntensity = Mathf.MoveTowards(musicIntensity, newTarget, Time.deltaTime * ((newTarget > musicIntensity) ? 9.0f : 2.0f));
                AudioManager.Instance.SetTrackRTPC(musicPlaylist, actionMusicRTPC, musicIntensity);


                sound.pitch = Mathf.Lerp(glitchPitchRange.min, glitchPitchRange.max, glitchIntensity.Evaluate(Progress));
                
                // Volume runs from 0 up to the top of musicVolumeRange, following the same glitch
                // curve as the pitch.
                sound.volume = Mathf.Lerp(0f, musicVolumeRange.max, glitchIntensity.Evaluate(Progress));

                yield return null;
            }

            // The remaining ghosts die with a music intensity of 0.
            foreach (var ghost in usedKeys)
            {
                usedKeys[ghost.Key].Die(ghostDeathDuration, 0f);
            }

            keyboardVisualizer.keyboard.OnKeyDown -= HandleKeyDown;
            keyboardVisualizer.keyboard.OnKeyUp -= HandleKeyUp;

            // Invoked only after input is unhooked, so key presses no longer reach this level.
            gameFinishedCallback?.Invoke();

            yield return new WaitForSeconds(0.5f);
        }

        private void Update()
        {
            // The check uses accumulated time, so each measurement covers slightly more than
            // measurementInterval.
            if (timeSinceLastMeasurement > measurementInterval)
            {
                // For example, 1 kill over 0.21 s gives about 4.76 kills per second.
                killSpeed = ghostsKilledSinceLastMeasurement / timeSinceLastMeasurement;
                ghostsKilledSinceLastMeasurement = 0;
                timeSinceLastMeasurement = 0;
                keypressCounter = 0;
            }

            var smoothFactor = killSpeed > smoothKills ? smoothFactorGrowing : smoothFactorDecreasing;

            // Scaling by deltaTime makes the smoothing rate per second rather than per frame.
            smoothKills = Mathf.Lerp(smoothKills, killSpeed, smoothFactor * Time.deltaTime);

            timeSinceLastMeasurement += Time.deltaTime;
        }
    }


}
