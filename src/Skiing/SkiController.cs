/*
 * Drives a skier toward a keyboard key target: each frame Update turns the target key's offset
 * into a steering direction and runs a small state machine (normal, ducking, jumping). It splits
 * motion in two: the root transform carries the forward scroll, and the character child carries
 * sideways steering and the player's forward/back nudges. Level code picks a starting speed
 * profile through the SetStart methods and assigns Target. OnCollision or OnEndTriggered sets a
 * flag, after which only the root keeps drifting. Initialize must run first, since it creates the
 * audio source and records the parent and local position that Reset restores.
 */
using UnityEngine;
using KeyboardSports;
using System;

namespace Skiing
{
    public class SkiController : AbstractPlayerMovement
    {
        /// <summary>
        /// Update returns at once only for cutscene; intro has no special case there, so it behaves
        /// like normal until the ducking logic overwrites it.
        /// </summary>
        public enum State 
        {
            intro,
            normal,
            ducking,
            jumping,
            cutscene
        }

        [SerializeField]
        AudioClip collisionSound;

        /// <summary>
        /// Bounds of the character's along-heading speed; currentSpeedNormalized picks a point
        /// between min and max.
        /// </summary>
        [SerializeField]
        floatRange speedRange;

        [SerializeField]
        public State currentState = State.cutscene;

        [SerializeField]
        private Transform character;

        [SerializeField]
        private float jumpHeight;

        [SerializeField]
        private float jumpGravity;

        [SerializeField]
        private float extraDownGravity;

        private bool isReadyToJump;

        public bool HasReachedEnd { get; set; }
        public bool HasCollided { get; set; }

        private float downTime;
        private float noKeyDownTime;
        private float jumpVelocity;
        private float characterBaseY;
        private float downTimeOnTargetButton;
        private float currentSpeedNormalized;
        private Vector3 startCharacterLocalPos;

        /// <summary>
        /// These scale the clamped target z input (−1..1), so with these defaults a full pull back
        /// moves the character at −10 units/s, against +5 at full forward.
        /// </summary>
        [SerializeField] private float zOnKeyboardSpeedForward = 5.0f;
        [SerializeField] private float zOnKeyboardSpeedBackward = 10.0f;
        [SerializeField] private float speedChangeSpeed = 10;
        [SerializeField] private float rotateSpeed = 210.0f;
        [SerializeField] private float forwardSlideForce = 3.0f;
        /// <summary>
        /// Replaces the input z in the steering vector, so the skier always leans downhill; with x
        /// = 0 the normalized direction is straight forward.
        /// </summary>
        [SerializeField] private float defaultForwardDirection = 0.4f;
        [SerializeField] private float slowDownWhenTurning = 0.35f;
        /// <summary>
        /// Floor on the turn-rate factor, so even a tiny sideways input turns the character at 0.12
        /// × rotateSpeed degrees per second.
        /// </summary>
        [SerializeField] private float minRotateDirection = 0.12f;

        private Vector3 targetDirection;
        private Vector3 sceneMovement;
        private Vector3 cameraVelocity;
        /// <summary>
        /// Stored with y flattened to 0 by both setters.
        /// </summary>
        private Vector3? targetPosition_xz;
        private Transform characterParent;
        private AudioSource audioSrc;
        private KeyboardVisualizer.VisualKey target;

        public event Action<Vector3, State, bool> OnSkiing;
        public event Action<float> OnTargetKeyChanged;
        public event Action<float> OnBreak;
        public event Action<float> OnJump;
        public event Action<float> OnLand;

        /// <summary>
        /// extraIntroSpeed multiplies forward speed and divides the speed-change rate; while
        /// slowDownExtraSpeed is set, Update eases it toward 1.2 at 1/introTime per second, so from
        /// 5 that takes (5 − 1.2) / 0.5 = 7.6 s.
        /// </summary>
        bool slowDownExtraSpeed = true;
        float extraIntroSpeed = 5f;
        float introTime = 2f;

