/*
 * Sets up each scene on Awake. It caps the frame rate at 60, initializes audio and picks a
 * platform keyboard input backend. It wraps that backend in a Keyboard loaded from a layout text
 * asset, starts input, and passes the keyboard to every Level. When Settings enable them, the LED
 * controller and the inactivity restart get the keyboard too. Losing focus stops input, and
 * quitting stops it as well.
 */
using UnityEngine;

namespace KeyboardSports
{
    public class Loader : MonoBehaviour
    {
        [SerializeField] private Level[] _levels;

        private KeyboardInput _keyboardInput;

        [HideInInspector]
        public Keyboard Keyboard;

        [SerializeField]
        private KeyboardLed _ledControl;

        [SerializeField]
        private InactiveRestart inactiveRestart;

        private void Awake()
        {
            Application.targetFrameRate = 60;

            Initialize();
        }

        private void Initialize()
        {
            var audioSetup = GetComponentInChildren<AudioManager>();
            if (audioSetup != null) audioSetup.Initialize();

            InitializeKeyboard();

            Keyboard.SetListening(true);

            InitializeLevel();

            if (Settings.Instance.enableLeds)
            {
                if (!_ledControl) _ledControl = FindObjectOfType<KeyboardLed>();

                if (_ledControl) _ledControl.Initialize(Keyboard);
            }

            if (Settings.Instance.inactiveRestart)
            {
                if (!inactiveRestart) inactiveRestart = FindObjectOfType<InactiveRestart>();

                if (inactiveRestart) inactiveRestart.Initialize(Keyboard);
            }
        }

        public Keyboard InitializeKeyboard()
        {
            // The settings override wins over platform detection. Windows gets the native backend,
            // macOS its own, and other platforms the default.
            if (Settings.Instance.userEditorKeyboard)
            {
                Debug.Log("Loading non native editor keyboard. Things might be off. Disable it in Settings.cs");
                _keyboardInput = new DefaultKeyboardInput();
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer ||
                     Application.platform == RuntimePlatform.WindowsEditor)
            {
                Debug.Log("Loading native keyboard input");
                _keyboardInput = new NativeKeyboardInput();
            }
            else if (Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.OSXEditor)
            {
                _keyboardInput = new MacKeyboardInput();
            }
            else
            {
                Debug.Log("Loading default keyboard input");
                _keyboardInput = new DefaultKeyboardInput();
            }

            Keyboard = new Keyboard(_keyboardInput);

            ReloadKeyboard();

            return Keyboard;
        }

        public Keyboard ReloadKeyboard()
        {
            TextAsset loadResult = null;

            var layoutKey = "layout";

            // The name stored under "layout" picks a file in Resources/KeyboardLayouts. With the
            // delete setting on, the key is removed before GetString, which then returns an empty
            // name.
            if (PlayerPrefs.HasKey(layoutKey))
            {
                if (Settings.Instance.deletePlayerPrefsOnKeyboardLoad)
                    PlayerPrefs.DeleteKey(layoutKey);


                var fileName = PlayerPrefs.GetString(layoutKey);
                loadResult = Resources.Load<TextAsset>("KeyboardLayouts/" + fileName);
            }

            // The platform default asset must exist in Resources, because loadResult.text is read
            // without a check.
            if (loadResult == null)
            {
                Debug.LogWarning("Loader couldn't find the requested keyboard layout file. Will use default.");

                if (Application.platform == RuntimePlatform.OSXPlayer ||
                    Application.platform == RuntimePlatform.OSXEditor)
                {
                    loadResult = Resources.Load<TextAsset>("KeyboardLayouts/mac_default");
                }
                else
                {
                    loadResult = Resources.Load<TextAsset>("KeyboardLayouts/windows_default");
                }
            }

            Keyboard.Load(loadResult.text);
            // Inactivity restart is re-initialized here because InitializeKeyboard and the
            // fallback below both replace the Keyboard instance.
            if (Settings.Instance.inactiveRestart && inactiveRestart != null)
            {
                inactiveRestart.Initialize(Keyboard);
            }

            return Keyboard;
        }

        private void InitializeLevel()
        {
            // Levels assigned in the inspector take precedence. Otherwise every active Level in
            // the scene is gathered.
            if (_levels == null || _levels.Length == 0)
            {
                _levels = FindObjectsOfType<Level>();

                if (_levels == null || _levels.Length == 0)
                {
                    Debug.LogWarning(
                        "Loader doesn't have reference to levels and couldn't find any levels in the scene.");
                    return;
                }
            }

            // If starting the backend throws, the old keyboard stops listening and a new one is
            // built on the default backend and reloaded. The levels below therefore only ever
            // receive the final instance.
            try
            {
                _keyboardInput.Start();
            }
            catch (System.Exception)
            {
                Debug.Log("Failed loading DLL");
                _keyboardInput = new DefaultKeyboardInput();

                if (Keyboard != null)
                {
                    Keyboard.SetListening(false);
                }

                Keyboard = new Keyboard(_keyboardInput);
                ReloadKeyboard();
                Keyboard.SetListening(true);
                _keyboardInput.Start();
            }

            foreach (var level in _levels)
            {
                level.Initialize(Keyboard);
            }
        }

        private void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                _keyboardInput.Start();
            }
            else
            {
                // Clearing every key's flags keeps keys released while unfocused from staying down
                // when focus returns.
                _keyboardInput.Stop();
                foreach (var row in Keyboard.keyRows)
                {
                    foreach (var key in row.keys)
                    {
                        key.isHighlighted = false;
                        key.isDown = false;
                        key.wasDown = false;
                    }
                }
            }
        }

        private void OnApplicationQuit()
        {
            _keyboardInput.Stop();
        }
    }
}
