/*
 * Runs the StarFox level. Initialize gives the keyboard and both visualizers to the spaceship,
 * with the Space key's visual key as its start position. GameSequence starts the speed ramp and
 * the music, then moves actionFrameTransform forward every frame without end. Speedup writes the
 * shared speed field over speedupDuration along speedupCurveOverTime, scaled by maxSpeed.
 * PlayMusic waits, fades the music in, then starts the first wave animation.
 */
using Attributes;
using System.Collections;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace KeyboardSports.StarFox {
    public class StarFoxLevel : Level {
        [SerializeField] private float maxSpeed;
        [SerializeField] private float speedupDuration;
        [HeaderAttribute("References")]
        [SerializeField] private Transform actionFrameTransform;
        [SerializeField] private KeyboardVisualizer KeyboardVisualizer;
        [SerializeField] private KeyboardVisualizer aimKeyboardVisualizer;
        [SerializeField] private AudioSource musicAudioSource;
        [SerializeField] private Spaceship spaceship;
        [SerializeField] private Animation testFirstWaveAnimation;

        [SerializeField] private AnimationCurve speedupCurveOverTime = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        [SerializeField] private float musicVolume = 1f;
        [SerializeField] private float musicStartDelay = 2f;
        [SerializeField] private float musicFadeInDuration = 2f;

        /// <summary>
        /// The key whose visual key becomes the spaceship's start position.
        /// </summary>
        private KeyCode initialPositionKey = KeyCode.Space;
        private Keyboard keyboard;
        private float speed;

        public override void Initialize(Keyboard keyboard) {
            this.keyboard = keyboard;
            KeyboardVisualizer.Initialize(keyboard, false);
            aimKeyboardVisualizer.Initialize(keyboard, false);

            spaceship.Initialize(keyboard, KeyboardVisualizer, aimKeyboardVisualizer, KeyboardVisualizer.GetVisualKey(initialPositionKey).key);
            StartCoroutine(GameSequence());
        }

        private IEnumerator GameSequence() {
            StartCoroutine(Speedup());
            StartCoroutine(PlayMusic());

            //start moving
            while (true) {
                // Speed is 0 until the Speedup tween writes to it. Movement is along the parent's
                // forward axis, since localPosition is changed.
                actionFrameTransform.localPosition += speed * Time.deltaTime * Vector3.forward;
                yield return null;
            }
        }

        private IEnumerator Speedup() {
            yield return StartCoroutine(pTween.To(speedupDuration, (t) => {
                // With the default linear curve, t 0.5 and maxSpeed 40 give speed 20.
                speed = speedupCurveOverTime.Evaluate(t) * maxSpeed;
            }));
        }

        private IEnumerator PlayMusic() {
            yield return new WaitForSeconds(musicStartDelay);
            //fadein music
            musicAudioSource.Play();
            yield return StartCoroutine(pTween.To(musicFadeInDuration, (t) => {
                musicAudioSource.volume = Mathf.Lerp(0f, musicVolume, t);
            }));

            // Starts only after the delay and the fade have both passed, which is 4 seconds with
            // the defaults.
            testFirstWaveAnimation.Play();
        }
    }
}
