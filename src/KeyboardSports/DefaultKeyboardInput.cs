/*
 * Feeds keyboard events from Unity's IMGUI event stream into the KeyboardInput base. Start creates
 * a hidden GameObject carrying DefaultKeyboardInputComponent and subscribes to that component's
 * event. Each event the component raises from OnGUI is forwarded through NotifyOnKeyEvent, and
 * Stop destroys the object. Every event has the unitycode type, with the KeyCode shifted by
 * UnitycodeToFalseScancode. Shift keys are taken from the modifier flag on non-key events and
 * tracked with two booleans, so each side reports one down and one up.
 */
using UnityEngine;

namespace KeyboardSports
{
    public class DefaultKeyboardInput : KeyboardInput
    {
        private GameObject go;

        public override void Start()
        {
            go = new GameObject("DefaultKeyboardInput");
            // The helper object is kept out of the hierarchy window.
            go.hideFlags = HideFlags.HideInHierarchy;

            var component = go.AddComponent<DefaultKeyboardInputComponent>();
            // The handler stays attached for the life of the hidden object, which Stop destroys.
            component.OnKeyEvent += HandleOnKeyEvent;
        }

        void HandleOnKeyEvent(KeyboardEvent e)
        {
            this.NotifyOnKeyEvent(e);
        }

        public override void Stop()
        {
            GameObject.Destroy(this.go);
        }
    }

    public class DefaultKeyboardInputComponent : MonoBehaviour
    {
        public delegate void OnKeyEventDelegate(KeyboardInput.KeyboardEvent e);
        public event OnKeyEventDelegate OnKeyEvent;

        /// <summary>
        /// Record which shift side has already been reported down. A held shift then produces a
        /// single down event instead of one for every OnGUI call that has the shift flag set.
        /// </summary>
        private bool leftShiftDown = false;
        private bool rightShiftDown = false;

        void OnGUI()
        {
            // OnGUI can run several times a frame, once per event. A key event maps straight
            // across: keyDown gives state true and any other key event type gives false.
            if (Event.current.isKey)
            {
                bool state = Event.current.type == EventType.keyDown;
                KeyCode unitycode = Event.current.keyCode;

                if (OnKeyEvent != null)
                {
                    OnKeyEvent(new KeyboardInput.KeyboardEvent {
                        type = KeyboardInput.KeyboardEvent.EventType.unitycode,
                        unitycode = KeyboardInput.UnitycodeToFalseScancode(unitycode),
                        state = state
                    });
                }
            }
            else if (Event.current.shift)
            {
                // Only one side is reported per call. If the left side is newly held, a newly held
                // right side waits for a later event with shift set.
                if (!leftShiftDown && Input.GetKey(KeyCode.LeftShift))
                {
                    leftShiftDown = true;

                    if (OnKeyEvent != null)
                    {
                        OnKeyEvent(new KeyboardInput.KeyboardEvent {
                            type = KeyboardInput.KeyboardEvent.EventType.unitycode,
                            unitycode = KeyboardInput.UnitycodeToFalseScancode(KeyCode.LeftShift),
                            state = true
                        });
                    }
                }
                else if (!rightShiftDown && Input.GetKey(KeyCode.RightShift))
                {
                    rightShiftDown = true;

                    if (OnKeyEvent != null)
                    {
                        OnKeyEvent(new KeyboardInput.KeyboardEvent {
                            type = KeyboardInput.KeyboardEvent.EventType.unitycode,
                            unitycode = KeyboardInput.UnitycodeToFalseScancode(KeyCode.RightShift),
                            state = true
                        });
                    }
                }
            }
            else
            {
                // Any non-key event without the shift flag releases both tracked sides and sends
                // an up event for each side that was marked down.
                if (leftShiftDown)
                {
                    leftShiftDown = false;

                    if (OnKeyEvent != null)
                    {
                        OnKeyEvent(new KeyboardInput.KeyboardEvent {
                            type = KeyboardInput.KeyboardEvent.EventType.unitycode,
                            unitycode = KeyboardInput.UnitycodeToFalseScancode(KeyCode.LeftShift),
                            state = false
                        });
                    }
                }

                if (rightShiftDown)
                {
                    rightShiftDown = false;

                    if (OnKeyEvent != null)
                    {
                        OnKeyEvent(new KeyboardInput.KeyboardEvent {
                            type = KeyboardInput.KeyboardEvent.EventType.unitycode,
                            unitycode = KeyboardInput.UnitycodeToFalseScancode(KeyCode.RightShift),
                            state = false
                        });
                    }
                }
            }
        }
    }
}