        public override void Initialize(KeyboardVisualizer kv, KeyboardGraph levelGraph, KeyCode startKey = KeyCode.None)
        {
            // Created at runtime and reused by OnCollision; with no auto-play and no looping, the
            // clip sounds only on a collision.
            audioSrc = gameObject.AddComponent<AudioSource>();
            audioSrc.clip = collisionSound;
            audioSrc.playOnAwake = false;
            audioSrc.loop = false;
            // Remembered so Reset can re-parent the character after OnCollision detaches it.
            characterParent = character.parent;
            startCharacterLocalPos = character.localPosition;
            enabled = true;
        }

        public void SetStartOnHillSpeed()
        {
            // Reads extraIntroSpeed before resetting it, so with the default 5 the root starts
            // drifting at 2 units/s forward.
            sceneMovement = Vector3.forward * extraIntroSpeed * 0.4f;
            extraIntroSpeed = 5f;
            slowDownExtraSpeed = true;
        }

        public void SetStartAfterQWERTYSpeed()
        {
            // Small boost (1, drifting up to 1.2 in Update) for restarts at the checkpoint past
            // the tutorial.
            extraIntroSpeed = 1f;
            slowDownExtraSpeed = true;
        }


        public void SetStartAtCheckPointSpeed(bool instant)
        {
            // So that the control swap won't be so disorienting
            if (instant)
            {
                extraIntroSpeed = 1f;
                // Each tween step rewrites both extraIntroSpeed and sceneMovement, so the root's
                // forward drift is set directly instead of waiting for the SmoothDamp in Update.
                StartCoroutine(pTween.To(1f, extraIntroSpeed, 2.5f, delegate(float t)
                {
                    extraIntroSpeed = t;
                    sceneMovement = Vector3.forward * extraIntroSpeed * 0.42f;

                }));
            }
            // This tween takes over extraIntroSpeed; clearing slowDownExtraSpeed below stops
            // Update's MoveTowards from competing with it, and a later call skips this tween.
            if (slowDownExtraSpeed)
            {
                StartCoroutine(pTween.To(1f, extraIntroSpeed, 3f, delegate(float t)
                {
                    extraIntroSpeed = t;
                }));
            }
            slowDownExtraSpeed = false;
        }

