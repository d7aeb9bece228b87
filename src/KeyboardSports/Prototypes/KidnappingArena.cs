using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class KidnappingArena : StagesLevel
    {
        [SerializeField]
        private Transform tipTransitionPoint = null;
        [SerializeField]
        private Animation tipTransitionAnim = null;
        [SerializeField]
        private Animation camTransitionAnim = null;

        public override void Initialize(Keyboard keyboard)
        {
            // Starts fully black with input locked; GameSequence opens the view and unlocks input
            // later.
            CameraFader.Instance.SetBlack(true, true);

            _player.IgnoreInput = true;
            base.Initialize(keyboard);
        }

        public void RunGameSequence()
        {
            StartCoroutine(GameSequence());
        }

        protected override IEnumerator GameSequence()
        {
            // Get the left single hallway connection
            KeyboardGraph.Node leftmostNode = null;
            float leftmostX = float.MaxValue;
            foreach (var kvp in _keyboardVisualizer.Graph.GetNodeFromKey(_connections[0].ExitVisualKey).adjacent)
            {
                var node = kvp.Key;
                float x = node.position.x;
                if (x < leftmostX)
                {
                    leftmostX = x;
                    leftmostNode = node;
                }
            }

            _player.Initialize(_keyboardVisualizer, _player.transform.position);

            // Waits a frame so the player's initialization settles before transitions start.
            yield return null;

            _automaticTransitionsCo = StartCoroutine(AutomaticTransitions());

            CameraFader.Instance.OpenEyes(1.5f, null);

            yield return new WaitForSeconds(1f);
            _player.IgnoreInput = false;

            // Loops until the player is both on that cell and last pressed the exit key; while the
            // exit key is held as last key the player is pulled toward the cell.
            while (Vector3.Distance(_player.transform.position, leftmostNode.position) > 0.01f ||
                _player.LastKey != _connections[0].ExitVisualKey.key)
            {
                if (_player.LastKey == _connections[0].ExitVisualKey.key)
                {
                    _player.Movement.MoveTo(leftmostNode.position, Time.deltaTime);
                }

                yield return null;
            }

            // Input is locked from here so the scripted walk to the tip point cannot be
            // interrupted.
            _player.IgnoreInput = true;
            _player.Movement.MoveTo(tipTransitionPoint.position, Time.deltaTime);
            yield return new WaitUntil(() => Vector3.Distance(tipTransitionPoint.position, _player.transform.position) < 0.01f);

            // Play tip down animation calling other character
            _player.Animator.CanChangeState = false;
            _player.Animator.SetWalkState(false);
            tipTransitionAnim.Play();
            camTransitionAnim.Play();

            // Hide key highlights so transition effect can be seen
            _keyboardVisualizer.shouldShowHighlight = false;
            StartCoroutine(_keyboardVisualizer.FadeKeys(_keyAlpha, 0, _keyFadeDuration));

            // Let the tip animation reach the characters hands
            yield return new WaitForSeconds(tipTransitionAnim.clip.averageDuration);

            // Call and execute next level
            StartCoroutine(_connections[0].Level.TransitionIn(_connections[0].EntryKey, false));
        }

        public override void RestartCleanup() { }
    }
}
