// Stand-in for the engine's Time, Input and Event (OnGUI events). The host feeds keys and mouse
// buttons through EngineHost; they take effect at the start of the next frame. As the project's
// DefaultKeyboardInput notes, the shift keys raise no key event of their own: they show in
// Event.shift and Input.GetKey.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta;
        internal static bool inFixedStep;

        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta * timeScale;
        internal static float unscaledDeltaTime => frameDelta;
        public static float time { get; private set; }
        internal static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float frameTime)
        {
            frameDelta = frameTime;
            frameCount++;
            time += frameDelta * timeScale;
            unscaledTime += frameDelta;
        }

        internal static void Reset()
        {
            frameDelta = 0;
            time = unscaledTime = 0;
            frameCount = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha1 = 49, Alpha8 = 56,
        B = 98, F = 102, G = 103, H = 104, L = 108, O = 111, S = 115, T = 116,
        RightArrow = 275, CapsLock = 301, RightShift = 303, LeftShift = 304,
    }

    public enum EventType { KeyDown = 4, KeyUp = 5, Repaint = 7, keyDown = KeyDown }

    public class Event
    {
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        internal char character { get; set; }
        public bool shift { get; internal set; }
        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
        public static Event current { get; internal set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly HashSet<int> mouseHeld = new HashSet<int>(), mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
        static readonly List<(KeyCode key, bool down, char character)> queued = new List<(KeyCode, bool, char)>();
        static readonly List<(int button, bool down)> queuedMouse = new List<(int, bool)>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool anyKey => held.Count > 0 || mouseHeld.Count > 0;
        public static bool anyKeyDown => down.Count > 0 || mouseDown.Count > 0;
        public static string inputString { get; private set; } = "";
        public static bool GetMouseButton(int button) => mouseHeld.Contains(button);
        public static bool GetMouseButtonUp(int button) => mouseUp.Contains(button);
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector2 mouseScrollDelta => Vector2.zero;

        internal static void Queue(KeyCode key, bool isDown, char character) => queued.Add((key, isDown, character));
        internal static void QueueMouse(int button, bool isDown) => queuedMouse.Add((button, isDown));

        /// <summary>Applies what the host queued and returns the key events for OnGUI.</summary>
        internal static List<Event> BeginFrame()
        {
            down.Clear();
            mouseDown.Clear();
            mouseUp.Clear();
            inputString = "";
            var events = new List<Event>();
            foreach (var (key, isDown, character) in queued)
            {
                if (isDown && held.Add(key)) down.Add(key);
                if (!isDown) held.Remove(key);
                if (isDown && character != '\0') inputString += character;
                if (key != KeyCode.LeftShift && key != KeyCode.RightShift)
                    events.Add(new Event { type = isDown ? EventType.KeyDown : EventType.KeyUp, keyCode = key, character = isDown ? character : '\0' });
            }
            foreach (var (button, isDown) in queuedMouse)
            {
                if (isDown && mouseHeld.Add(button)) mouseDown.Add(button);
                if (!isDown && mouseHeld.Remove(button)) mouseUp.Add(button);
            }
            queued.Clear();
            queuedMouse.Clear();
            return events;
        }

        internal static void Reset()
        {
            held.Clear();
            queued.Clear();
            queuedMouse.Clear();
            mouseHeld.Clear();
            BeginFrame();
        }
    }
}
