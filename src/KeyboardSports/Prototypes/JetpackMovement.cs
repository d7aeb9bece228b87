/*
 * Moves a keyboard-driven character in one of two modes, walking or flying by jetpack. OnKeyDown
 * stores the pressed key's position as the target and picks the mode: walking when ground rays hit
 * and the key sits less than 0.2 above the character, jetpack otherwise. FixedUpdate steers the
 * rigidbody toward that target and then adds its own gravity. Update turns rotationBody to suit
 * the mode and eases the flame scales toward a target that key presses and releases set.
 * Initialize must run first, because until it sets Ready both update loops return at once.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class JetpackMovement : Movement2D
    {
        public enum JetpackState
        {
            walking,
            jetpack
        }

        [Header("Walking")]
        [Range(0.1f, 10.0f)]
        public float runSpeed = 5.0f;

        [Header("Jetpack")]
        [SerializeField]
        private float maxJetpackVel = 20;
        [SerializeField]
        private float gravity = 9.8f;
        [SerializeField]
        private Transform[] groundingRaycastOrigins;
        [SerializeField]
        private float groundingRaycastRange;

        [Header("Animation")]
        [Range(01f, 5000.0f)]
        public float RotationVel = 1000f;
        [Range(0f, 1f)]
        [SerializeField]
        private float lookDirBiasToFront;
        [SerializeField]
        private AnimationCurve readyJumpLookDir;
        [SerializeField]
        private Transform rotationBody;
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private PlatformerCamera camFollow;
        [SerializeField]
        private Transform[] jetpackFlames;
        [SerializeField]
        private Vector3 jetpackFlameOffScale;
        [SerializeField]
        private float jetpackFlameChangeSpeed;
        [SerializeField]
        private AnimationCurve rotationSmoothing;


        /// <summary>
        /// Scale that every flame eases toward in Update: full size after a jetpack key press, and
        /// jetpackFlameOffScale after any key release or Initialize.
        /// </summary>
        private Vector3 flameTargetScale;

        public bool Ready = false;
        public JetpackState state;

        private Vector3 lookDirTarget;
        /// <summary>
        /// Most recently pressed key, or null once that key is released; jetpack thrust and the
        /// jetpack turn toward the target both need it non-null.
        /// </summary>
        private Keyboard.Key lastKeyHeld;

        private Rigidbody rigidbody;
        private KeyboardVisualizer keyboardVisualizer;
        /// <summary>
        /// World position of the last pressed key, not shifted by KeyCenterTo2DSpace.
        /// </summary>
        private Vector3 target;

        private bool canLookTowardsFront = true;

        protected Vector3 Up
        {
            get { return Vector3.up; }
        }

        /// <summary>
        /// Shifts a key's center by 0.5 on z. Teleports by key and the walking goal both use this
        /// offset position.
        /// </summary>
        private Vector3 KeyCenterTo2DSpace(Vector3 pos)
        {
            return pos + new Vector3(0, 0, .5f);
        }

        public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyboardVisualizer.VisualKey startKey, Vector3 forward)
        {
            Initialize(keyboardVisualizer, KeyCenterTo2DSpace(startKey.transform.position), forward);
        }

        public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPosition, Vector3 forward)
        {
            this.keyboardVisualizer = keyboardVisualizer;
            rigidbody = GetComponent<Rigidbody>();

            // Ready is set last, so FixedUpdate and Update stay idle until the rigidbody, position
            // and mode are all in place.
            Teleport(startPosition, forward);
            lookDirTarget = Vector3.back;
            flameTargetScale = jetpackFlameOffScale;
            state = JetpackState.jetpack;
            Ready = true;
        }

        public override void OnKeyDown(KeyboardVisualizer.VisualKey vk)
        {
            lastKeyHeld = vk.key;
            target = vk.transform.position;

            bool grounded = CheckGrounding();

            // Example: a key 0.1 above the character while grounded starts walking, and a key 0.5
            // above starts the jetpack.
            if (grounded && target.y - transform.position.y < .2f)
            {
                state = JetpackState.walking;
                SetAnimation("Walk");
            }
            else
            {
                state = JetpackState.jetpack;
                SetAnimation("Idle");
                flameTargetScale = Vector3.one;
            }
        }

        public override void OnKey(KeyboardVisualizer.VisualKey vk)
        {

        }

        public override void OnKeyUp(KeyboardVisualizer.VisualKey vk)
        {
            // Releasing an older key while a newer one is held leaves the newer key in effect, but
            // the flames turn off on any release.
            if (lastKeyHeld == vk.key)
            {
                lastKeyHeld = null;
            }

            flameTargetScale = jetpackFlameOffScale;
        }


        public const float EPSILON = 0.01f;

        public virtual void FixedUpdate()
        {
            if (!Ready) { return; }

            // In walking mode with no ground hit, neither branch runs and only the fake gravity
            // below acts.
            if (state == JetpackState.walking && CheckGrounding()) //walking
            {
                if (Vector3.Distance(target, transform.position) < EPSILON)
                {
                    Stop();
                }
                else
                {
                    // The goal is the offset key position at the rigidbody's own height, so
                    // walking never pushes vertically.
                    Vector3 collision_pos = KeyCenterTo2DSpace(target);
                    collision_pos.y = rigidbody.position.y;
                    Debug.DrawLine(transform.position, collision_pos, Color.blue, 1);
                    Vector3 dir = collision_pos - rigidbody.position;
                    float mag = dir.magnitude;
                    if (mag < EPSILON)
                    {
                        Stop();
                    }
                    else
                    {
                        // Speed is capped by runSpeed and by the speed that covers the remaining
                        // gap in one step. Example: runSpeed 5, gap 0.05, step 0.02 gives min(5,
                        // 2.5) = 2.5, which lands exactly on the goal.
                        float rigidBodyVel = Mathf.Min(runSpeed, mag / Time.fixedDeltaTime);
                        rigidbody.velocity = dir.normalized * rigidBodyVel;
                    }
                }
            }
            else if (state == JetpackState.jetpack && lastKeyHeld != null) //jetpack movement
            {
                // Cancels the engine's gravity for this step, so only the jet force below sets the
                // path.
                rigidbody.AddForce(-Physics.gravity, ForceMode.Acceleration);
                float dt = Time.fixedDeltaTime;
                Vector3 origin = transform.position;
                // Example: maxJetpackVel 20 with a 0.02 step lets destination lie at most 0.4
                // units from the current position.
                Vector3 destination = Vector3.MoveTowards(origin, target, maxJetpackVel * dt);

                Vector3 rigid_vel = rigidbody.velocity;
                // This is the force that makes the next step's velocity land exactly on
                // destination: (displacement needed minus displacement from current velocity) /
                // dt squared, times mass.
                Vector3 jet_force = rigidbody.mass * (destination - origin - rigid_vel * dt) / (dt * dt);
                rigidbody.AddForce(jet_force);

            }

            // Runs in both modes, and also in jetpack mode with no key held, so the character then
            // falls under this gravity. Inside FixedUpdate, Unity reports Time.deltaTime as the
            // fixed step.
            ApplyFakeGravity(Time.deltaTime);
        }

        private void Update()
        {
            if (!Ready)
            {
                return;
            }

            if (state == JetpackState.jetpack)
            {
                //ROTATE BODY
                Vector3 lookDir = target - transform.position;

                // A horizontal offset of 0.2 or less, or no held key, makes the body face
                // Vector3.back.
                if (lastKeyHeld != null && Mathf.Abs(lookDir.x) > .2f)
                {
                    int sign = lookDir.x > 0 ? 1 : -1;
                    // Turns the direction 45 degrees about the back axis, using the sign of the
                    // horizontal offset, and then biases it toward Vector3.back by
                    // lookDirBiasToFront.
                    lookDirTarget = Quaternion.AngleAxis(sign * 45f, Vector3.back) * lookDir.normalized;

                    lookDirTarget = lookDirTarget + lookDirBiasToFront * Vector3.back;
                    Debug.DrawLine(transform.position, transform.position + lookDirTarget, Color.green);
                }
                else
                {
                    lookDirTarget = Vector3.back;
                }

                Quaternion lookRot = Quaternion.LookRotation(lookDirTarget, Vector3.up);
                float angleToRotate = Quaternion.Angle(rotationBody.rotation, lookRot);
                // The turn speed scales with the curve at the remaining angle over 90 degrees.
                // Example: 45 degrees left evaluates the curve at 0.5, and that result times
                // RotationVel gives degrees per second.
                rotationBody.rotation = Quaternion.RotateTowards(rotationBody.rotation, lookRot, rotationSmoothing.Evaluate(angleToRotate / 90f) * RotationVel * Time.deltaTime);
            }
            else if (state == JetpackState.walking)
            {
                if (Mathf.Abs(rigidbody.velocity.x) > .1f)
                {
                    // Maps the direction of travel to a value in -1 to 1. Example: moving along +x
                    // gives a signed angle of -90 to up about the back axis, so t is -0.5, and the
                    // curve output times 90 sets the yaw away from back.
                    float velInBack = Vector3.SignedAngle(rigidbody.velocity, Vector3.up, Vector3.back) / 180.0f;
                    float t = velInBack;
                    lookDirTarget = Quaternion.AngleAxis(90f * readyJumpLookDir.Evaluate(t), Vector3.up) * Vector3.back;
                }

                else if (lastKeyHeld != null)
                {
                    // When standing still with a key held, the direction to the target sets the
                    // facing in the same way as velocity does above.
                    Vector3 dir = target - transform.position;
                    float posInBack = Vector3.SignedAngle(dir, Vector3.up, Vector3.back) / 180.0f;
                    float t = posInBack;
                    lookDirTarget = Quaternion.AngleAxis(90f * readyJumpLookDir.Evaluate(t), Vector3.up) * Vector3.back;
                }

                rotationBody.rotation = Quaternion.RotateTowards(rotationBody.rotation, Quaternion.LookRotation(lookDirTarget, Vector3.up), RotationVel * Time.deltaTime);
            }

            // Flames grow or shrink toward flameTargetScale by at most jetpackFlameChangeSpeed per
            // second.
            foreach (var flame in jetpackFlames)
            {
                flame.localScale = Vector3.MoveTowards(flame.localScale, flameTargetScale, jetpackFlameChangeSpeed * Time.deltaTime);
            }
        }

        /// <summary>
        /// Casts down from every origin. The result is true if any ray hits within
        /// groundingRaycastRange, while canLookTowardsFront is true only if all rays hit.
        /// </summary>
        public bool CheckGrounding()
        {
            RaycastHit hit;
            int hitCounter = 0;
            foreach (var origin in groundingRaycastOrigins)
            {
                if (Physics.Raycast(origin.position, Vector3.down, out hit, groundingRaycastRange))
                {
                    Debug.DrawLine(origin.position, hit.point, Color.green);
                    hitCounter++;
                }
                else
                {
                    Debug.DrawLine(origin.position, origin.position + Vector3.down * groundingRaycastRange, Color.red);
                }
            }

            canLookTowardsFront = hitCounter == groundingRaycastOrigins.Length;
            return hitCounter > 0;
        }

        /// <summary>
        /// Like CheckGrounding, but also reports the Platform of the first ray that hits, if it has
        /// one.
        /// </summary>
        public bool CheckGrounding(out Platform platform)
        {
            RaycastHit hit;
            int hitCounter = 0;
            platform = null;
            foreach (var origin in groundingRaycastOrigins)
            {
                if (Physics.Raycast(origin.position, Vector3.down, out hit, groundingRaycastRange))
                {
                    if (platform == null)
                    {
                        // Looks up Platform on the object of the collider's attached rigidbody if
                        // it has one, else on the collider's own object, so platform can stay
                        // null.
                        var platformGO = hit.collider.attachedRigidbody == null ? hit.collider.gameObject : hit.collider.attachedRigidbody.gameObject;
                        platform = platformGO.GetComponent<Platform>();
                    }
                    Debug.DrawLine(origin.position, hit.point, Color.green);
                    hitCounter++;
                }
                else
                {
                    Debug.DrawLine(origin.position, origin.position + Vector3.down * groundingRaycastRange, Color.red);
                }
            }

            canLookTowardsFront = hitCounter == groundingRaycastOrigins.Length;
            return hitCounter > 0;
        }

        public void ApplyFakeGravity(float deltaTime)
        {
            rigidbody.velocity += Vector3.down * gravity * deltaTime;
        }

        public override void Teleport(KeyboardVisualizer.VisualKey vk, Vector3 lookDir)
        {
            Teleport(KeyCenterTo2DSpace(vk.transform.position), lookDir);
        }

        public override void Teleport(Vector3 position, Vector3 lookDir)
        {
            transform.position = position;
            transform.rotation = Quaternion.LookRotation(lookDir, Up);
        }

        private void OnCollisionEnter(Collision collision)
        {
            Platform newPlatform;
            // Any contact rechecks the ground, and the camera switches to the top of the platform
            // found below.
            if(CheckGrounding(out newPlatform) && newPlatform != null)
            {
                camFollow.UpdateTarget(newPlatform.Top);
            }
        }

        private void OnCollisionExit(Collision collision)
        {
        }

        public override void Stop()
        {
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
            SetAnimation("Idle");
        }

        private void SetAnimation(string triggerName)
        {
            // Clearing all four triggers first leaves only the newest one pending.
            ResetTriggers();
            animator.SetTrigger(triggerName);
        }

        private void ResetTriggers()
        {
            animator.ResetTrigger("Idle");
            animator.ResetTrigger("Walk");
            animator.ResetTrigger("ReadyJump");
            animator.ResetTrigger("Jump");
        }
    }

}
