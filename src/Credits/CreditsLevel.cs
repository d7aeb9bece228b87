/*
 * The credits level is driven by the music's playback clock. Initialize caches components,
 * measures the text, computes where the scroll starts and ends, sets up the keyboard visualizer
 * and starts GameSequence. GameSequence starts the clip, shows the logo and then the created-by
 * screen at set music times, and then scrolls the credits over durationInSeconds. From the end of
 * the logo onward, any held key leaves through OnBackToTitleClicked. A run that reaches the end of
 * the scroll records the watched flag and an analytics event. Update drives the keyboard LEDs from
 * the audio on every frame.
 */
namespace Credits
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Analytics;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using KeyboardSports;

    [RequireComponent(typeof(SceneLoader))]
    [RequireComponent(typeof(AudioSource))]
    public class CreditsLevel : Level
    {
        /// <summary>
        /// GameSequence stores 1 under this PlayerPrefs key only after the scroll finishes without
        /// a key being pressed.
        /// </summary>
        public static string WatchedCreditsPref = "watchedCreditsPref";

        [SerializeField] private MusicLeds musicVisualizer;

        [Header("References")]
        [SerializeField] private TextMesh creditsTextMesh;
        [SerializeField] private Transform scrollableTransform;
        [SerializeField] private Transform unparentObj;
        [SerializeField] private KeyboardSports.Menu.MenuButton backToTitleButton;
        [SerializeField] private GameObject solteriaLogo;
        [SerializeField] private GameObject createdBy;
        [SerializeField] private KeyboardLed ledControl;
        [SerializeField] private KeyboardSports.KeyboardVisualizer keyboardVisualizer;

        [Header("Animation")]
        [SerializeField] private float durationInSeconds;
        /// <summary>
        /// Distance below the top edge of the screen where the scroll stops, so endPos.y =
        /// topViewPort.y - creditsBottomYPos.
        /// </summary>
        [SerializeField] private float creditsBottomYPos;

        [Header("Tweet sharing")]
        [SerializeField] private string baseURL;

        private int linesCount;
        private float animationDuration;
        private Vector3 startPos = Vector3.zero;
        private Vector3 endPos = Vector3.zero;
        private Vector3 topViewPort = Vector3.zero;
        private Transform creditsTrans;
        private SceneLoader sceneLoader;
        private AudioSource audioSrc;

        private Keyboard keyboard;
        private KeyboardGraph graph;


        public override void Initialize(Keyboard kbd)
        {
            this.audioSrc = GetComponent<AudioSource>();
            this.sceneLoader = GetComponent<SceneLoader>();
            this.creditsTrans = this.creditsTextMesh.transform;
            this.animationDuration = this.durationInSeconds;
            this.CalculateText();
            // The z component of a viewport point is the distance from the camera, so a camera at
            // z = -10 yields the top-centre point 10 units in front of it.
            this.topViewPort = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1f, -Camera.main.transform.position.z));
            this.startPos = this.scrollableTransform.position;
            // Only y changes between startPos and endPos. For example, topViewPort.y = 5 and
            // creditsBottomYPos = 20 give endPos.y = -15.
            this.endPos = new Vector3(this.scrollableTransform.position.x, topViewPort.y - this.creditsBottomYPos, this.scrollableTransform.position.z);

            this.keyboard = kbd;
            keyboardVisualizer.Initialize(keyboard, false);
            graph = new KeyboardGraph(keyboardVisualizer);

            StartCoroutine(GameSequence());

		}

        IEnumerator GameSequence()
        {
            // wait for the coroutine to be running:
            yield return null;
            yield return null;

            // wait for the audio to play
            if (audioSrc != null && audioSrc.clip != null)
            {
                this.audioSrc.Play();
            }
            // Timings below read audioSrc.time rather than wall-clock time, so the screens stay in
            // step with the music.
            while (!audioSrc.isPlaying)
            {
                yield return null;
            }
            while (audioSrc.time < 0.5f)
            {
                yield return null;
            }

            // ==== SOLTERIA LOGO ====

            solteriaLogo.SetActive(true);
            // No key is checked while the logo shows, so keys pressed before 4.5 s of music do not
            // leave the credits.
            while (audioSrc.time < 4.5f)
            {
                yield return null;
            }
            solteriaLogo.SetActive(false);

            if (audioSrc.time < 5.8f)
            {
                while (audioSrc.time < 5.8f)
                {
                    // Input.anyKey is true on every frame that any key is held, not only on the
                    // frame it goes down.
                    if (Input.anyKey)
                    {
                        OnBackToTitleClicked();
                        yield break;
                    }

                    yield return null;
                }
            }

            // ==== GAME CREDITS ====

            createdBy.SetActive(true);
            // The created-by screen stays up until 10.7 s of music.
            while (audioSrc.time < 10.7f)
            {
                if (Input.anyKey)
                {
                    OnBackToTitleClicked();
                    yield break;
                }

                yield return null;
            }
            createdBy.SetActive(false);

            if (audioSrc.time < 10.5f)
            {
                while (audioSrc.time < 10.5f)
                {
                    if (Input.anyKey)
                    {
                        OnBackToTitleClicked();
                        yield break;
                    }

                    yield return null;
                }
            }

            // Scroll down
            if (animationDuration > 0)
            {
                // Scroll progress uses game time, not the audio clock. With animationDuration =
                // 40, after 10 s animationStatus is 0.25 and the text is a quarter of the way from
                // startPos to endPos.
                float startTime = Time.time;
                float animationStatus = 0f;
                // Vector3.Lerp clamps its t to 1, so a final frame that overshoots 1 still lands
                // exactly on endPos before the loop exits.
                while (animationStatus < 1f)
                {
                    if (Input.anyKey)
                    {
                        OnBackToTitleClicked();
                        yield break;
                    }

                    // Once unparentObj reaches y = 0 during the scroll, it is detached from the
                    // scrolling parent and snapped to y = 0, so it stays pinned while the rest
                    // keeps moving.
                    if (unparentObj.position.y >= 0)
                    {
                        unparentObj.parent = null;
                        unparentObj.transform.position = new Vector3(unparentObj.transform.position.x, 0f, unparentObj.transform.position.z);
                    }

                    animationStatus = ((Time.time - startTime) / animationDuration);
                    scrollableTransform.position = Vector3.Lerp(startPos, endPos, animationStatus);

                    yield return null;
                }
            }

            // Only a scroll that runs to the end without a key press reaches this point.
            SetCursor cursor = FindObjectOfType<SetCursor>();
            if (cursor)
            {
                cursor.ChangeToMenuMode();
            }
            
            PlayerPrefs.SetInt(WatchedCreditsPref, 1);
            Analytics.CustomEvent("EndOfCreditsReached");
        }

        private void CalculateText()
        {
            // RemoveEmptyEntries skips blank lines, so "A\n\nB" counts as 2 lines.
            string[] lines = this.creditsTextMesh.text.Split(new[] {"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
            this.linesCount = lines.Length;
        }

        private void Update()
        {
            // This runs from the first frame on, including before the clip starts playing.
            this.musicVisualizer.VisualizeAudioOnKeyboard(audioSrc, ledControl);
        }

        public void OnShareClicked(string scene)
        {

        }

        public void OnRetryArenaClicked()
        {
            SetCursor cursor = FindObjectOfType<SetCursor>();
            if (cursor)
            {
                cursor.ChangeToGameMode();
            }
            
            // Loads a fixed scene by name instead of going through sceneLoader.
            SceneManager.LoadScene(SRScenes._28_NoEscape.name);
        }

        public void OnBackToTitleClicked()
        {
            SetCursor cursor = FindObjectOfType<SetCursor>();
            if (cursor)
            {
                cursor.ChangeToGameMode();
            }

            // The hover state is reset and further hover calls are ignored, so the button cannot
            // change while the scene load waits.
            this.backToTitleButton.OnHover(0f);
            this.backToTitleButton.IgnoreHoverCalls = true;

            // The next scene loads 0.25 s later through sceneLoader.LoadNext.
            Helper.WaitAndCall(this, 0.25f, () => this.sceneLoader.LoadNext());
        }
    }
}
