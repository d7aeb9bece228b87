using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace KeyboardSports
{
    public class NativeKeyboardInput : KeyboardInput
    {
        // For context checking
        IntPtr windowHandle;

        [DllImport("user32.dll")]
        private static extern IntPtr GetActiveWindow();

        [HideInInspector]
        public delegate void nativeKeyboardEvent(uint scancode, uint flags, uint isDown);

        static NativeKeyboardInput instance;

        static int hooks;

        static nativeKeyboardEvent hookCallback;

        [DllImport("Win32Keyboard")]
        private static extern int initializeHook(nativeKeyboardEvent callback);

        [DllImport("Win32Keyboard")]
        private static extern int updateMessages();

        [DllImport("Win32Keyboard")]
        private static extern int unhook();

        [DllImport("Win32Keyboard")]
        private static extern int PrintANumber();

        [AOT.MonoPInvokeCallback(typeof(nativeKeyboardEvent))]
        public void KeyboardCallback(uint scancode, uint flags, uint isDown)
        {
            KeyboardInput.KeyboardEvent k = new KeyboardInput.KeyboardEvent()
            {
                type = KeyboardEvent.EventType.scancode,
                scancode = scancode,
                flags = flags,
                state = (isDown == 1)
            };

            // Right Control and Right Alt share scancodes with the left keys; remapping them to 65
            // and 64 makes them distinct keys.
            k = FixSpecialCases(k);

            instance.NotifyOnKeyEvent(k);
        }

        private KeyboardEvent FixSpecialCases(KeyboardEvent k)
        {
            // Control
            if (k.scancode == 29)
            {
                // Right Control
                if (k.flags == 0b10000001 || k.flags == 0b1)
                {
                    k.scancode = 65;
                    // Clears the low flag bit once it has been used to pick the right-hand key.
                    k.flags -= 0b1;
                }
            }

            // Alt
            if (k.scancode == 56)
            {
                // Right Alt
                if (k.flags == 0b10000001 || k.flags == 0b100001)
                {
                    k.scancode = 64;
                    k.flags -= 0b1;
                }
            }
            return k;
        }

        GameObject updateGO;

        public override void Start()
        {
            if (hooks > 0)
            {
                Stop();
            }

            instance = this;

            //check input window
            windowHandle = GetActiveWindow();
            ++hooks;

            hookCallback = KeyboardCallback;
            initializeHook(hookCallback);

            // Create child gameobject for handling update functions
            updateGO = new GameObject("NativeKeyboardInput");
            updateGO.hideFlags = HideFlags.HideInHierarchy;

            UpdateHandler updateHandler = updateGO.AddComponent<UpdateHandler>();
        }

        public override void Stop()
        {
            hooks = 0;
            unhook();
        }

        // Update per frame
        private void HandleOnUpdate()
        {
            if (hooks > 0 && UnityEngine.Application.isPlaying)
            {
            }
        }
    }
}
