/*
 * Sets up the stilts level. It initializes the keyboard visualizer, builds a KeyboardGraph from
 * it, initializes the player with no start key and allows movement at once, then starts a
 * coroutine. After one frame the coroutine fades the camera in and subscribes a handler that
 * stores each pressed key in a local.
 */
using System.Collections;
using UnityEngine;

namespace KeyboardSports.Prototypes.Stilts {
    public class StiltsLevel : Level {
        [SerializeField] private KeyboardVisualizer _keyboardVisualizer;
        [SerializeField] private StiltsPlayer _player;

        private KeyboardGraph _navGraph;

        public override void Initialize(Keyboard keyboard) {
            _keyboardVisualizer.Initialize(keyboard, false);
            _navGraph = new KeyboardGraph(_keyboardVisualizer);

            _player.Initialize(_keyboardVisualizer, KeyCode.None);
            _player.CanMove = true;
            StartCoroutine(GameSequence());
        }

        private IEnumerator GameSequence() {
            // Delays the camera fade by one frame.
            yield return null;
            CameraFader.Instance.SetBlack(false, true);
            Keyboard.Key key = null;
            _keyboardVisualizer.keyboard.OnKeyDown += (k) => {
                key = k;
            };
        }
    }
}
