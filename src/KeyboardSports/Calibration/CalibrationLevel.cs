using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

/// <summary>
/// This class handles the game sequence for a level.
/// </summary>
namespace KeyboardSports.Calibration {
    /// <summary>
    /// Asks each configured question in turn, maps the answers to a layout and then either returns
    /// to the menu's scene or waits for a wake-up click.
    /// </summary>
    public class CalibrationLevel : Level {

        [SerializeField]
        private string musicPlaylist;

        // the colors of the text when you are mousing over it
        [SerializeField]
        private Color defaultColor;

        [SerializeField]
        private Color mouseOverColor;

        // the sound for clicking a button
        [SerializeField]
        private AudioClip buttonSound;

        // if this is a narrated level, make sure to specify the speeches
        [SerializeField]
        private SpeechBubble speech;

        [SerializeField]
        private CalibrationOption optionPrefab;

        [SerializeField]
        private Transform optionTarget1;

        [SerializeField]
        private Transform optionTarget2;

        // each entry in this will represent a dialog shown on the crash scene and adjust
        // the keyboard layout based on the answer
        [SerializeField]
        private List<CalibrationQuestion> questions;

        // special case for somehow having a normal size desktop with a
        // keyboard with big return key
        [SerializeField]
        private CalibrationQuestion smallEnterKeyboardQuestion;

        // each entry represents a keyboard layout file with a list of options when
        // this semantically applies to the user
        [SerializeField]
        private List<KeyboardLayout> layouts;

        // only needed in certain level implementatinos when the sequence in the level depends
        // on something loaded at runtime.
        [SerializeField, Multiline]
        private string sayingClickToContinue;

        [SerializeField, Multiline]
        private string sayingComeSeeMe;

        // the confirmation asked after the device question when the level is loaded directly
        [SerializeField, Multiline]
        private string sayingConfirmation;

        [SerializeField]
        private GameObject wakeUpButton;

        private bool optionSelected;
        private List<CalibrationOption.OptionValue> selectedOptions;
        private bool readyToLoad;

        private SetCursor cursorController;

        public Color DefaultColor {
            get {
                return defaultColor;
            }
        }

        public Color MouseOverColor {
            get {
                return mouseOverColor;
            }
        }

        /// <summary>
        /// Does not call base.Initialize; it subscribes to the static OnOptionSelected, which
        /// nothing here unsubscribes.
        /// </summary>
        public override void Initialize(Keyboard keyboard) {
            AudioManager.Instance.LoadPlaylistFromName(musicPlaylist);
            selectedOptions = new List<CalibrationOption.OptionValue>();
            speech.Initialize();
            CalibrationOption.OnOptionSelected += HandleOptionSelected;
            readyToLoad = false;

            cursorController = FindObjectOfType<SetCursor>();
            if (cursorController) {
                cursorController.ChangeToMenuMode();
            }
            StartCoroutine(GameSequence());
        }

        private IEnumerator GameSequence() {
            var fromMenu = true;
            // An empty or null SceneToLoad means the scene was opened directly rather than from
            // the menu.
            if (KeyboardSports.Menu.MenuController.SceneToLoad == null ||
                KeyboardSports.Menu.MenuController.SceneToLoad == string.Empty) {
                // we're loaded directly!
                fromMenu = false;
            }
            AudioManager.Instance.StartPlaylistFromName(musicPlaylist);

            if (questions == null || questions.Count == 0) {
                Debug.LogError("You don't have any questions about keyboards?!");
            }

            // loop over each question and ask them
            foreach (var q in questions) {

                // Only the device-type question is replaced when SmallReturn was answered earlier,
                // so the questions list must put the return-key question first.
                if (q.option1 == CalibrationOption.OptionValue.Desktop ||
                        q.option1 == CalibrationOption.OptionValue.Laptop) {

                    // ask the small enter key question instead if a small return was selected
                    var actualQ = q;
                    // SmallReturn must already be in selectedOptions, so this check only works
                    // when the return-key question comes earlier in the list.
                    if (selectedOptions.Contains(CalibrationOption.OptionValue.SmallReturn)) {
                        actualQ = smallEnterKeyboardQuestion;
                    }

                    // extra confirmation when loaded directly
                    yield return StartCoroutine(OptionSelection(actualQ, !fromMenu));

                } else {

                    yield return StartCoroutine(OptionSelection(q, false));
                }

            }

            // sprinkle the fairy dust on the body of knowledge that tells the player their layout
            // and report it to analytics.
            SelectLayout();

            // if loaded from the menu, just load the next scene, otherwise show the wake-up button
            if (fromMenu) {
                yield return null;

                if (cursorController) {
                    cursorController.ChangeToGameMode();
                }

                speech.StopAndClear();

                AudioManager.Instance.StopPlaylistFromName(musicPlaylist, 2f);
                var sceneToLoad = KeyboardSports.Menu.MenuController.SceneToLoad;
                // Cleared before loading, so a later direct load of this scene is treated as not
                // coming from the menu.
                KeyboardSports.Menu.MenuController.SceneToLoad = string.Empty;
                SceneManager.LoadScene(sceneToLoad);

            } else {

                yield return null;

                // enable the wake-up button, which they must click to continue
                var saying = sayingClickToContinue;
                // Always true in this branch, because it only runs when fromMenu is false.
                if (!fromMenu) {
                    saying += "\n" + sayingComeSeeMe;
                }
                var bubble = speech.Say(saying);
                speech.speedMultiplier = 3.5f;

                // when the bubble has finished showing the text...
                yield return new WaitUntil(() => bubble.TextIsShown);

                yield return new WaitForSeconds(0.5f);

                // then we can show the wake up button
                wakeUpButton.SetActive(true);

                // ...wait for them to click the wake up button or press any key
                yield return new WaitUntil(() => readyToLoad || Input.anyKeyDown);
                AudioManager.Instance.shortEffects.Play(buttonSound, s => { }, true);
                speech.StopAndClear();
                Destroy(wakeUpButton);

                yield return new WaitForSeconds(1.0f);
                if (cursorController) {
                    cursorController.ChangeToGameMode();
                }
                // next level
                NextLevel();
            }
        }

