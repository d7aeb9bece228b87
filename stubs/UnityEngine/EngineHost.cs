// Stand-in for the engine's player loop. The engine is a host program that is not here: a host
// (the example, or a test) sets it up through EngineHost and drives it frame by frame, feeding
// keyboard and mouse input. A frame runs, in order: scene loads asked for in the last frame,
// Start, FixedUpdate with the physics step, Update, coroutines, LateUpdate, OnGUI for each queued
// event, then WaitForEndOfFrame coroutines and the destruction of destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static float fixedTimeAccumulator;

        /// <summary>Seconds a frame lasts; the host plays at 60 frames a second.</summary>
        public static float FrameTime = 1f / 60f;

        /// <summary>Folder that Resources.Load reads from.</summary>
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Writes the engine's log to the console; the host can also listen on Logged.</summary>
        public static bool LogToConsole = true;
        public static event Action<LogType, string> Logged;

        /// <summary>Raised when a scene has been loaded (its content is the host's to build).</summary>
        public static event Action<SceneManagement.Scene, SceneManagement.LoadSceneMode> SceneLoaded;

        internal static void RaiseLog(LogType type, string message)
        {
            if (LogToConsole) Console.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message);
            Logged?.Invoke(type, message);
        }

        internal static void RaiseSceneLoaded(SceneManagement.Scene scene, SceneManagement.LoadSceneMode mode) => SceneLoaded?.Invoke(scene, mode);

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb && !behaviours.Contains(mb)) behaviours.Add(mb);
        }

        internal static void StopCoroutinesOf(Component owner)
        {
            foreach (var c in coroutines) if (c.owner == owner) c.done = true;
        }

        /// <summary>Destroys every object and clears time, input, scenes and the engine's state.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            GameObject.all.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            fixedTimeAccumulator = 0;
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.cache.Clear();
            Physics.gravity = new Vector3(0, -9.81f, 0);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void RunSeconds(float seconds) => RunFrames(Mathf.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));

        /// <summary>Runs frames until the condition holds; false when it still doesn't after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 6000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>Queues a key press for the next frame: it goes down, and a KeyDown event reaches OnGUI.</summary>
        public static void PressKey(KeyCode key, char character = '\0') => Input.Queue(key, true, character);

        public static void ReleaseKey(KeyCode key) => Input.Queue(key, false, '\0');

        public static void SetMouseButton(int button, bool down) => Input.QueueMouse(button, down);

        public static void Frame()
        {
            SceneManagement.SceneManager.ProcessPendingLoads();
            Time.BeginFrame(FrameTime);
            var events = Input.BeginFrame();

            foreach (var mb in Live()) if (!mb.started) { mb.started = true; mb.SendMessage("Start"); }

            fixedTimeAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && fixedTimeAccumulator >= Time.fixedDeltaTime)
            {
                fixedTimeAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (var mb in Live()) if (mb.started) mb.SendMessage("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }

            foreach (var mb in Live()) if (mb.started) mb.SendMessage("Update");
            ResumeCoroutines(false);
            foreach (var mb in Live()) if (mb.started) mb.SendMessage("LateUpdate");

            events.Add(new Event { type = EventType.Repaint });
            foreach (var e in events)
            {
                e.shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
                Event.current = e;
                foreach (var mb in Live()) if (mb.HasMessage("OnGUI")) mb.SendMessage("OnGUI");
            }
            Event.current = null;

            ResumeCoroutines(true);
            foreach (var obj in pendingDestroy.ToArray()) Object.DestroyImmediate(obj);
            pendingDestroy.Clear();
            coroutines.RemoveAll(c => c.done);
            behaviours.RemoveAll(b => !Object.IsAlive(b));
        }

        internal static void Quit()
        {
            foreach (var mb in Live()) mb.SendMessage("OnApplicationQuit");
        }

        static IEnumerable<MonoBehaviour> Live() => behaviours.ToArray().Where(b => b.isActiveAndEnabled);

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.endOfFrame == endOfFrame && c.IsReady()) c.Resume();
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    /// <summary>A running routine: a stack of enumerators, so that a yielded IEnumerator runs nested.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeAt;
        int lastFrame = -1;
        internal bool done, endOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool IsReady()
        {
            if (!Object.IsAlive(owner)) { done = true; return false; }
            if (!endOfFrame && lastFrame == Time.frameCount) return false;
            switch (waitingOn)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Resume()
        {
            lastFrame = Time.frameCount;
            while (stack.Count > 0 && !done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!moved) { stack.Pop(); continue; }
                var yielded = top.Current;
                if (yielded is IEnumerator nested) { stack.Push(nested); continue; }
                waitingOn = yielded;
                endOfFrame = yielded is WaitForEndOfFrame;
                if (yielded is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
            done = true;
        }
    }
}