        public void Update()
        {
            // Cutscene freezes all controller movement so scripted tweens can place the body.
            if (currentState == State.cutscene)
            {
                return;
            }

            // After a crash or finish the character stops steering, but the root keeps moving at
            // its last scene speed.
            if (HasCollided || HasReachedEnd)
            {
                transform.position += sceneMovement * Time.deltaTime;
                return;
            }

            if (slowDownExtraSpeed)
            {
                extraIntroSpeed = Mathf.MoveTowards(extraIntroSpeed, 1.2f, Time.deltaTime / introTime);
            }

            UpdateTargetDirectionBasedOnInput();
            // Input z is kept for the forward/back nudge below; the steering vector gets a fixed
            // downhill component instead.
            float wantedVerticalMovementDir = targetDirection.z;
            targetDirection.z = 0;
            targetDirection.z += defaultForwardDirection;

            const float minTargetDirForTurning = 0.5f;
            const float minDownTimeForDuckingState = 0.0f;
            // Holding the target key outside a jump counts as ducking; with a threshold of 0, any
            // frame with the key down switches state.
            if (target != null && target.key.isDown && currentState != State.jumping)
            {
                noKeyDownTime = 0;
                // Jump charge builds only while nearly centered: with z = 0.4 the magnitude stays
                // below 0.5 only when |x| < 0.3, i.e. within 1.8 units sideways; it caps at 1
                // after one second.
                if (targetDirection.magnitude < minTargetDirForTurning)
                {
                    downTimeOnTargetButton = Mathf.MoveTowards(downTimeOnTargetButton, 1, Time.deltaTime);
                }
                downTime += Time.deltaTime;
                if (downTime > minDownTimeForDuckingState)
                {
                    currentState = State.ducking;
                }
            }
            else if (currentState != State.jumping)
            {
                // Releasing the key after ducking may launch a jump; otherwise the state returns
                // to normal.
                UpdateNormalState();
            }
            else if (currentState == State.jumping)
            {
                UpdateJumpState();
            }

            // Normalized after the state logic, so listeners and the rotation below see a unit
            // vector; (0.5, 0, 0.4) becomes about (0.78, 0, 0.62).
            targetDirection.Normalize();
            if(OnSkiing != null)
            {
                OnSkiing(targetDirection, currentState, isReadyToJump);
            }

            const float minDirectionToSlowDown = 0.4f;
            // Target speed drops with sideways steering up to |x| = 0.4: with slowDownWhenTurning
            // 0.35 the floor is 1 − 0.4 × 0.35 = 0.86; a larger extraIntroSpeed makes the value
            // change more slowly.
            currentSpeedNormalized = Mathf.MoveTowards(
                currentSpeedNormalized,
                1.0f - Mathf.Clamp(Mathf.Abs(targetDirection.x), 0.0f, minDirectionToSlowDown) * slowDownWhenTurning,
                Time.deltaTime * speedChangeSpeed / extraIntroSpeed);

            // Turn rate in degrees per second grows with how sideways the heading is; with x =
            // 0.78 it is 210 × 0.78 ≈ 164.
            float updatedRotateSpeed = rotateSpeed * Mathf.Max(minRotateDirection, Mathf.Abs(targetDirection.x));
            character.rotation = Quaternion.RotateTowards(
                character.rotation,
                Quaternion.LookRotation(targetDirection, Vector3.up),
                Time.deltaTime * updatedRotateSpeed);

            float speed = speedRange.min + (speedRange.max - speedRange.min) * (currentSpeedNormalized);

            // The forward component feeds only the root's scene movement; the sideways component
            // moves the character itself.
            Vector3 playerMovement = character.forward * speed + Vector3.forward * forwardSlideForce;
            playerMovement.z *= extraIntroSpeed;

            Vector3 targetMovement = new Vector3(0, 0, playerMovement.z);
            // SmoothDamp with a 0.2 s smooth time and a top speed of 10 keeps the root's forward
            // speed from jumping when heading or extraIntroSpeed change; cameraVelocity carries
            // its state between frames.
            sceneMovement = Vector3.SmoothDamp(sceneMovement, targetMovement, ref cameraVelocity, 0.2f, 10f, Time.deltaTime);

            // The character's own z motion comes only from forward/back input, letting it shift
            // within the scrolling frame.
            playerMovement.z = 0;

            // If the player is holding forward for faster times
            if (wantedVerticalMovementDir > 0)
            {
                playerMovement.z += wantedVerticalMovementDir * (zOnKeyboardSpeedForward);
            }

            // If the player is holding back, for slower times
            else
            {
                playerMovement.z += wantedVerticalMovementDir * (zOnKeyboardSpeedBackward);

                // Braking events fire only for deliberate pulls back, beyond 0.3 of the clamped
                // input.
                const float minMagnitudeBackwardToPlayAnim = 0.3f;
                if (Mathf.Abs(wantedVerticalMovementDir) > minMagnitudeBackwardToPlayAnim && OnBreak != null)
                {
                    OnBreak(wantedVerticalMovementDir);
                }
            }

            character.position += playerMovement * Time.deltaTime;
            transform.position += sceneMovement * Time.deltaTime;
        }

        private void UpdateJumpState()
        {
            Vector3 pos = character.position;
            // Height changes by velocity × jumpHeight per second while gravity lowers velocity;
            // holding the key scales gravity by extraDownGravity, cutting the jump short.
            pos.y += jumpVelocity * jumpHeight * Time.deltaTime;

            float gravityScalar = (target.key.isDown) ? extraDownGravity : 1.0f;
            jumpVelocity -= jumpGravity * gravityScalar * Time.deltaTime;

            // Requiring a falling velocity keeps the take-off frame at base height from counting
            // as a landing; the timers reset so the next duck charges from zero.
            if (jumpVelocity < 0 && pos.y <= characterBaseY)
            {
                pos.y = characterBaseY;
                currentState = State.normal;
                downTimeOnTargetButton = 0;
                downTime = 0;

                if(OnLand != null)
                {
                    OnLand(Mathf.Abs(jumpVelocity));
                }
            }

            character.position = pos;
        }

