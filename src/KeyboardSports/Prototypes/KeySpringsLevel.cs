/*
 * Builds a keyboard level in which every visual key gets its own spring-mounted keycap, then
 * starts the player on the key closest to where it stands and enables its input and animation
 * changes. Initialize starts a coroutine that waits one frame, clears the camera fade and
 * subscribes to the keyboard's key-down event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class KeySpringsLevel : Level
    {
        [SerializeField]
        private KeyboardVisualizer _keyboardVisualizer;
        [SerializeField]
        private WalkPlayer _player;
        [SerializeField]
        private KeySpring keycapPrefab;
        [SerializeField]
        private Rigidbody keycapConnectedBody;
        [SerializeField]
        private float keycapYOffset;

        #region Initializing
        public override void Initialize(Keyboard keyboard)
        {
            _keyboardVisualizer.Initialize(keyboard, true);
            SetupKeySprings();
            _player.Initialize(_keyboardVisualizer, _keyboardVisualizer.GetClosestKey(_player.transform.position).transform.position);
            _player.IgnoreInput = false;
            var playerAnimator = _player.Animator;
            playerAnimator.CanChangeState = true;
            StartCoroutine(GameSequence());
        }

        private void SetupKeySprings()
        {
            foreach (var visualKey in _keyboardVisualizer.allKeys)
            {
                // Each keycap is raised by keycapYOffset above its key, sized to the key's
                // widthValue and tied by its SpringJoint to the one shared connectedBody.
                var spring = Instantiate(keycapPrefab, visualKey.transform.position + Vector3.up * keycapYOffset, Quaternion.identity);
                spring.SetScale(visualKey.key.widthValue);
                spring.GetComponent<SpringJoint>().connectedBody = keycapConnectedBody;
            }
        }
        #endregion

        IEnumerator GameSequence()
        {
            yield return null;
            CameraFader.Instance.SetBlack(false, true);

            Keyboard.Key key = null;
            _keyboardVisualizer.keyboard.OnKeyDown += (Keyboard.Key k) => { key = k; };
        }
    }
}
