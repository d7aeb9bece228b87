/*
 * Base class for keyboard sources. Derived classes implement Start and Stop and report events
 * through NotifyOnKeyEvent, which raises OnKeyEvent only when it has listeners. Each event carries
 * either a native scancode or a Unity key code, selected by type. Unity codes are shifted up by
 * 1024 into a false scancode so that both kinds can share one lookup table.
 */
using UnityEngine;

namespace KeyboardSports
{
    public abstract class KeyboardInput
    {
        public struct KeyboardEvent {
            public enum EventType {
                scancode,
                unitycode
            };
            public EventType type;
            public uint scancode;
            public uint flags;
            public uint unitycode;
            public bool state;
        }

        public delegate void OnKeyEventDelegate(KeyboardEvent e);
        public event OnKeyEventDelegate OnKeyEvent;

        public abstract void Start();

        public abstract void Stop();

        protected void NotifyOnKeyEvent(KeyboardEvent e)
        {
            if (this.OnKeyEvent != null)
            {
                this.OnKeyEvent(e);
            }
        }

        public static uint UnitycodeToFalseScancode(KeyCode unitycode)
        {
            // For example, KeyCode.A (97) becomes 1121, and FalseScancodeToUnitycode subtracts the
            // same 1024 to get it back.
            return ((uint)unitycode) + 1024;
        }

        public static KeyCode FalseScancodeToUnitycode(uint falseScancode)
        {
            return (KeyCode)(falseScancode - 1024);
        }

        public static uint UnitycodeToFalseScancode(uint unitycode)
        {
            return unitycode + 1024;
        }

        public static uint KeycodeToNativeScancode(KeyCode keycode)
        {
            // Only Return has a native scancode here, 40. Every other key logs an error and
            // returns 0.
            if (keycode == KeyCode.Return)
            {
                return 40;
            }

            Debug.LogError("Getting non defined scancode for key: " + keycode);
            return 0;
        }
    }
}