        private void UpdateNormalState()
        {
            // A jump needs readiness, a prior ducking state and the key released; velocity is the
            // duck charge floored at 0.5, so it lies between 0.5 and 1.
            if (isReadyToJump && currentState == State.ducking && target != null && target.key.isDown == false)
            {
                const float minDownTimeForDuckingJump = 0.5f;
                Jump(Mathf.Max(minDownTimeForDuckingJump, downTimeOnTargetButton));
            }
            else
            {
                currentState = State.normal;
            }
        }

        private void Jump(float velocity)
        {
            currentState = State.jumping;
            jumpVelocity = velocity;
            if (OnJump != null)
            {
                OnJump(velocity);
            }
        }

        /// <summary>
        /// Maps the target's world offset to steering: 6 units sideways gives a full turn (3 units
        /// → 0.5), 0.2 units in z gives full forward/back (0.1 → 0.5), each clamped to −1..1.
        /// Without a target the previous direction stays.
        /// </summary>
        private void UpdateTargetDirectionBasedOnInput()
        {
            if (target != null)
            {
                targetDirection = Vector3.zero;

                const float minDirectionXMagnitude = 6.0f;
                const float minDirectionZMagnitude = 0.2f;
                Vector3 targetOffset = target.transform.position - character.position;
                targetDirection.x = Mathf.Clamp(targetOffset.x / minDirectionXMagnitude, -1, 1);
                targetDirection.z = Mathf.Clamp(targetOffset.z / minDirectionZMagnitude, -1, 1);
            }
        }

        /// <summary>
        /// The setter stores the value with y set to 0 and clears IsAtTarget; null clears the
        /// stored position.
        /// </summary>
        public Vector3? TargetPosition
        {
            get
            {
                return targetPosition_xz;
            }

            set
            {
                if (value != null)
                {
                    Vector3 pos = value.Value;
                    pos.y = 0;
                    IsAtTarget = false;
                    targetPosition_xz = pos;
                }
                else
                {
                    targetPosition_xz = null;
                }
            }
        }

        /// <summary>
        /// Setting a key fires OnTargetKeyChanged and records its flattened position; setting null
        /// only clears the key and keeps the last stored position.
        /// </summary>
        public override KeyboardVisualizer.VisualKey Target
        {
            get
            {
                return target;
            }

            set
            {
                if (value != null)
                {
                    Vector3 pos = value.transform.position;
                    pos.y = 0;

                    if(OnTargetKeyChanged != null)
                    {
                        OnTargetKeyChanged(1.0f);
                    }

                    IsAtTarget = false;
                    targetPosition_xz = pos;
                }

                target = value;
            }
        }

        /// <summary>
        /// Goes through TargetPosition, so the root lands at the key's x and z with y at 0.
        /// </summary>
        public override void WarpTo(KeyboardVisualizer.VisualKey vk)
        {
            TargetPosition = vk.transform.position;
            transform.position = TargetPosition.Value;
        }

        /// <summary>
        /// Undoes OnCollision's detach; state and speeds are left to the SetStart methods.
        /// </summary>
        public override void Reset()
        {
            HasCollided = false;
            HasReachedEnd = false;
            character.parent = characterParent;
            character.localPosition = startCharacterLocalPos;
        }

        public void OnCollision()
        {
            // The guard makes repeated collisions play the sound once; unparenting leaves the
            // character where it is while Update keeps moving the root.
            if (!HasCollided)
            {
                audioSrc.Play();
                character.parent = null;
                HasCollided = true;
            }
            
        }

        public void OnEndTriggered()
        {
            // Update then stops steering; SkiingLevel's sequence waits on this flag.
            HasReachedEnd = true;
        }
    }
}
