/*
 * Sets up the mine-cart level: initializes the keyboard view and the player with G as the start
 * key and enables cart movement. It then starts a coroutine that waits one frame, fades the camera
 * in, and subscribes a handler that records the latest pressed key.
 */
using System.Collections;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class MineLevel : Level
    {
        [SerializeField] private KeyboardVisualizer _keyboardVisualizer;
        [SerializeField] private MinePlayer _player;

        public override void Initialize(Keyboard keyboard)
        {
            _keyboardVisualizer.Initialize(keyboard, false);
            _player.Initialize(_keyboardVisualizer, KeyCode.G);
            _player.canMove = true;
            StartCoroutine(GameSequence());
        }

        IEnumerator GameSequence()
        {
            yield return null;

            CameraFader.Instance.SetBlack(false, true);

            Keyboard.Key key = null;
            _keyboardVisualizer.keyboard.OnKeyDown += (k) => key = k;

        }
    }
}
