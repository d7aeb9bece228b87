/*
 * Captures gameplay into a ring of 150 textures through a second camera that follows the main
 * camera, and logs typed characters alongside. It then writes the buffered frames as numbered PNGs
 * plus one animated GIF per scene under the persistent data folder. Recording is a coroutine that
 * starts one frame-capture coroutine every 1/FPS realtime seconds. Each capture renders into a
 * shared render texture and copies it into the slot at frameIndex, wrapping and setting hasLooped.
 * SaveGif picks a slice of the ring, writes PNGs, then hands the same textures to the GIF encoder.
 * CheckInit must run before capture so that the frame textures exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace KeyboardSports
{
    public class GIFCreator : MonoBehaviour
    {
        private const int NUM_OF_CHARS_TO_SAVE = 100;
        private static GIFCreator _instance;

        public static GIFCreator Instance
        {
            get
            {
                // An existing scene instance is reused. Otherwise a persistent object is built,
                // its capture camera is created at once, and the encoder singleton is parented
                // under it, so both survive scene loads.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<GIFCreator>();

                    if (_instance == null)
                    {
                        var gifManager = new GameObject();
                        gifManager.name = "GIFController";
                        _instance = gifManager.AddComponent<GIFCreator>();
                        DontDestroyOnLoad(gifManager);

                        var cam = _instance.GifCamera;
                        CaptureTheGIF.Instance.transform.parent = _instance.transform;
                    }
                }

                return _instance;
            }
        }

        public static int FPS = 15;

        public static string PARENT_FOLDER_NAME = "Gifs";

        /// <summary>
        /// Set once at type initialization. Each scene gets a subfolder of PNGs here, plus a
        /// sibling file named after the scene with a .gif extension.
        /// </summary>
        public static string PARENT_FOLDER_PATH =
            Application.persistentDataPath + Path.DirectorySeparatorChar + PARENT_FOLDER_NAME;

        private static int width = 640;
        private static int height = 360;
        private static int MAX_FRAME_COUNT = 150;
        /// <summary>
        /// At 15 FPS the 150 slots hold the latest 10 seconds of capture. The textures themselves
        /// are allocated in Init, not here.
        /// </summary>
        private readonly Texture2D[] frames = new Texture2D[MAX_FRAME_COUNT];

        /// <summary>
        /// Holds one entry per frame in which text was typed, and only the first character of that
        /// frame's input.
        /// </summary>
        private readonly List<string> keys = new List<string>();

        private Camera _gifCamera;

        private bool _pause;
        private int frameIndex = 0;
        private bool hasRecordingData = false;
        private bool hasInitialized = false;
        private bool hasLooped = false;
        private bool isRecording = false;
        private RenderTexture tempRT;
        private Coroutine takeScreenShotsRoutine;
        private Coroutine saveKeyPressesRoutine;

        private Camera GifCamera
        {
            get
            {
                // Built once by copying Camera.main's pose and projection settings and parenting
                // itself to it, so it follows the main view. It renders into tempRT at 640x360.
                // Camera.main must exist at first access.
                if (!_gifCamera)
                {
                    var camObj = new GameObject();
                    camObj.name = "GIFCamera";
                    _instance.tempRT = new RenderTexture(width, height, 16);
                    _instance.tempRT.antiAliasing = 8;
                    _gifCamera = camObj.AddComponent<Camera>();
                    _gifCamera.targetTexture = _instance.tempRT;

                    _gifCamera.transform.position = Camera.main.transform.position;
                    _gifCamera.transform.rotation = Camera.main.transform.rotation;
                    _gifCamera.transform.parent = Camera.main.transform;
                    _gifCamera.aspect = Camera.main.aspect;
                    _gifCamera.farClipPlane = Camera.main.farClipPlane;
                    _gifCamera.nearClipPlane = Camera.main.nearClipPlane;
                    _gifCamera.fieldOfView = Camera.main.fieldOfView;
                    _gifCamera.backgroundColor = Camera.main.backgroundColor;
                    _gifCamera.depth = Camera.main.depth;
                    _gifCamera.targetDisplay = 1;
                }

                return _gifCamera;
            }
        }

        public bool IsRecording { get { return isRecording; } }

        public bool Pause
        {
            get { return _pause; }
            set
            {
                Log("Pause: " + value);
                _pause = value;
            }
        }

        public static string GetKeysPressed(string sceneName)
        {
            // Returns the characters SaveKeypresses stored under the scene name, or an empty
            // string if none were saved.
            return PlayerPrefs.GetString(sceneName, string.Empty);
        }

        public static void GetTextures(string sceneName, out Texture2D[] texArray)
        {
            string sceneDirectory = PARENT_FOLDER_PATH + Path.DirectorySeparatorChar + sceneName;

            bool directoryExists = Directory.Exists(sceneDirectory);

            // With no saved folder, it falls back to textures in Resources/Gifs/sceneName. These
            // are sorted numerically by name, so 10 follows 9 rather than 1, and every name must
            // parse as an integer.
            if (!directoryExists)
            {
                texArray = Resources.LoadAll<Texture2D>("Gifs/" + sceneName);
                Array.Sort(texArray, delegate (Texture2D tex1, Texture2D tex2) { return int.Parse(tex1.name).CompareTo(int.Parse(tex2.name)); });
                return;
            }

            int index = 0;
            // Files are read as 0.png, 1.png and so on, the names SaveEachFrameToFile writes. The
            // PNG count only bounds the loop. Reading stops at the first missing index, and later
            // entries stay null.
            int gifCount = Directory.GetFiles(sceneDirectory, "*.png").Length;
            texArray = new Texture2D[gifCount];
            for (int i = 0; i < gifCount; i++)
            {
                string fileName = sceneDirectory + Path.DirectorySeparatorChar + i + ".png";
                if (File.Exists(fileName))
                {
                    byte[] fileData = File.ReadAllBytes(fileName);
                    texArray[index] = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                    texArray[index].LoadImage(fileData);
                    index++;
                    continue;
                }

                return;
            }
        }

        /// <summary>
        /// Resets the bookkeeping but keeps the allocated textures, so old pixels remain until they
        /// are overwritten. StopAllCoroutines also ends any capture, key logging, save or pending
        /// delayed stop on this component.
        /// </summary>
        public void Reset()
        {
            Log("Reset!");

            hasRecordingData = false;
            isRecording = false;
            frameIndex = 0;
            hasLooped = false;
            StopAllCoroutines();
            takeScreenShotsRoutine = null;
            saveKeyPressesRoutine = null;
            keys.Clear();
        }

        public void RecordScreenshotsFor(float seconds, bool saveAfterwards = true, Action callback = null)
        {
            Log("Started recording screenshots for " + seconds + " seconds.");
            CheckInit();
            takeScreenShotsRoutine = StartCoroutine(StartRecordingInternal(seconds, saveAfterwards, callback));
        }

        public void StartRecording()
        {
            Log("Started recording screenshots...");
            CheckInit();
            takeScreenShotsRoutine = StartCoroutine(StartRecordingInternal());
        }

        public void StopRecording(float waitSeconds = 0)
        {
            // A positive delay defers the stop through a realtime coroutine on this component,
            // which a Reset before it fires cancels. Zero or a negative value stops at once.
            if (waitSeconds > 0)
            {
                Helper.WaitAndCall(this, waitSeconds, StopRecordingInternal);
                return;
            }

            StopRecordingInternal();
        }

        public void SaveGif(float seconds = -1, string sceneName = "", bool shouldStartRecordingRightAfter = false)
        {
            Log("Saving GIF...");
            // The frames are saved over later frames by a coroutine, but the key presses are
            // written and cleared right away in this call.
            StartCoroutine(SaveGifRoutine(sceneName, seconds, shouldStartRecordingRightAfter));
            SaveKeypresses(sceneName);
        }

        public void CheckInit()
        {
            if (!hasInitialized)
                Init();
        }

        private void Log(string text)
        {
        }

        private void Init()
        {
            Log("Init!");
            for (var i = 0; i < frames.Length; i++)
            {
                frames[i] = new Texture2D(width, height, TextureFormat.RGB24, false);
            }
            Reset();
            hasInitialized = true;
        }

        private void StopRecordingInternal()
        {
            if (takeScreenShotsRoutine == null)
                return;

            Log("Stopped recording screenshots...");
            isRecording = false;
            CheckInit();
            StopCoroutine(takeScreenShotsRoutine);
            StopCoroutine(saveKeyPressesRoutine);
            takeScreenShotsRoutine = null;
            saveKeyPressesRoutine = null;
        }

        private void SaveKeypresses(string sceneName = "")
        {
            if (sceneName == string.Empty)
            {
                var currentScene = SceneManager.GetActiveScene();
                sceneName = currentScene.name;
            }

            var keysString = string.Empty;

            // Keeps only the last 100 entries. With 250 logged, startIndex is 150 and entries 150
            // to 249 are joined; with 40 logged, startIndex is 0.
            int startIndex = keys.Count - Mathf.Min(keys.Count, NUM_OF_CHARS_TO_SAVE);
            for (int i = startIndex; i < keys.Count; i++)
            {
                keysString += keys[i];
            }

            keys.Clear();

            PlayerPrefs.SetString(sceneName, keysString);
        }

        private IEnumerator StartRecordingKeysInternal()
        {
            while (true)
            {
                // Runs every frame until it is stopped. Several keys typed in one frame count as
                // one entry.
                if (Input.inputString.Length > 0)
                {
                    keys.Add(Input.inputString.Substring(0, 1));
                }

                yield return null;
            }
        }

        private IEnumerator StartRecordingInternal()
        {
            isRecording = true;
            hasRecordingData = true;

            saveKeyPressesRoutine = StartCoroutine(StartRecordingKeysInternal());

            while (true)
            {
                // Each capture runs as its own coroutine, so this loop keeps its step of about
                // 0.067 s at 15 FPS while earlier captures are still finishing.
                StartCoroutine(RecordSingleScreenshotRoutine());
                yield return new WaitForSecondsRealtime(1f / FPS);

                if (Pause)
                    yield return new WaitUntil(() => !Pause);
            }
        }

        private IEnumerator StartRecordingInternal(float seconds, bool saveAfterwards = true, Action callback = null)
        {
            var startTime = Time.time;
            isRecording = true;
            hasRecordingData = true;


            saveKeyPressesRoutine = StartCoroutine(StartRecordingKeysInternal());

            // Paused spans are added back to startTime so they don't count. Example: record 4 s
            // and pause for 2 s at t=1; startTime moves 2 s later and capture ends near t=6.
            while (Time.time - startTime < seconds)
            {
                StartCoroutine(RecordSingleScreenshotRoutine());
                yield return new WaitForSecondsRealtime(1f / FPS);
                if (Pause)
                {
                    var startPauseTime = Time.time;
                    yield return new WaitUntil(() => !Pause);
                    startTime += Time.time - startPauseTime;
                }
            }

            StopCoroutine(saveKeyPressesRoutine);
            isRecording = false;
            if (callback != null)
                callback();

            Log("Finished recording screenshots for " + seconds + " seconds.");
            // The default SaveGif exports the whole buffer for the active scene.
            if (saveAfterwards)
                SaveGif();
        }

        private IEnumerator RecordSingleScreenshotRoutine()
        {
            yield return new WaitForEndOfFrame();

            // Don't save a gif when you aren't seeing the game (fading to black or game)
            if (CameraFader.Instance != null && CameraFader.Instance.IsAnimating)
                yield break;

            // The main menu and calibration scenes are never captured.
            var activeScene = SceneManager.GetActiveScene().name;
            if (activeScene == SRScenes.X_MainMenu.ToString() ||
                activeScene == SRScenes._5_Calibration.ToString())
                yield break;

            hasRecordingData = true;

            GifCamera.targetTexture = tempRT;
            GifCamera.Render();

            yield return null;
            yield return null;

            // ReadPixels copies from RenderTexture.active, which is why the active texture is
            // swapped in and then cleared.
            RenderTexture.active = tempRT;
            frames[frameIndex].ReadPixels(new Rect(0f, 0, width, height), 0, 0);
            RenderTexture.active = null;

            GifCamera.targetTexture = null;

            // After slot 149, frameIndex returns to 0, and hasLooped stays true until Reset.
            frameIndex++;
            if (frameIndex >= MAX_FRAME_COUNT)
            {
                hasLooped = true;
                frameIndex %= MAX_FRAME_COUNT;
            }
        }

        private IEnumerator SaveGifRoutine(string sceneName = "", float seconds = -1,
            bool shouldStartRecordingRightAfter = false)
        {
            if (!hasRecordingData)
            {
                yield break;
            }

            if (!Directory.Exists(PARENT_FOLDER_PATH))
            {
                Directory.CreateDirectory(PARENT_FOLDER_PATH);
            }

            if (sceneName == string.Empty)
            {
                var currentScene = SceneManager.GetActiveScene();
                sceneName = currentScene.name;
            }

            string sceneDirectory = PARENT_FOLDER_PATH + Path.DirectorySeparatorChar + sceneName;

            bool directoryExists = Directory.Exists(sceneDirectory);
            if (!directoryExists)
            {
                Directory.CreateDirectory(sceneDirectory);
            }

            // Old files are deleted first, so higher-numbered PNGs from a longer earlier save
            // don't mix in with the new ones.
            var dir = new DirectoryInfo(sceneDirectory);
            foreach (var file in dir.GetFiles())
            {
                file.Delete();
            }

            int startIndex = 0;
            int iterations = 0;
            CalculateStartAndIterations(seconds, out startIndex, out iterations);

            var gifAnimation = new List<Texture2D>();

            // All PNGs are written before GIF encoding starts. The GIF coroutine itself is not
            // awaited.
            yield return StartCoroutine(SaveEachFrameToFile(startIndex, iterations, sceneDirectory, gifAnimation));
            StartCoroutine(SaveGifAnimationToFile(gifAnimation, sceneName, shouldStartRecordingRightAfter));
        }

        private IEnumerator SaveEachFrameToFile(int startIndex, int iterations, string sceneDirectory,
            List<Texture2D> gifAnimation)
        {
            Log("SaveEachFrameToFile....");

            // Walks the ring from startIndex with modulo wrap and renames the frames 0 to
            // iterations-1 in time order. The list holds the ring's own textures, not copies.
            for (var i = 0; i < iterations; i++)
            {
                var index = (startIndex + i) % frames.Length;
                var bytes = frames[index].EncodeToPNG();
                File.WriteAllBytes(sceneDirectory + Path.DirectorySeparatorChar + i + ".png", bytes);

                gifAnimation.Add(frames[index]);
            }

            yield return null;
        }

        private IEnumerator SaveGifAnimationToFile(List<Texture2D> gifAnimation, string sceneName,
            bool shouldStartRecordingRightAfter = false)
        {
            // The GIF is built in memory, then written over this scene's .gif, replacing any
            // earlier one.
            var fileLocation = PARENT_FOLDER_PATH + Path.DirectorySeparatorChar + sceneName + ".gif";
            using (var stream = new MemoryStream())
            {
                var encoder = new CaptureTheGIF(stream);
                encoder.FrameDuration = 1f / FPS;
                encoder.Repeat = 0;
                encoder.BitmapPalette = CaptureTheGIF.PaletteMode.None;
                for (var i = 0; i < gifAnimation.Count; i++)
                {
                    // Because i starts at 0, recording restarts before the first frame is encoded,
                    // and clearing the flag makes this happen once. No yield occurs in the loop,
                    // so every frame is encoded before the new capture's first write. With an
                    // empty list, recording is not restarted.
                    if (i % 15 == 0 && shouldStartRecordingRightAfter)
                    {
                        StartRecording();
                        shouldStartRecordingRightAfter = false;
                    }

                    encoder.AddFrame(gifAnimation[i]);
                }

                encoder.Flush();
                encoder.Dispose();
                using (var file = new FileStream(fileLocation, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    stream.WriteTo(file);
                    file.Flush();
                    file.Close();
                    Log("GIF Saved @: " + PARENT_FOLDER_PATH + Path.DirectorySeparatorChar + sceneName + ".gif");
                    yield return null;
                }
            }
        }

        private void
            CalculateStartAndIterations(float seconds, out int startIndex,
                out int iterations)
        {
            // A seconds value of -1 selects the whole buffer: frames 0 to frameIndex-1 before
            // wrapping, or all 150 after wrapping.
            if (seconds == -1f)
            {
                // After wrapping, the oldest frame sits at the write position.
                startIndex = hasLooped ? frameIndex : 0;
                iterations = hasLooped ? frames.Length : frameIndex;
            }
            else
            {
                // Example after wrapping with frameIndex 40: 4 s gives requestedSize 60 and
                // startIndex (40+150-60)%150 = 130, so slots 130 to 149 and then 0 to 39 are
                // exported. A request over 150 exports the whole ring.
                int requestedSize = (int)(seconds * FPS);
                if (hasLooped)
                {
                    iterations = Mathf.Clamp(requestedSize, 0, MAX_FRAME_COUNT);
                    if (requestedSize > MAX_FRAME_COUNT)
                    {
                        startIndex = frameIndex;
                        iterations = frames.Length;
                    }
                    else
                    {
                        startIndex = frameIndex + MAX_FRAME_COUNT - requestedSize;
                        startIndex = startIndex % MAX_FRAME_COUNT;
                    }
                }
                else
                {
                    // Before wrapping, with frameIndex 50: 4 s asks for 60, so iterations is 50
                    // and startIndex is clamped from -10 to 0. 2 s gives 30 frames starting at 20.
                    iterations = Mathf.Clamp(requestedSize, 0, frameIndex);
                    startIndex = Mathf.Clamp(frameIndex - requestedSize, 0, MAX_FRAME_COUNT);
                }
            }
        }
    }
}
