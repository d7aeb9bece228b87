/*
 * Plays idle, walk, sit and fall clips on a legacy Animation component, switching between idle and
 * walk by whether movement has reached its target. It turns the model toward the horizontal move
 * direction. It also plays alternating footstep sounds, timed both by the walk clip's progress and
 * by a minimum delay. Initialize copies movement from the player, caches its rigidbody and starts
 * idle.
 */
using UnityEngine;
using System.Collections.Generic;

namespace KeyboardSports
{
    [RequireComponent(typeof(Animation))]
    public class PlayerAnimator : AbstractPlayerAnimator
    {
        public enum State
        {
            walking,
            idle,
            sitting,
            falling
        }

        /// <summary>
        /// Set from outside; while it is false, Update neither rotates the model nor switches
        /// between idle and walk.
        /// </summary>
        [HideInInspector]
        public bool canChangeState;

        [SerializeField]
        private AnimationClip idle, walk, sit, fall;

        private Player player;
        public AbstractPlayerMovement movement;
        public Animation anim;

        State state = State.idle;


        public bool ResetVelocityOnIdle;

        [SerializeField] private List<AudioClip> runClips;
        [SerializeField] public bool shouldPlayWalkSfx = true;

        /// <summary>
        /// Normalized time of the walk clip that the next footstep waits for; nextRunSfxTime is the
        /// game time it also waits for.
        /// </summary>
        float nextRunSfx;
        private Rigidbody _rigidbody;
        private bool isLeftFoot;
        private float nextRunSfxTime;

        public override void Initialize(Player player)
        {
            this.player = player;
            movement = player.movement;
            anim.Play(idle.name, PlayMode.StopAll);
            state = State.idle;
            _rigidbody = player.gameObject.GetComponent<Rigidbody>();
        }

        public void SetIdleState()
        {
            if (state == State.walking)
            {
                // Leaving a walk plays one quieter closing footstep, pitched 0.2 higher when the
                // last step was the left foot.
                AudioManager.Instance.shortEffects.Play(runClips, (s) =>
                {
                    s.volume = Random.Range(0.04f, 0.045f);
                    s.pitch = Random.Range(0.9f, 1.0f) + (isLeftFoot ? 0.2f : 0f);
                });
            }


            anim.CrossFade(idle.name, 0.2f);
            // Restores the walk clip's speed, which SetWalkState scales by run speed.
            anim[walk.name].speed = 1f;
            state = State.idle;

            if (ResetVelocityOnIdle && _rigidbody != null)
            {
                _rigidbody.velocity = Vector3.zero;
            }
        }

        public void SetFallingState(bool instant = false, float time = 0.5f)
        {
            if (instant)
                anim.Play(fall.name);
            else
                anim.CrossFade(fall.name, time);
            anim[fall.name].speed = 1f;
            state = State.falling;
        }

        public void SetUpState(bool instant = false)
        {
            if (instant)
                anim.Play(sit.name);
            else
                anim.CrossFade(sit.name, 0.5f);
            anim[sit.name].speed = 1f;
            state = State.sitting;
        }

        public void SetWalkState(float crossfade = 0.1f)
        {
            anim.CrossFade(walk.name, crossfade);
            // Walk playback follows run speed: a runSpeed of 5 plays the clip at 1.5 times.
            anim[walk.name].speed = 0.3f * movement.runSpeed;
            state = State.walking;
            // Resetting to 0 lets the first footstep play as soon as the 0.2 second delay allows.
            nextRunSfx = 0;
        }

        public void LookTowards(Vector3 dir, bool instant = false)
        {
            // Very short directions are skipped, so a near-zero vector never reaches LookRotation.
            if (dir.magnitude > 0.01f)
            {
                if (instant)
                {
                    transform.rotation = Quaternion.LookRotation(dir.normalized);
                }
                else
                {
                    // Turns at most 800 degrees per second.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir.normalized), Time.deltaTime * 800f);
                }
            }
        }

        public State GetState()
        {
            return state;
        }

        private void Update()
        {
            // A sqrMagnitude above 0.1 means a speed above about 0.32.
            if (player != null && movement.MoveDir.sqrMagnitude > 0.1f && canChangeState)
            {
                Vector3 dir = movement.MoveDir;
                dir.y = 0;
                LookTowards(dir);
            }

            var currentAnim = anim[walk.name];

            if (canChangeState)
            {
                if (movement.IsAtTarget && state != State.idle)
                {
                    SetIdleState();
                }

                if (!movement.IsAtTarget && state == State.idle)
                {
                    SetWalkState();
                }
            }

            if (shouldPlayWalkSfx)
            {
                var sfxDelay = 0.2f;
                // play
                if (state == State.walking && currentAnim.normalizedTime > nextRunSfx &&
                    Time.time > nextRunSfxTime)
                {
                    isLeftFoot = !isLeftFoot;
                    nextRunSfxTime = Time.time + sfxDelay;
                    AudioManager.Instance.shortEffects.Play(runClips, (s) =>
                    {
                        s.volume = Random.Range(0.12f, 0.16f);
                        // Pitch lands between 1.25 and 1.35 on the right foot and between 1.45 and
                        // 1.55 on the left.
                        s.pitch = +0.3f + Random.Range(0.95f, 1.05f) + (isLeftFoot ? 0.2f : 0f);
                    });

                    // The next step waits a quarter of the clip. A step at 0.6 schedules 0.85,
                    // while one at 0.8 gives 1.05, which wraps to 0, so only the time delay holds
                    // it back.
                    nextRunSfx = currentAnim.normalizedTime + 0.25f;

                    if (nextRunSfx >= 1f)
                    {
                        nextRunSfx = 0f;
                    }
                }
            }
        }
    }
}
