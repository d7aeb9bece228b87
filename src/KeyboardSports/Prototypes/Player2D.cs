/*
 * Routes a player's key presses and releases to its Movement2D component unless IgnoreInput is
 * set. Each key is first looked up as a visual key. Initialization passes a start position or
 * start key through to the movement. LastKey decides whether a press counts as a new key or a
 * repeat of the held one.
 */
using UnityEngine;
using UnityEngine.Events;

namespace KeyboardSports.Prototypes {
    [RequireComponent(typeof(Movement2D))]
    public class Player2D : Player {

        public Movement2D Movement;

        public bool IgnoreInput;

        bool wasIdle = false;

        float idleStartTime = float.MaxValue;

        /// <summary>
        /// Setting this also caches the visualizer's keyboard in _keyboard.
        /// </summary>
        public KeyboardVisualizer KeyboardVisualizer {
            get {
                return this._keyboardVisualizer;
            }
            set {
                this._keyboardVisualizer = value;
                this._keyboard = this._keyboardVisualizer.keyboard;
            }
        }

        public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPos) {
            base.Initialize(keyboardVisualizer, startPos);
            this.Movement.Initialize(keyboardVisualizer, startPos, this.transform.forward);
        }

        /// <summary>
        /// KeyCode.None means no start key, so the movement starts at the player's current
        /// position.
        /// </summary>
        public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyCode startKey) {
            base.Initialize(keyboardVisualizer, startKey);
            KeyboardVisualizer.VisualKey vk = null;
            if(startKey != KeyCode.None) {
                vk = keyboardVisualizer.GetVisualKey(startKey);
                this.Movement.Initialize(keyboardVisualizer, vk, this.transform.forward);
            } else {
                this.Movement.Initialize(keyboardVisualizer, this.transform.position, this.transform.forward);
            }
        }

        protected override void OnDisable() {
            base.OnDisable();
        }

        /// <summary>
        /// A press of a key other than LastKey goes to OnKeyDown, and a press of the same key goes
        /// to OnKey. The movement is called before base.KeyDownHandler, so the comparison uses
        /// LastKey as it was before this press was handled.
        /// </summary>
        public override void KeyDownHandler(Keyboard.Key key) {
            if (!IgnoreInput) {
                var keyView = this._keyboardVisualizer.VisualKeyLookup[key];
                if (LastKey == null || key != LastKey) {
                    Movement.OnKeyDown(keyView);
                } else {
                    Movement.OnKey(keyView);
                }
            }
            base.KeyDownHandler(key);
        }

        /// <summary>
        /// Only a release of LastKey reaches the movement. The test is taken before
        /// base.KeyUpHandler, and LastKey is cleared after it, so the next press of any key counts
        /// as new.
        /// </summary>
        public override void KeyUpHandler(Keyboard.Key key) {
            if (!IgnoreInput) {
                var keyView = this._keyboardVisualizer.VisualKeyLookup[key];
                if (LastKey != null && key == LastKey) {
                    Movement.OnKeyUp(keyView);
                }
            }
            bool releasedLastKey = LastKey != null && key == LastKey;
            base.KeyUpHandler(key);
            if (releasedLastKey)
            {
                this.LastKey = null;
            }
        }
    }
}
