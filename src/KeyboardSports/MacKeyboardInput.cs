using System.Runtime.InteropServices;
using AOT;
using UnityEngine;

// Documentation:
// https://developer.apple.com/library/mac/documentation/Carbon/Reference/QuartzEventServicesRef/index.html

namespace KeyboardSports
{
    /// <summary>
    /// Routes native macOS key events into KeyboardInput through a static instance, since the
    /// native callback has no object context.
    /// </summary>
    public class MacKeyboardInput : KeyboardInput
    {
        static MacKeyboardInput instance;

        static nativeKeyboardEvent hookCallback;

        public delegate void nativeKeyboardEvent(uint scancode, uint state);

        [DllImport("MacKeyboard")] private static extern int initializeHook(nativeKeyboardEvent callback);
        [DllImport("MacKeyboard")] private static extern int updateMessages();
        [DllImport("MacKeyboard")] private static extern int unhook();

        [AOT.MonoPInvokeCallback(typeof(nativeKeyboardEvent))]
        public void KeyboardCallback(uint scancode, uint state)
        {
            instance.NotifyOnKeyEvent(new KeyboardInput.KeyboardEvent()
            {
                type = KeyboardEvent.EventType.scancode,
                scancode = scancode,
                state = (state == 1)
            });
        }

        GameObject updateGO;

        public override void Start()
        {
            instance = this;

            // The delegate passed to native code is kept in a static field, so it is not collected.
            hookCallback = KeyboardCallback;
            initializeHook(hookCallback);

            // Create child gameobject for handling update functions
            updateGO = new GameObject("MacKeyboardInput");
            updateGO.hideFlags = HideFlags.HideInHierarchy;

            UpdateHandler updateHandler = updateGO.AddComponent<UpdateHandler>();
            updateHandler.OnUpdate += HandleOnUpdate;
        }

        public override void Stop()
        {
            unhook();
        }

        private void HandleOnUpdate()
        {
            // Native events are pumped once per Unity frame, so callbacks arrive on the main
            // thread during Update.
            updateMessages();
        }
    }
}