        public void LoadNextScene() {
            readyToLoad = true;
        }

        /// <summary>
        /// With confirmation on, the first answer is thrown away and only the answer to the
        /// confirmation prompt is kept.
        /// </summary>
        private IEnumerator OptionSelection(CalibrationQuestion q, bool requestConfirmation) {
            var bubble = speech.Say(q.Question);
            yield return new WaitUntil(() => bubble.TextIsShown);

            optionSelected = false;

            var option1 = CreateOption(q.img1, q.scale1, optionTarget1, q.option1);
            var option2 = CreateOption(q.img2, q.scale2, optionTarget2, q.option2);

            // Wait for them to select one of the options.
            yield return new WaitUntil(() => optionSelected == true);

            if (requestConfirmation) {
                // Remove drops one occurrence, so this undoes the answer just added by
                // HandleOptionSelected.
                selectedOptions.Remove(option1.Value);
                selectedOptions.Remove(option2.Value);

                // Confirm the selection
                speech.Say(sayingConfirmation);
                optionSelected = false;
                yield return new WaitUntil(() => optionSelected == true);
            }

            Destroy(option1.gameObject);
            Destroy(option2.gameObject);
        }

        // creates a single option with an image attached to a CalibrationOption class
        private CalibrationOption CreateOption(Sprite img, Vector3 imageScale, Transform parent, CalibrationOption.OptionValue value) {
            var option = Instantiate(optionPrefab);
            // Both options reuse the same two anchors; their local position and rotation are reset
            // so they sit exactly on them.
            option.transform.parent = parent;
            option.transform.localPosition = Vector3.zero;
            option.transform.localEulerAngles = Vector3.zero;

            option.SetImage(img);
            option.SetScale(imageScale);
            option.SetColor(defaultColor, mouseOverColor);
            option.Value = value;

            return option;
        }

        // handler for when the user clicks an option
        // adds the selected option value to the class field List<CalibrationOption.OptionValue> selectedOptions
        private void HandleOptionSelected(CalibrationOption selected) {

            AudioManager.Instance.shortEffects.Play(buttonSound, s => { }, true);

            selectedOptions.Add(selected.Value);
            optionSelected = true;
        }

        /// <summary>
        /// Picks the first layout whose options contain every selected answer, falling back to
        /// layouts[0] when none matches; extra options in a layout do not stop a match.
        /// </summary>
        private void SelectLayout() {

            if (layouts.Count == 0) {
                Debug.LogError("CalibrationLevel needs at least one layout to work!");
                return;
            }

            KeyboardLayout requestedLayout = layouts[0];

            foreach (var layout in layouts) {
                var isGood = true;
                foreach (var option in selectedOptions) {
                    if (!layout.options.Contains(option)) {
                        isGood = false;
                        break;
                    }
                }

                if (isGood) {
                    requestedLayout = layout;
                    break;
                }
            }

            // Every platform other than the macOS editor and player gets the windows_ prefix, for
            // example windows_ plus the layout file name.
            var osSpecificPrefix = Application.platform != RuntimePlatform.OSXEditor &&
                                           Application.platform != RuntimePlatform.OSXPlayer
                                           ? "windows_"
                                           : "mac_";
            PlayerPrefs.SetString("layout", osSpecificPrefix + requestedLayout.layoutFile);
            Analytics.CustomEvent("KeyboardLayout: " + PlayerPrefs.GetString("layout"));
            PlayerPrefs.Save();
        }
    }
}
