/*
 * Runs a hedge-maze stage with a rake trap. Each frame the game sequence checks whether the player
 * is inside the trap's radius. If so it takes away input, walks the player onto the trap, plays
 * the hit sounds and the trap effect, tips the body over with a tween and restarts the level.
 * Initialize places the cyprus props and their particles and remembers the trap's pose.
 * RestartCleanup uses that pose to swap in a fresh trap and gives the player back animation and
 * physics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class HedgeMazeLevel : StagesLevel
    {
        // The trap in the hierarchy
        [SerializeField] RakeTrap trap;

        [SerializeField] float fallDuration = 0.5f;
        [SerializeField] float fallAngle = 80f;

        [SerializeField] AnimationCurve faintCurve;

        [SerializeField] Transform playerBody;

        [SerializeField] Transform[] cyprusPositions;
        [SerializeField] Transform cyprusPrefab;
        [SerializeField] Transform cyprusParticlesPrefab;

        [SerializeField] RakeTrap rakePrefab;

        [Header("Audio")]
        [SerializeField] AudioClip sfxHitByRake;
        [SerializeField] List<AudioClip> sfxOnHitByRakeVoice;


        private Vector3 rakePos;
        private Quaternion rakeRot;

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);

            foreach (Transform c in cyprusPositions)
            {
                Instantiate(cyprusPrefab, c.position, c.rotation);
                Instantiate(cyprusParticlesPrefab, c.position, c.rotation);
            }

            // The trap's starting pose is kept so RestartCleanup can spawn a new trap in the same
            // place.
            rakePos = trap.transform.position;
            rakeRot = trap.transform.rotation;
        }

        protected override IEnumerator GameSequence()
        {
            yield return null;

            _automaticTransitionsCo = StartCoroutine(AutomaticTransitions());

            CameraFader.Instance.SetBlack(false, true);

            _player.IgnoreInput = false;

            while (true)
            {
                if (Vector3.Distance(_player.transform.position, trap.transform.position) < trap.TriggerRadius)
                {
                    _player.IgnoreInput = true;

                    //stop player
                    Vector3 target = trap.transform.position;
                    // Keeping the player's own height means only the horizontal position moves to
                    // the trap.
                    target.y = _player.transform.position.y;
                    _player.Movement.MoveTo(target, Time.deltaTime);
                    yield return new WaitUntil(() => !_player.Movement.IsMoving);

                    AudioManager.Instance.shortEffects.Play(sfxOnHitByRakeVoice, (s) =>
                    {
                        s.volume = 1f;
                    });

                    AudioManager.Instance.voices.Play(sfxOnHitByRakeVoice, (s) =>
                    {
                        s.spatialBlend = 0f;
                        s.volume = 1f;
                    });

                    yield return StartCoroutine(trap.TrapEffect());

                    // disable anim and rigidbody
                    _player.Animator.Anim.enabled = false;
                    // With the animator off, a kinematic rigidbody leaves the tween alone in
                    // control of the body.
                    _player.GetComponent<Rigidbody>().isKinematic = true;

                    // apply trap fall
                    Vector3 tipToTrap = trap.transform.position - _player.transform.position;
                    // An angle over 90 degrees means the trap is behind the player. Both branches
                    // turn the body along the player-trap line and choose the pitch sign so it
                    // falls away from the trap: facing away with positive pitch, or facing the
                    // trap with negative pitch.
                    float forwardAngle = Mathf.Abs(Vector3.Angle(tipToTrap, _player.transform.forward));

                    float fallSide;
                    Vector3 targetLookDir;
                    if (forwardAngle > 90f)
                    {
                        fallSide = 1f;
                        targetLookDir = -tipToTrap.normalized;
                    }
                    else
                    {
                        fallSide = -1f;
                        targetLookDir = tipToTrap.normalized;
                    }

                    Vector3 startRot = playerBody.eulerAngles;
                    Vector3 endRot = Quaternion.LookRotation(targetLookDir, Vector3.up).eulerAngles;
                    endRot.x = fallSide * fallAngle;

                    // faintCurve reshapes each tween value t before it blends the start and end
                    // euler angles over fallDuration.
                    yield return StartCoroutine(pTween.To(fallDuration, (t) =>
                    {
                        playerBody.eulerAngles = Vector3.Lerp(startRot, endRot, faintCurve.Evaluate(t));
                    }));

                    Restart();
                }

                yield return null;
            }
        }

        public override void RestartCleanup()
        {
            // The used trap is destroyed rather than reset, and the trap field then points to the
            // new instance.
            Destroy(trap.gameObject);
            trap = Instantiate(rakePrefab, rakePos, rakeRot);

            _player.Animator.Anim.enabled = true;
            _player.GetComponent<Rigidbody>().isKinematic = false;
        }
    }
}
