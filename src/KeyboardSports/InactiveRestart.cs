/*
 * Reloads a configured scene after a period with no key presses, when inactive restart is enabled.
 * Presses reach it both from Unity input polling and from the keyboard's OnKeyDown event, which
 * Initialize hooks up. A countdown message appears for the final ten seconds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace KeyboardSports
{
    public class InactiveRestart : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI textMesh;
        private Keyboard keyboard;

        private float _lastKeyPressTime;

        private void Awake()
        {
            _lastKeyPressTime = Time.time;
            textMesh.text = string.Empty;
        }

        public void Initialize(Keyboard keyboard)
        {
            this.keyboard = keyboard;
            this.keyboard.OnKeyDown += (k) => _lastKeyPressTime = Time.time;
        }

        private void Update()
        {
            if (Settings.Instance.inactiveRestart)
            {
                if (Input.anyKey)
                {
                    _lastKeyPressTime = Time.time;
                    // Any held key hides the countdown and restarts the idle clock.
                    if (textMesh.text != string.Empty)
                    {
                        textMesh.text = string.Empty;
                        textMesh.enabled = false;
                    }
                }

                // The cast truncates toward zero: a restartTime of 45 and 35.5 seconds idle give
                // 9.
                int timeLeft = (int)(Settings.Instance.restartTime - (Time.time - _lastKeyPressTime));
                if (timeLeft <= 10)
                {
                    textMesh.enabled = true;
                    textMesh.text = "No one is playing...\nrestarting in " + timeLeft + "...";
                }

                if (Time.time - _lastKeyPressTime > Settings.Instance.restartTime)
                {
                    // Playlists get a 0.05 second fade before the scene load, and only if an
                    // AudioManager instance exists.
                    if (AudioManager.Instance)
                    {
                        float fadeTime = 0.05f;
                        AudioManager.Instance.StopAllPlaylists(fadeTime);
                    }

                    SceneManager.LoadScene(Settings.Instance.restartLevelIndex);
                }
            }
        }

    }
}
