/*
 * A Player that passes key down and key up events to its TickleMachine, after the base handlers
 * have run, only while CanMove is true. Keys are turned into VisualKeys through the visualizer
 * lookup. Initialize runs the base setup first, then gives the same visualizer to the machine so
 * it can assign fingers.
 */
using Yarn.Unity;

namespace KeyboardSports.Prototypes {
    public class TicklePlayer : Player
    {
        public TickleMachine Tickler;
        /// <summary>
        /// Off by default; key events reach the tickler only once it is turned on.
        /// </summary>
        public bool CanMove = false;


        public override void Initialize(KeyboardVisualizer keyboardVisualizer, UnityEngine.KeyCode startKey = UnityEngine.KeyCode.None)
        {
            base.Initialize(keyboardVisualizer, startKey);
            Tickler.Initialize(keyboardVisualizer);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        public override void KeyDownHandler(Keyboard.Key key)
        {
            base.KeyDownHandler(key);
            if (CanMove)
            {

                // The press reaches the tickler only after the base handler has processed it.
                KeyboardVisualizer.VisualKey visualKey = _keyboardVisualizer.VisualKeyLookup[key];
                Tickler.KeyDown(visualKey);
            }
        }

        public override void KeyUpHandler(Keyboard.Key key)
        {
            base.KeyUpHandler(key);
            if (CanMove)
            {
                KeyboardVisualizer.VisualKey visualKey = _keyboardVisualizer.VisualKeyLookup[key];
                Tickler.KeyUp(visualKey);
            }
        }
    }
}
