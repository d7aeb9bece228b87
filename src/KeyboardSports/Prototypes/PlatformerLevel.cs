/*
 * Sets up the platformer level: initializes the keyboard view and the 2D player, and turns input
 * on. It then starts a coroutine that waits one frame, fades the camera in, and subscribes a
 * handler that records the latest pressed key.
 */
using System.Collections;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class PlatformerLevel : Level
    {
        [SerializeField] private KeyboardVisualizer _keyboardVisualizer;
        [SerializeField] private Player2D _player;

        public override void Initialize(Keyboard keyboard)
        {
            _keyboardVisualizer.Initialize(keyboard, true);

            _player.Initialize(_keyboardVisualizer);
            _player.IgnoreInput = false;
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
