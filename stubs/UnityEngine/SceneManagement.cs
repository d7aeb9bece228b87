// Stand-in for the engine's scene management. Scene content is not written here: the host sets the
// build's scene list, and a load destroys what isn't kept, makes the scene active and tells the
// host (EngineHost.SceneLoaded), which builds whatever content it has for it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string[] buildScenes = new string[0];
        static int activeScene = -1;
        static readonly List<int> loadedScenes = new List<int>();
        static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> pending = new List<(int, LoadSceneMode, AsyncOperation)>();
        internal static int sceneForNewObjects = -1;

        /// <summary>Host side: the build's scene list, by index, and the scene the game starts in.</summary>
        public static void SetBuildScenes(string[] names, int startScene = 0)
        {
            buildScenes = names;
            activeScene = sceneForNewObjects = startScene;
            loadedScenes.Clear();
            loadedScenes.Add(startScene);
        }

        public static int sceneCountInBuildSettings => buildScenes.Length;

        public static Scene GetActiveScene() => SceneAt(activeScene);

        static Scene SceneAt(int index) => new Scene { buildIndex = index, name = index >= 0 && index < buildScenes.Length ? buildScenes[index] : "" };

        static int IndexOf(string sceneName)
        {
            int index = Array.IndexOf(buildScenes, sceneName);
            if (index < 0) throw new ArgumentException("Scene '" + sceneName + "' is not in the build's scene list");
            return index;
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName), LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(IndexOf(sceneName), mode);

        /// <summary>The load takes place at the start of the next frame, as in the engine.</summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(sceneBuildIndex, mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= buildScenes.Length)
                throw new ArgumentException("Scene index " + sceneBuildIndex + " is not in the build's scene list");
            var op = new AsyncOperation();
            pending.Add((sceneBuildIndex, mode, op));
            return op;
        }

        public static bool UnloadScene(int sceneBuildIndex)
        {
            if (!loadedScenes.Remove(sceneBuildIndex)) return false;
            DestroyObjects(go => go.scene == sceneBuildIndex);
            return true;
        }

        static void DestroyObjects(Func<GameObject, bool> which)
        {
            foreach (var go in GameObject.all.ToArray())
                if (go.transform.parent == null && which(go)) go.DestroyNow();
        }

        internal static void ProcessPendingLoads()
        {
            foreach (var (index, mode, op) in pending.ToArray())
            {
                if (!op.allowSceneActivation) continue;
                pending.Remove((index, mode, op));
                if (mode == LoadSceneMode.Single)
                {
                    DestroyObjects(go => !go.dontDestroyOnLoad);
                    loadedScenes.Clear();
                    activeScene = index;
                }
                loadedScenes.Add(index);
                sceneForNewObjects = index;
                EngineHost.RaiseSceneLoaded(SceneAt(index), mode);
                sceneForNewObjects = activeScene;
                op.isDone = true;
            }
        }

        internal static void Reset()
        {
            pending.Clear();
            SetBuildScenes(buildScenes, buildScenes.Length > 0 ? 0 : -1);
        }
    }
}
