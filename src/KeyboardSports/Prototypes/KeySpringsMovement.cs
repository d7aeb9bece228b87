/*
 * Drives a character that bounces across spring keycaps, meaning objects whose attached rigidbody
 * is tagged "KeySpring". MoveTo records a target position and the time of the press. While the
 * character touches such a key, a press within timingTolerance launches a ballistic jump toward
 * the key nearest a capped horizontal goal and builds impulseLevel; without a recent press,
 * impulseLevel decays. Update chooses an animation from a short downward ray and the vertical
 * velocity, and while airborne it turns the body toward the last launch direction. Initialize must
 * run first to set Ready.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    [RequireComponent(typeof(Rigidbody))]
    public class KeySpringsMovement : WalkMovement
    {
        [Range(0.1f, 10.0f)]
        public float runSpeed = 5.0f;
        [Range(01f, 5000.0f)]
        public float RotationVel = 1000f;

        [SerializeField]
        private float jumpForce = 20.0f;
        [SerializeField]
        private float wakeUpRaycastRange = 0.5f;
        [SerializeField]
        private float readyJumpRaycastRange = 0.2f;
        [SerializeField]
        private float timingTolerance = 0.2f;
        [SerializeField]
        private float jumpAnimChangeSpeed = 0.2f;
        [SerializeField]
        private float timeToMaxJumpAnim = 0.5f;
        [SerializeField]
        private float timeBeforeIdle = 0.5f;
        [SerializeField]
        private float impulseDecay = 0.1f;
        [SerializeField]
        private float impulseGrowth = 0.5f;
        [SerializeField]
        private float maxHorizontalTravel = 5.0f;
        [SerializeField]
        private float maxReadyJumpTime = 0.5f;

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Transform raycastOrigin;

        protected float _fallVelocity;
        private Rigidbody _rigidbody;
        private Vector3 _target;
        public bool Ready = false;
        private bool collision;
        private float jumpState = 0;
        public float impulseLevel;
        [SerializeField]
        private AnimationCurve xzJump;
        [SerializeField]
        private Transform rotatingBody;
        [SerializeField]
        private AnimationCurve impulseLossWithHorizontalTravel;

        /// <summary>
        /// Timestamps start at negative infinity so that the first timing checks read as long ago.
        /// </summary>
        private float keyContactTime = float.NegativeInfinity;

        private float lastKeyPressTime = float.NegativeInfinity;
        private float timeSinceLastJump = float.PositiveInfinity;

        private Vector3 lookDir = Vector3.back;
        private KeyboardVisualizer keyboardVisualizer;
        private Vector3 xzVel = Vector3.zero;
        private float timeOnReadyJump = 0;

        /// <summary>
        /// Reset to true on each exit from a key and set to false by a jump, so idling and decay
        /// apply only to touches that did not launch.
        /// </summary>
        private bool touchedKeyWithoutJumping = true;
        private float keyExitTime = float.NegativeInfinity;
        private bool touching;
        private string[] animations = { "Idle", "ReadyJump", "Jump", "Fall" };
        protected Vector3 Up
        {
            get { return Vector3.up; }
        }

        public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyboardVisualizer.VisualKey startKey, Vector3 forward)
        {
            Initialize(keyboardVisualizer, startKey.transform.position, forward);
        }

        public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPosition, Vector3 forward)
        {
            _rigidbody = GetComponent<Rigidbody>();
            Teleport(startPosition, forward);
            impulseLevel = 0;
            this.keyboardVisualizer = keyboardVisualizer;
            Ready = true;
        }

        public override void MoveTo(KeyboardVisualizer.VisualKey vk, float deltaTime)
        {
            MoveTo(vk.transform.position, deltaTime);
        }

        public override void MoveTo(Vector3 pos, float deltaTime)
        {
            if (collision) { return; }
            _target = pos;
            // The press time drives both the ReadyJump animation window and the jump timing window
            // in OnCollisionStay.
            lastKeyPressTime = Time.time;
        }

        public virtual void FixedUpdate()
        {
            if (!Ready) { return; }
            RaycastHit hitInfo;
            if (Physics.Raycast(raycastOrigin.position, Vector3.down, out hitInfo, wakeUpRaycastRange))
            {
                if (hitInfo.collider.attachedRigidbody != null)
                {
                    // Wakes the rigidbody just below so that a resting key spring keeps reacting
                    // to the character.
                    hitInfo.collider.attachedRigidbody.WakeUp();
                }
            }
        }

        public void Update()
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("ReadyJump") || animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                timeOnReadyJump += Time.deltaTime;
            }
            else
            {
                timeOnReadyJump = 0;
            }

            RaycastHit hitInfo;
            // Within readyJumpRaycastRange of a KeySpring body, a press newer than
            // maxReadyJumpTime shows ReadyJump and otherwise Idle. In the air, a vertical speed
            // between -0.1 and 0.1 leaves the current animation unchanged.
            if (Physics.Raycast(raycastOrigin.position, Vector3.down, out hitInfo, readyJumpRaycastRange) && hitInfo.collider.attachedRigidbody != null && hitInfo.collider.attachedRigidbody.gameObject.tag == "KeySpring")
            {
                if (Time.time - lastKeyPressTime < maxReadyJumpTime)
                {
                    SetAnimation("ReadyJump");
                }
                else
                {
                    SetAnimation("Idle");
                }
            }
            else
            {
                if (_rigidbody.velocity.y > .1f)
                {
                    SetAnimation("Jump");
                }
                else if (_rigidbody.velocity.y < -.1f)
                {
                    SetAnimation("Fall");
                }
            }

            if (!touching)
            {
                
                // Turns the body only while off a key, toward the direction chosen at the last
                // exit.
                rotatingBody.rotation = Quaternion.RotateTowards(rotatingBody.rotation, Quaternion.LookRotation(lookDir, Vector3.up), RotationVel * Time.deltaTime);
            }
        }

        public override void Teleport(KeyboardVisualizer.VisualKey vk, Vector3 lookDir)
        {
            Teleport(vk.transform.position, lookDir);
        }

        public override void Teleport(Vector3 position, Vector3 lookDir)
        {
            _rigidbody.MovePosition(position);
            _rigidbody.MoveRotation(Quaternion.LookRotation(lookDir, Up));
            IsMoving = false;
        }
        
        public override void LookTowards(Vector3 forward, float deltaTime, bool instant = false)
        {
            if (forward.sqrMagnitude > EPSILON)
            {
                // Removes the vertical part of the direction, and falls back to the current
                // forward when the input is nearly vertical.
                Vector3 sanitizedTarget = forward - Vector3.Dot(forward, Up) * Up;
                if (sanitizedTarget.sqrMagnitude < EPSILON)
                {
                    sanitizedTarget = transform.forward;
                }
                sanitizedTarget = sanitizedTarget.normalized;
                Quaternion targetRotation = Quaternion.LookRotation(sanitizedTarget, Up);
                if (instant)
                {
                    transform.rotation = targetRotation;
                }
                else
                {
                    // The time is the angle divided by RotationVel, in seconds. Example: 90
                    // degrees at 1000 takes 0.09 s, so a 0.02 step lerps about 22% of the way.
                    float time = Mathf.Abs(Vector3.Angle(transform.forward, forward)) / RotationVel;
                    Quaternion finalRotation = Quaternion.Lerp(transform.rotation, targetRotation, deltaTime / time);
                    transform.rotation = finalRotation;
                }
            }
        }

        protected virtual void MoveStraight(Vector3 pos, float deltaTime)
        {
            Vector3 dir = pos - _rigidbody.position;
            float mag = dir.magnitude;
            _target = pos;
            if (mag < EPSILON)
            {
                IsMoving = false;
                _rigidbody.velocity = Vector3.zero;
                return;
            }
            else
            {
                IsMoving = true;
            }
            LookTowards(dir, deltaTime);
            // Same cap as walking: no faster than runSpeed, and no farther than the remaining
            // distance in one step.
            float rigidBodyVel = Mathf.Min(runSpeed, mag / deltaTime);
            _rigidbody.velocity = dir.normalized * rigidBodyVel;
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (Ready && collision.collider.attachedRigidbody != null && collision.collider.attachedRigidbody.gameObject.tag == "KeySpring")
            {
                touching = true;
                keyContactTime = Time.time;
                // On landing, horizontal velocity is dropped and vertical velocity kept.
                _rigidbody.velocity = _rigidbody.velocity.y * Vector3.up;
            }
        }

        private void OnCollisionStay(Collision collision)
        {
            if (Ready && collision.collider.attachedRigidbody != null && collision.collider.attachedRigidbody.gameObject.tag == "KeySpring")
            {
                float timeFromPressToTouch = Time.time - lastKeyPressTime;
                float timeFromTouchToStay = Time.time - keyContactTime;
                // OnCollisionStay fires every physics step of the contact, so a press up to
                // timingTolerance seconds old launches on each step while it stays recent.
                if (timeFromPressToTouch < timingTolerance)
                {
                    // Example: impulseLevel 0 with impulseGrowth 0.5 and a 0.02 step lerps 1%
                    // toward 1, giving 0.01 and a vertical speed of 0.01 × jumpForce.
                    impulseLevel = Mathf.Lerp(impulseLevel, 1.0f, impulseGrowth * Time.fixedDeltaTime);
                    touchedKeyWithoutJumping = false;
                    float yVel = impulseLevel * jumpForce;

                    Vector3 desiredDirection = _target - transform.position;
                    desiredDirection.y = 0;
                    // Horizontal travel is the smaller of the distance to the target and
                    // maxHorizontalTravel scaled by xzJump at the current impulse.
                    float horizontalTravel = Mathf.Min(desiredDirection.magnitude, maxHorizontalTravel * xzJump.Evaluate(impulseLevel));
                    desiredDirection.Normalize();
                    Vector3 desiredPosition = transform.position + desiredDirection * horizontalTravel;

                    // Snaps the landing point to the key closest to the capped goal.
                    var vk = keyboardVisualizer.GetClosestKey(desiredPosition);
                    Vector3 destinationDif = vk.transform.position - transform.position;
                    destinationDif.y = 0;
                    // Flight time for a launch and landing at the same height. Example: yVel 10
                    // and gravity -9.81 give about 2.04 s, so a 2-unit hop needs about 0.98 units
                    // per second horizontally.
                    float jumpTime = 2 * yVel / Mathf.Abs(Physics.gravity.y);
                    xzVel = destinationDif / (jumpTime);
                    _rigidbody.velocity = xzVel + yVel * Vector3.up;
                    // Example: a curve value of 0.25 at this distance over maxHorizontalTravel
                    // leaves 75% of the impulse.
                    impulseLevel = impulseLevel * (1-impulseLossWithHorizontalTravel.Evaluate(destinationDif.magnitude / maxHorizontalTravel));
                }
                else if(touchedKeyWithoutJumping && timeFromTouchToStay > timingTolerance)
                {
                    SetAnimation("Idle");
                    impulseLevel = Mathf.Lerp(impulseLevel,0, impulseDecay * Time.fixedDeltaTime);
                }
            }
        }

        private void OnCollisionExit(Collision collision)
        {
            if (Ready && collision.collider.attachedRigidbody != null && collision.collider.attachedRigidbody.gameObject.tag == "KeySpring")
            {
                touching = false;
                touchedKeyWithoutJumping = true;
                keyExitTime = Time.time;
                Vector3 v = _rigidbody.velocity;
                v.y = 0;
                if (v.magnitude > .1f)
                {
                    // Horizontal speed above 0.1 sets the airborne facing to the travel direction;
                    // otherwise the character faces back.
                    lookDir = v.normalized;
                }
                else
                {
                    lookDir = Vector3.back;
                }
            }
        }

        public override void Stop()
        {
            IsMoving = false;
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
        }

        private void SetAnimation(string name)
        {
            // Exactly the named bool is set true and the other three false; a name outside the
            // list clears all four.
            foreach (var a in animations)
            {
                if (name == a)
                {
                    animator.SetBool(a, true);
                }
                else
                {
                    animator.SetBool(a, false);                    
                }
            }
        }

        private void OnDrawGizmos()
        {
            if (raycastOrigin != null)
            {
                Gizmos.color = Color.blue;
                // Shows the ready-jump ray in the editor, at the same length that Update tests.
                Gizmos.DrawLine(raycastOrigin.position, raycastOrigin.position + Vector3.down * readyJumpRaycastRange);
            }
        }
    }

}
