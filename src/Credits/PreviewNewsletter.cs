/*
 * Runs a screen that either shows only an exit button or collects an e-mail address in two input
 * fields, name and domain, depending on Settings.Instance.hideNewsletter. Update drives it from
 * the keyboard: Escape restarts through the required SceneLoader, Tab toggles between the fields,
 * Return validates and writes the address to a new text file, and Backspace or a typed '@' move
 * focus between the fields. selectedField is shared by Update, the navigation and both feedback
 * coroutines, so it must follow the focused field. Each feedback coroutine shows its message for
 * feedbackTextDuration, then restores pressEnterToSaveText.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.IO;
using System;
using TMPro;
using KeyboardSports;

namespace Credits
{
    [RequireComponent(typeof(SceneLoader))]
    [RequireComponent(typeof(AudioSource))]
    public class PreviewNewsletter : MonoBehaviour {

        [SerializeField]
        TMP_InputField emailName;

        [SerializeField]
        TMP_InputField emailDomain;

        /// <summary>
        /// Holds emailName, emailDomain or null before the first selection; neither branch of
        /// NavigateInputFields matches while it is null.
        /// </summary>
        TMP_InputField selectedField;

        [SerializeField]
        TMP_Text feedbackText;
        [SerializeField]
        string savedText;
        [SerializeField]
        string pressEnterToSaveText;
        [SerializeField]
        string invalidText;

        [SerializeField]
        float feedbackTextDuration = 2f;

        [SerializeField]
        string saveFolder;

        [SerializeField]
        GameObject signupGroup;
        [SerializeField]
        GameObject exitButton;

        SceneLoader sceneLoader;
        AudioSource audioSrc;
        Keyboard keyboard;
        /// <summary>
        /// Set once by Restart and never reset here, so the scene load starts at most once.
        /// </summary>
        bool restarting;

        /// <summary>
        /// Kept so a new message can stop the previous coroutine before its timer restores the
        /// prompt too early.
        /// </summary>
        Coroutine savedCo;
        Coroutine invalidCo;

        public void Awake()
        {
            audioSrc = GetComponent<AudioSource>();
            sceneLoader = GetComponent<SceneLoader>();
            feedbackText.text = pressEnterToSaveText;

            // Play the background music if there is an assigned audio clip
            if (audioSrc != null && audioSrc.clip != null)
            {
                audioSrc.Play();
            }

            // If should hide the newsletter, then just show the Exit button
            if (Settings.Instance.hideNewsletter == true) {
                signupGroup.SetActive(false);
                exitButton.SetActive(true);
            } else {
                StartCoroutine(GameSequence());
            }
        }

        IEnumerator GameSequence()
        {
            // The first selection happens on the frame after Awake rather than inside it.
            yield return null;
            selectedField = emailName;
            emailName.Select();
        }

        /// <summary>
        /// With setCaretAtEnd the caret goes after the last character, so Backspace pressed after
        /// jumping back into the name field deletes from its end.
        /// </summary>
        void NavigateInputFields(bool setCaretAtEnd = false)
        {
            if (selectedField == emailName) {
                emailDomain.Select();
                selectedField = emailDomain;
            }
            else if (selectedField == emailDomain) {
                emailName.Select();
                selectedField = emailName;
            }
            if (setCaretAtEnd == true) {
                selectedField.caretPosition = selectedField.text.Length;
            }
        }

        /// <summary>
        /// Example: name "a" with domain "b.c" passes; domain "com" fails for lack of a dot, and an
        /// empty name fails whatever the domain.
        /// </summary>
        bool ValidateEmail()
        {
            return emailName.text != string.Empty 
                && emailDomain.text.Length >= 3
                && emailDomain.text.Contains(".");
        }

        void SaveEmail()
        {
            // An invalid address writes nothing; only the invalid message is shown again with a
            // fresh timer.
            if (!ValidateEmail()) {
                if (invalidCo != null) {
                    StopCoroutine(invalidCo);
                }
                invalidCo = StartCoroutine(ShowInvalidFeedback());
                return;
            }

            string saveFolderFull = Application.dataPath + "/" + saveFolder;

            // Create folder if not exist.
            if (!Directory.Exists(saveFolderFull)) {
                Directory.CreateDirectory(saveFolderFull);
            }

            // The file name is the current time in 100-nanosecond file-time ticks, so each save
            // gets its own file, holding only name@domain without a line break.
            string filepath = saveFolderFull + "/" + DateTime.Now.ToFileTimeUtc() + ".txt";
            string email = emailName.text + "@" + emailDomain.text;
            Debug.Log(filepath);
            using (StreamWriter outputFile = new StreamWriter(filepath)) {
                outputFile.Write(email);
            }
            if (savedCo != null) {
                StopCoroutine(savedCo);
            }
            savedCo = StartCoroutine(ShowSavedFeedback());
        }

        IEnumerator ShowSavedFeedback()
        {
            // Clearing the fields and reselecting the name field each happen one frame later than
            // the save.
            yield return null;
            emailName.text = string.Empty;
            emailDomain.text = string.Empty;
            yield return null;
            selectedField = emailName;
            emailName.Select();

            feedbackText.text = savedText;
            yield return new WaitForSeconds(feedbackTextDuration);
            feedbackText.text = pressEnterToSaveText;
        }

        IEnumerator ShowInvalidFeedback()
        {
            // Waits two frames, then returns focus to the last selected field and reactivates
            // editing so typing can continue.
            yield return null;
            yield return null;
            selectedField.Select();
            selectedField.ActivateInputField();

            feedbackText.text = invalidText;
            yield return new WaitForSeconds(feedbackTextDuration);
            feedbackText.text = pressEnterToSaveText;
        }

        public void Restart()
        {
            if (restarting) {
                return;
            }
            restarting = true;
            sceneLoader.LoadNext();
        }

        public void ExitGame()
        {
            // Preferences are written before quitting so pending changes are kept.
            PlayerPrefs.Save();
            Application.Quit();
        }

        void Update() {
            // Track the registered input field.
            if (!Settings.Instance.hideNewsletter) {
                if (emailName.isFocused) {
                    selectedField = emailName;
                }
                else if (emailDomain.isFocused) {
                    selectedField = emailDomain;
                }
            }

            // The else-if chain handles at most one key per frame, Escape first; Escape works even
            // when the newsletter is hidden.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                Restart();
            }
            else if (Settings.Instance.hideNewsletter == false && Input.GetKeyDown(KeyCode.Tab)) {
                NavigateInputFields();
            }
            else if (Settings.Instance.hideNewsletter == false && Input.GetKeyDown(KeyCode.Return)) {
                SaveEmail();
            }
            // NOTE: TAB won't target the selected inputfield when its text is empty
            else if (Settings.Instance.hideNewsletter == false && Input.GetKeyDown(KeyCode.Backspace)
                && selectedField == emailDomain
                && emailDomain.text.Length == 0) 
            {
                NavigateInputFields(true);
            }

            // When deleting after @, move to name field
            if (Settings.Instance.hideNewsletter == false
                && selectedField == emailName 
                && emailName.text.Length > 0 
                && emailName.text[emailName.text.Length - 1] == '@') 
            {
                emailName.text = emailName.text.TrimEnd('@');
                NavigateInputFields();
            }
        }

    }
}
