/*
 * A Player that passes key down and key up events to its StiltMachine, after the base handlers
 * have run, only while CanMove is true. Each Keyboard.Key is looked up in the visualizer to get
 * the VisualKey the machine works with. Initialize runs the base setup first, then sets up the
 * machine.
 */
using Yarn.Unity;

namespace KeyboardSports.Prototypes {
    public class StiltsPlayer : Player
    {
        public StiltMachine Stilts;
        /// <summary>
        /// Off by default; StiltsLevel turns it on right after Initialize.
        /// </summary>
        public bool CanMove = false;


        public override void Initialize(KeyboardVisualizer keyboardVisualizer, UnityEngine.KeyCode startKey = UnityEngine.KeyCode.None)
        {
            base.Initialize(keyboardVisualizer, startKey);
            Stilts.Initialize();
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

                // The press reaches the machine only after the base handler has processed it.
                KeyboardVisualizer.VisualKey visualKey = _keyboardVisualizer.VisualKeyLookup[key];
                Stilts.KeyDown(visualKey);
            }
        }

        public override void KeyUpHandler(Keyboard.Key key)
        {
            base.KeyUpHandler(key);
            if (CanMove)
            {
                KeyboardVisualizer.VisualKey visualKey = _keyboardVisualizer.VisualKeyLookup[key];
                Stilts.KeyUp(visualKey);
            }
        }
    }
}
