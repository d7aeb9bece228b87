/*
 * Animates a player that always runs toward +x. In LateUpdate it eases the walk clip's speed
 * toward a value picked from the rigidbody's x velocity and turns a chosen transform toward a
 * forward-clamped heading. It also plays quick footstep sounds at a rate tied to that speed. Once
 * canChangeState is set, an idle state is turned back into walking on the next frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace KeyboardSports
{
    [RequireComponent(typeof(Animation))]
    public class PlayerFakeSportsAnimator : AbstractPlayerAnimator
    {
        [HideInInspector]
        public bool canChangeState;

        private enum State
        {
            walking,
            idle,
        }

        /// <summary>
        /// The transform that gets rotated; Initialize falls back to this object's own transform
        /// when none is set.
        /// </summary>
        [SerializeField]
        private Transform target;

        [SerializeField]
        private AnimationClip idle, walk;

        private Player player;
        private AbstractPlayerMovement movement;

        [SerializeField]
        private Animation anim;

        State state = State.idle;

        [SerializeField] private List<AudioClip> runClips;

        float nextRunSfx;

        public override void Initialize(Player player)
        {
            if (target == null)
            {
                target = transform;
            }

            this.player = player;
            movement = player.movement;
            anim.Play(idle.name, PlayMode.StopAll);
            state = State.idle;
        }

        public void SetIdleState()
        {
            anim.CrossFade(idle.name, 0.2f);
            currentAnimSpeed = 0f;
            anim[walk.name].speed = currentAnimSpeed;
            state = State.idle;
        }

        public void SetWalkState()
        {
            anim.CrossFade(walk.name, 0.1f);
            state = State.walking;
        }

        /// <summary>
        /// Playback speed of the walk clip, eased each LateUpdate and zeroed by SetIdleState.
        /// </summary>
        float currentAnimSpeed;

        public void LookTowards(Vector3 dir)
        {
            if (dir.magnitude > 0.01f)
            {
                target.rotation = Quaternion.RotateTowards(target.rotation, Quaternion.LookRotation(dir.normalized), Time.deltaTime * 600f);
            }
        }

        private void LateUpdate()
        {
            float targetSpeed = 2f;

            if (player != null && player.movement.Target != null && canChangeState)
            {
                var dir = player.rigid.velocity;
                // Moving backward slows the clip to 1.5, and moving forward faster than 0.5 speeds
                // it to 3; anything in between keeps 2.
                if (dir.x < 0f)
                {
                    targetSpeed = 1.5f;
                }
                if (dir.x > 0.5f)
                {
                    targetSpeed = 3f;
                }

                // The heading never points backward: a velocity of (-2, 0, 3) becomes (0.9, 0,
                // 0.5).
                dir.x = Mathf.Max(0.9f, dir.x);
                dir.z = Mathf.Clamp(dir.z, -0.5f, 0.5f);
                dir.y = 0;

                LookTowards(dir.normalized);
            }

            if (player != null && player.movement.IsAtTarget)
            {
                targetSpeed = 2f;
                LookTowards(Vector3.right);
            }

            if (canChangeState && state == State.idle)
            {
                SetWalkState();
            }

            // Speed changes by at most 2 per second, so going from 0 to 3 takes 1.5 seconds.
            currentAnimSpeed = Mathf.MoveTowards(currentAnimSpeed, targetSpeed, Time.deltaTime * 2f);
            anim[walk.name].speed = currentAnimSpeed;

            if (state == State.walking && Time.time > nextRunSfx)
            {
                AudioManager.Instance.shortEffects.Play(runClips, (s) =>
                {
                    s.volume = Random.Range(0.03f, 0.04f);
                    s.pitch = Random.Range(1.5f, 1.7f);
                });
                // Dividing by currentAnimSpeed makes footsteps come faster as the clip speeds up.
                nextRunSfx = Time.time + Random.Range(0.140f, 0.018f) / currentAnimSpeed;
            }
        }
    }
}
