/*
 * Sets up the tickle level. It initializes the keyboard visualizer, builds a KeyboardGraph, and
 * initializes the player with Return as start key. A coroutine waits one frame, fades the camera
 * in, and subscribes a handler that stores each pressed key in a local.
 */
using Attributes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace KeyboardSports.Prototypes {
    public class TickleLevel : Level {
        [SerializeField] private KeyboardVisualizer _keyboardVisualizer;
        [SerializeField] private TicklePlayer _player;

        private KeyboardGraph _navGraph;

        public override void Initialize(Keyboard keyboard) {
            _keyboardVisualizer.Initialize(keyboard, false);
            _navGraph = new KeyboardGraph(_keyboardVisualizer);

            // Unlike the stilts level, CanMove is not set here.
            _player.Initialize(_keyboardVisualizer, KeyCode.Return);
            StartCoroutine(GameSequence());
        }

        private IEnumerator GameSequence() {
            yield return null;
            CameraFader.Instance.SetBlack(false, true);
            Keyboard.Key key = null;
            _keyboardVisualizer.keyboard.OnKeyDown += (k) => {
                key = k;
            };
        }
    }
}
