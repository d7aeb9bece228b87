/*
 * Links a keyboard's key events to a character. A newly pressed key becomes the movement target
 * when the player may move, and the last held key is tracked for IsHoldingDownKey. Initialize can
 * be called again with another keyboard: it detaches from the old one first. It also sets up
 * movement before the animator, which reads player.movement.
 */
using UnityEngine;

namespace KeyboardSports
{
    public class Player : MonoBehaviour
    {
        public AbstractPlayerMovement movement;
        public bool isAbleToMove;
        public Transform HeadBone;

        [HideInInspector] public AbstractPlayerAnimator animator;
        [HideInInspector] public Rigidbody rigid;

        public bool IsHoldingDownKey
        {
            get { return lastKey != null; }
        }

        protected KeyboardVisualizer keyboardVisualizer;
        protected float lastKeyTime = float.NegativeInfinity;

        private Keyboard.Key lastKey;
        private Keyboard keyboard;

        public void Initialize(Keyboard keyboard, KeyboardVisualizer keyboardVisualizer, KeyboardGraph graph, KeyCode startKey = KeyCode.None)
        {
            // Unsubscribing from the previous keyboard keeps a reinitialized player from receiving
            // each key twice.
            if (this.keyboard != null)
            {
                this.keyboard.OnKeyDown -= KeyDownHandler;
                this.keyboard.OnKeyUp -= KeyUpHandler;
            }

            this.keyboard = keyboard;
            this.keyboardVisualizer = keyboardVisualizer;
            enabled = true;

            rigid = GetComponent<Rigidbody>();
            movement = GetComponent<AbstractPlayerMovement>();
            movement.Initialize(keyboardVisualizer, graph, startKey);

            animator = GetComponent<AbstractPlayerAnimator>();
            if (animator != null)
            {
                animator.Initialize(this);
            }

            keyboard.OnKeyDown += KeyDownHandler;
            keyboard.OnKeyUp += KeyUpHandler;
        }

        private void KeyDownHandler(Keyboard.Key key)
        {
            // A key down for the key already recorded as last held is ignored for targeting; after
            // its key up clears lastKey, pressing it again retargets.
            if (lastKey != key)
            {
                var target = keyboardVisualizer.VisualKeyLookup[key];
                if (target != null)
                {
                    if (isAbleToMove)
                    {
                        movement.Target = target;
                    }
                }
            }

            var currentTime = Time.time;
            lastKeyTime = currentTime;
            lastKey = key;
        }

        private void KeyUpHandler(Keyboard.Key key)
        {
            // Releasing an older key while a newer one is held leaves lastKey and IsHoldingDownKey
            // unchanged.
            if (lastKey == key)
            {
                lastKey = null;
            }
        }
    }
}
