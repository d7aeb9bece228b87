/*
 * Runs a stage in which a giraffe car drives along the keyboard toward the player. A coroutine
 * resets the giraffe at its spawn point one frame after initialization and after each restart, and
 * GameSequence waits for the giraffeReady flag it sets. On the first attempt the car starts at
 * once; on later attempts a speech bubble warns the player first. Two watcher coroutines race:
 * crossing the crouch line stops the sequence, while targeting a key past the run-over line
 * retimes the car.
 */
using System.Collections;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class GiraffeCarLevel : StagesLevel
    {
        [SerializeField] Opponent giraffeCar;
        [SerializeField] Transform giraffeSpawnPoint;
        [SerializeField] float giraffeWaitTime = 1f;
        [SerializeField] float giraffeSpeed = 3f;

        [SerializeField] SpeechBubble speech;
        [SerializeField, Multiline]
        string duckText;

        [SerializeField] AnimationCurve slowDownCurve;

        //When to start slowing down
        [SerializeField] Transform runOverPlayerLine;
        //When to disable crouching
        [SerializeField] Transform disableCrouchLine;

        //Disablable coroutines
        private Coroutine endStageCo;
        private Coroutine preventSkippingCo;

        private bool isFirstTime = true;
        private bool giraffeReady = false;

        public override void Initialize(Keyboard keyboard)
        {
            speech.Initialize();
            base.Initialize(keyboard);

            StartCoroutine(InitializeGiraffe());

        }

        protected override IEnumerator GameSequence()
        {
            StartCoroutine(EndStage());

            //Wait for the giraffe to be in place
            yield return new WaitUntil(() => giraffeReady);

            //This stops automatic transitions that impede on stage progress
            if (_automaticTransitionsCo != null)
            {
                StopCoroutine(_automaticTransitionsCo);
            }

            _automaticTransitionsCo = StartCoroutine(AutomaticTransitions());

            _playerKillable = (_player.GetComponent<Killable>());
            if(_playerKillable != null)
            {
                // OnKill is cleared before subscribing so repeated attempts do not stack several
                // Restart handlers.
                _playerKillable.OnKill = null;
                _playerKillable.OnKill += Restart;
            }

            CameraFader.Instance.SetBlack(false, true);

            _player.LastKey = null;

            _player.CanCrouch = true;
            _player.IgnoreInput = false;

            preventSkippingCo = StartCoroutine(PreventSkipping());

            // isFirstTime turns false only in RestartCleanup, so the warning speech plays from the
            // second attempt on.
            if (isFirstTime)
            {
                giraffeCar.rigid.velocity = giraffeCar.transform.forward * giraffeSpeed;
            }
            else
            {
                speech.Say(duckText, autoClose: false, time: 2.5f);
                yield return new WaitForSeconds(giraffeWaitTime);

                //Terminate the speech bubble
                speech.StopAndClear();

                // Wait for it to hide
                yield return new WaitUntil(() => speech.IsDoneHiding);

                giraffeCar.rigid.velocity = giraffeCar.transform.forward * giraffeSpeed;
            }
        }


        /// <summary>
        /// Waits one frame, then puts the giraffe back on its spawn pose. It stops the giraffe
        /// through both its rigidbody and its StraightOpponent speed, and only then raises
        /// giraffeReady for GameSequence.
        /// </summary>
        private IEnumerator InitializeGiraffe()
        {
            yield return null;

            giraffeCar.transform.position = giraffeSpawnPoint.position;
            giraffeCar.transform.rotation = giraffeSpawnPoint.rotation;


            giraffeCar.Initialize(giraffeSpawnPoint.position, _keyboardVisualizer, _player);

            giraffeCar.rigid.velocity = Vector3.zero;

            StraightOpponent vroomdon = giraffeCar.GetComponent<StraightOpponent>();
            vroomdon.Speed = 0f;

            giraffeReady = true;
        }

        /// <summary>
        /// Once the player's x passes the crouch line, crouching is switched off and both the game
        /// sequence and the skip watcher are stopped.
        /// </summary>
        private IEnumerator EndStage()
        {
            yield return new WaitUntil(() => _player.transform.position.x > disableCrouchLine.position.x);

            _player.CanCrouch = false;

            if (_gameSequenceCo != null) StopCoroutine(_gameSequenceCo);

            if (preventSkippingCo != null) StopCoroutine(preventSkippingCo);

        }

        /// <summary>
        /// Fires when the key the player last aimed at lies past the run-over line on x. The game
        /// sequence is stopped so it cannot later set the car's velocity again. The wait for
        /// nonzero player speed keeps RunPlayerOver from dividing by zero.
        /// </summary>
        private IEnumerator PreventSkipping()
        {

            yield return new WaitUntil(() => _player.LastKey != null &&
                                                _keyboardVisualizer.VisualKeyLookup[_player.LastKey].transform.position.x > runOverPlayerLine.position.x);

            if (_gameSequenceCo != null) StopCoroutine(_gameSequenceCo);

            speech.StopAndClear();

            // The player only starts moving toward the targeted key after it is set.
            yield return new WaitUntil(() => _player.GetComponent<Rigidbody>().velocity.sqrMagnitude > 0f);

            RunPlayerOver();

        }

        /// <summary>
        /// Times the car to reach the first connection's exit key together with the player.
        /// exitTime is the player's distance to that key divided by its current speed, and the
        /// car's speed is its own distance divided by that time. A player 6 units away at 3 units/s
        /// gives 2 s, so a car 10 units away gets 5 units/s.
        /// </summary>
        private void RunPlayerOver()
        {
            float exitTime = (_connections[0].ExitVisualKey.transform.position - _player.transform.position).magnitude /
                                _player.GetComponent<Rigidbody>().velocity.magnitude;

            float giraffeVelocity = (_connections[0].ExitVisualKey.transform.position - giraffeCar.transform.position).magnitude / exitTime;

            giraffeCar.rigid.velocity = giraffeCar.transform.forward * giraffeVelocity;
        }

        /// <summary>
        /// Drops the Restart handler and marks later attempts as repeats. It clears giraffeReady so
        /// the next GameSequence waits for the fresh InitializeGiraffe run.
        /// </summary>
        public override void RestartCleanup()
        {
            _playerKillable.OnKill -= Restart;

            isFirstTime = false;

            giraffeReady = false;

            if (endStageCo != null) StopCoroutine(endStageCo);

            if (preventSkippingCo != null) StopCoroutine(preventSkippingCo);

            StartCoroutine(InitializeGiraffe());
        }

        /// <summary>
        /// Editor lines, 20 units long along z, mark the run-over line in red and the crouch line
        /// in blue.
        /// </summary>
        private void OnDrawGizmos()
        {
            Vector3 lineStart = runOverPlayerLine.position + Vector3.forward * 10f;
            Vector3 lineEnd = runOverPlayerLine.position - Vector3.forward * 10f;

            Gizmos.color = Color.red;
            Gizmos.DrawLine(lineStart, lineEnd);

            lineStart = disableCrouchLine.position + Vector3.forward * 10f;
            lineEnd = disableCrouchLine.position - Vector3.forward * 10f;

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(lineStart, lineEnd);
        }
    }
}
