/*
 * Lines an object up with the keyboard visualizer's keys once. It either moves the object onto the
 * key nearest to it, or takes x from one chosen key and z from another, and it can also widen the
 * object by a key's width. If the visualizer has not finished loading, the alignment waits for its
 * keyboard-created event. The handler then unsubscribes, so the work runs a single time.
 */
using UnityEngine;

namespace KeyboardSports
{
    // Just does an initial alignment for you which lets you use prefabs
    public class AlignWithKey : MonoBehaviour
    {

        public KeyboardVisualizer keyboardVisualizer;

        [SerializeField]
        private KeyCode keyCodeX, keyCodeZ;
        [SerializeField]
        private bool scaleWithKey;
        [SerializeField]
        private KeyCode keyScale;
        [SerializeField]
        private bool useClosest;
        [SerializeField]
        private bool blockKey;

        private void Awake()
        {
            if(keyboardVisualizer == null)
            {
                Debug.LogWarning("Keyboard visualizer not set. Getting now. This takes time, don't do this runtime");
                keyboardVisualizer = FindObjectOfType<KeyboardVisualizer>();
            }

            if (keyboardVisualizer.isLoaded)
            {
                // Aligning comes before scaling, so with useClosest the width is read from the key
                // the object was just moved onto.
                AlignToKey();
                ScaleToKey();
            }
            else
            {
                // Key lookups are postponed until the keyboard has been built.
                keyboardVisualizer.OnKeyboardCreated += KeyboardVisualizer_OnKeyboardCreated;
            }
        }

        private void KeyboardVisualizer_OnKeyboardCreated(KeyboardVisualizer obj)
        {
            AlignToKey();
            ScaleToKey();
            // Unsubscribing inside the handler makes it fire only once.
            keyboardVisualizer.OnKeyboardCreated -= KeyboardVisualizer_OnKeyboardCreated;
        }

        private void ScaleToKey()
        {
            if (scaleWithKey)
            {
                var scale = this.transform.localScale;
                // Multiplies the current x scale and leaves y and z alone. For example, a key
                // width of 1.5 turns an x scale of 2 into 3.
                if (useClosest)
                    scale.x *= keyboardVisualizer.GetClosestKey(transform.position).key.widthValue;
                else
                    scale.x *= keyboardVisualizer.GetVisualKey(keyScale).key.widthValue;
                this.transform.localScale = scale;
            }
        }

        public void AlignToKey()
        {
            var rb = GetComponent<Rigidbody>();
            if(rb != null)
            {
                // A sleeping rigidbody is not simulated until something wakes it, so physics does
                // not undo the teleport right away.
                rb.Sleep();
            }

            if (useClosest)
            {
                var key = keyboardVisualizer.GetClosestKey(transform.position);
                // Only x and z come from the key; the object keeps its own height.
                transform.position = new Vector3(key.transform.position.x, transform.position.y, key.transform.position.z);
                if (blockKey)
                    keyboardVisualizer.Graph.SetKeyTraversability(key, false);
            }
            else
            {
                var pos = transform.position;

                // Setting KeyCode.None for an axis keeps the object's own coordinate on that axis.
                if (keyCodeX != KeyCode.None)
                {
                    var keyX = keyboardVisualizer.GetVisualKey(keyCodeX);
                    pos.x = keyX.transform.position.x;
                }
                if (keyCodeZ != KeyCode.None)
                {
                    var keyZ = keyboardVisualizer.GetVisualKey(keyCodeZ);
                    pos.z = keyZ.transform.position.z;
                }
                transform.position = pos;
            }
        }
    }
}
