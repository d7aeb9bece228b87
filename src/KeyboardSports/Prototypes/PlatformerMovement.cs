/*
 * Moves a rigidbody character across keyboard keys with a small state machine. Key events set a
 * target key position and switch the state between ground, walk, readyJump, jump and air. Each
 * FixedUpdate acts on that state: it walks, launches a jump impulse, steers in the air, and
 * detects landing and walls with downward and sideways raycasts, then adds its own gravity. Update
 * turns a separate body toward a look direction taken from the velocity or from the held key.
 * Initialize must come first, because it caches the rigidbody and sets Ready, which gates both
 * update loops.
 */
using DG.Tweening;
using UnityEngine;

namespace KeyboardSports.Prototypes {
    public class PlatformerMovement : Movement2D {

        /// <summary>
        /// ground is idle on a surface, walk moves horizontally to target, readyJump waits for the
        /// key release, jump fires the impulse for a single physics step, and air lasts until a
        /// grounding ray hits.
        /// </summary>
        public enum PlatformerState {
            ground,
            walk,
            readyJump,
            jump,
            air
        };

        [Header("Walking")]
        [Range(0.1f, 10)]
        public float runSpeed = 5f;

        /// <summary>
        /// Jump samples this with the angle from straight up divided by 180, so 0 is straight up
        /// and 1 straight down; the result times jumpOffsetScale raises the aim point.
        /// </summary>
        [SerializeField]
        private AnimationCurve targetOffsetCurve;

        [Header("Jump")]
        [SerializeField]
        private floatRange jumpInputRange;
        [SerializeField]
        private AnimationCurve jumpForceCurve;
        [SerializeField]
        private float jumpForceScale;
        [SerializeField]
        private float jumpOffsetScale = 0.5f;
        /// <summary>
        /// A key whose standing point is more than this above the character starts readyJump
        /// instead of walk.
        /// </summary>
        [SerializeField]
        private float jumpThreshold = 0.5f;
        /// <summary>
        /// Fraction of horizontal speed removed on landing; 0.25 keeps 75%.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        private float landingXVelPercentageLoss;
        [SerializeField]
        private float gravity = 20f;

        [Header("Air Steering")]
        [SerializeField]
        private floatRange airInputRange;
        [SerializeField]
        private AnimationCurve airForceDistanceCurve;
        /// <summary>
        /// Despite its name, this is sampled with the signed angle from up to the steering
        /// direction divided by 180, so its input runs from -1 to 1.
        /// </summary>
        [SerializeField]
        private AnimationCurve airForceCosineCurve;
        [SerializeField]
        private float airForceScale;
        /// <summary>
        /// Once horizontal speed reaches this, AirSteering skips pushes along the current velocity
        /// but still applies pushes against it.
        /// </summary>
        [SerializeField]
        private float maxAirSteeringXVelocity = 4f;
        [SerializeField]
        private Transform[] groundingRaycastOrigins;
        [SerializeField]
        private float groundingRaycastRange;

        [Header("Walling")]
        public bool enableWalling = true;

        [SerializeField]
        private Transform[] wallingRaycastOrigins;

        [SerializeField]
        private float wallingRaycastRange;

        /// <summary>
        /// Scales the horizontal speed stored at first wall contact when that speed is given back
        /// after the wall is lost.
        /// </summary>
        [SerializeField]
        private float wallingXVelocityFactor;

        [SerializeField] private float wallingExtraYForce;

        /// <summary>
        /// Set on the first airborne step that finds a wall. Cleared only when the wall is lost
        /// while velocity does not point away from wallingDir.
        /// </summary>
        private bool wasWalling;

        /// <summary>
        /// Horizontal velocity captured at first wall contact, before the wall has stopped it.
        /// </summary>
        private float wallingXVelocity;

        /// <summary>
        /// Side on which CheckWalling last found a wall, either right or left.
        /// </summary>
        private Vector3 wallingDir;

        [Header("Animation")]
        [SerializeField]
        [Range(0, 1)]
        private float idleLookDirFrontBias;

        /// <summary>
        /// Sampled in Update with a signed angle divided by 180 (-1..1); the result times 90
        /// degrees turns the look direction about Y away from Vector3.back.
        /// </summary>
        [SerializeField]
        private AnimationCurve readyJumpLookDir;

        [Range(1, 5000)]
        public float RotationVel = 1000;

        [SerializeField]
        private Transform rotationBody;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private PlatformerCamera camFollow;

        /// <summary>
        /// Written by both CheckGrounding overloads: true only when every grounding ray hits.
        /// </summary>
        private bool canLookTowardsFront = true;

        public bool Ready = false;

        public PlatformerState state = PlatformerState.ground;
        private Vector3 lookDirTarget;
        /// <summary>
        /// Key from the last OnKeyDown, cleared when that same key is released; air steering runs
        /// only while it is set.
        /// </summary>
        private Keyboard.Key lastKeyHeld;
        private Rigidbody rigidbody;
        private KeyboardVisualizer keyboardVisualizer;
        private Vector3 target;

        public const float EPSILON = 0.01f;

        protected Vector3 Up => Vector3.up;

        /// <summary>
        /// Moves a key's world centre half a unit down and half a unit along +Z to where the
        /// character stands; a key at (2, 1, 0) gives (2, 0.5, 0.5).
        /// </summary>
        Vector3 KeyCenterToPlatformerSpace(Vector3 pos) {
            return pos + new Vector3(0f, -0.5f, 0.5f);
        }

        public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyboardVisualizer.VisualKey startKey, Vector3 forward) {
            Initialize(keyboardVisualizer, KeyCenterToPlatformerSpace(startKey.transform.position), forward);
        }

        /// <summary>
        /// Teleport places the transform directly, and lookDirTarget starts as Vector3.back, so the
        /// body faces back until movement or a held key changes it.
        /// </summary>
        public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPosition, Vector3 forward) {
            this.keyboardVisualizer = keyboardVisualizer;
            this.rigidbody = GetComponent<Rigidbody>();
            Teleport(startPosition, forward);
            this.lookDirTarget = Vector3.back;
            this.Ready = true;
        }

        /// <summary>
        /// In grounded states every press decides again between walk and readyJump from the key's
        /// height, so pressing a lower key during readyJump turns the jump into a walk. With
        /// jumpThreshold 0.5, a standing point 0.6 above the character gives readyJump and 0.4
        /// gives walk. In air only the steering target moves, and in jump only lastKeyHeld changes.
        /// </summary>
        public override void OnKeyDown(KeyboardVisualizer.VisualKey vk) {
            if (this.state == PlatformerState.ground || this.state == PlatformerState.walk || this.state == PlatformerState.readyJump) {
                var node = KeyCenterToPlatformerSpace(vk.transform.position);
                if ((node - transform.position).y > jumpThreshold) {
                    this.state = PlatformerState.readyJump;
                    SetAnimation("ReadyJump");
                }
                else {
                    this.state = PlatformerState.walk;
                    SetAnimation("Walk");
                }
                this.target = node;
            }
            else if (this.state == PlatformerState.air) {
                this.target = KeyCenterToPlatformerSpace(vk.transform.position);
            }
            this.lastKeyHeld = vk.key;
        }

        /// <summary>
        /// Repeats the OnKeyDown decision for a held key on every call, but leaves lastKeyHeld as
        /// it is.
        /// </summary>
        public override void OnKey(KeyboardVisualizer.VisualKey vk) {
            if (this.state == PlatformerState.ground || this.state == PlatformerState.walk || this.state == PlatformerState.readyJump) {
                var node = KeyCenterToPlatformerSpace(vk.transform.position);
                if ((node - transform.position).y > jumpThreshold) {
                    this.state = PlatformerState.readyJump;
                    SetAnimation("ReadyJump");
                }
                else {
                    this.state = PlatformerState.walk;
                    SetAnimation("Walk");
                }
                this.target = node;
            }
            else if (this.state == PlatformerState.air) {
                this.target = KeyCenterToPlatformerSpace(vk.transform.position);
            }
        }

        /// <summary>
        /// A jump starts only from readyJump, and only if the released key is still more than
        /// jumpThreshold above the character. Otherwise the state stays readyJump until a later key
        /// event.
        /// </summary>
        public override void OnKeyUp(KeyboardVisualizer.VisualKey vk) {
            if (lastKeyHeld == vk.key) {
                lastKeyHeld = null;
            }
            if (this.state == PlatformerState.readyJump) {
                var node = KeyCenterToPlatformerSpace(vk.transform.position);
                if ((node - transform.position).y > jumpThreshold) {
                    this.state = PlatformerState.jump;
                    SetAnimation("Jump");
                    this.target = node;
                }
            }
        }

        /// <summary>
        /// Each state is handled once per physics step, and fake gravity is then added in every
        /// state, ground and readyJump included. Inside FixedUpdate, Time.deltaTime returns the
        /// fixed step.
        /// </summary>
        public virtual void FixedUpdate() {
            if (!this.Ready) return;
            if (this.state == PlatformerState.ground) {
                // Losing ground contact while idle or walking turns into a fall, played with the
                // Jump trigger.
                if (!CheckGrounding()) {
                    state = PlatformerState.air;
                    SetAnimation("Jump");
                }
            }
            else if (this.state == PlatformerState.walk) {
                Walk(target, Time.deltaTime);
                if (!CheckGrounding()) {
                    state = PlatformerState.air;
                    SetAnimation("Jump");
                }
            }
            else if (this.state == PlatformerState.readyJump) { }
            else if (this.state == PlatformerState.jump) {
                // The impulse is applied once, and the state moves to air in the same step, so
                // steering and landing checks start on the next step.
                Jump(this.target);
                this.state = PlatformerState.air;
            }
            else if (this.state == PlatformerState.air) {
                if (lastKeyHeld != null) {
                    AirSteering(this.target);
                }
                if (CheckGrounding(out var platform)) {
                    this.state = PlatformerState.ground;
                    SetAnimation("Idle");
                    var vel = this.rigidbody.velocity;
                    // The Vector2 magnitude is simply the absolute value of 1 minus the loss, so a
                    // loss of 0.3 leaves 70% of the x speed.
                    vel.x *= new Vector2(1f - landingXVelPercentageLoss, 0).magnitude;
                    this.rigidbody.velocity = vel;
                    // platform stays null when no hit object carries a Platform; the camera then
                    // keeps its previous target.
                    if (platform != null) {
                        camFollow.UpdateTarget(platform.Top);
                    }
                }
                else if(enableWalling) {
                    // First contact stores the x speed. While contact lasts and the character is
                    // rising, each step adds wallingExtraYForce as a velocity change. Once contact
                    // is lost, the x speed becomes the stored speed times wallingXVelocityFactor.
                    if(!wasWalling && CheckWalling()) {
                        wallingXVelocity = this.rigidbody.velocity.x;
                        wasWalling = true;
                    }
                    else if(wasWalling && !CheckWalling()) {
                        var vel = this.rigidbody.velocity;
                        // With the wall on the right, a velocity of (-1, 2, 0) gives a dot product
                        // of -1, so wasWalling stays set and the speed is not restored.
                        if (Vector3.Dot(vel, this.wallingDir) >= 0) {
                            vel.x = wallingXVelocityFactor * wallingXVelocity;
                            this.rigidbody.velocity = vel;
                            wasWalling = false;
                        }
                    }
                    else if (wasWalling){
                        if(rigidbody.velocity.y > 0) {
                            this.rigidbody.AddForce(Vector3.up * wallingExtraYForce, ForceMode.VelocityChange);
                        }
                    }
                }
            }
            ApplyFakeGravity(Time.deltaTime);
        }

        /// <summary>
        /// Above 0.1 horizontal speed the character faces along its velocity. Otherwise, while a
        /// key is held, it faces the target; if neither applies, the last look direction is kept.
        /// Moving straight along +X gives a signed angle of -90, so the curve is sampled at -0.5.
        /// The body then turns toward the result at no more than RotationVel degrees per second.
        /// </summary>
        private void Update() {
            if (!Ready) return;
            if(Mathf.Abs(this.rigidbody.velocity.x) > 0.1f) {
                var angle = Vector3.SignedAngle(this.rigidbody.velocity, Vector3.up, Vector3.back) / 180;
                var readyJumpTime = angle;
                this.lookDirTarget = Quaternion.AngleAxis(90 *readyJumpLookDir.Evaluate(readyJumpTime), Vector3.up) * Vector3.back;
            } else if (lastKeyHeld != null) {
                var dir = target - transform.position;
                var angle = Vector3.SignedAngle(dir, Vector3.up, Vector3.back) / 180;
                var readyJumpTime = angle;
                this.lookDirTarget = Quaternion.AngleAxis(90 * readyJumpLookDir.Evaluate(readyJumpTime), Vector3.up) * Vector3.back;
            }
            this.rotationBody.rotation = Quaternion.RotateTowards(this.rotationBody.rotation, Quaternion.LookRotation(this.lookDirTarget, Vector3.up), RotationVel * Time.deltaTime);
        }

        /// <summary>
        /// Casts right and then left from each origin, and counts a hit only when its normal faces
        /// back along the cast within about 26 degrees (dot above 0.9), so slopes are ignored. The
        /// first match sets wallingDir and returns; with no origins the result is false.
        /// </summary>
        public bool CheckWalling() {
            RaycastHit hit;
            foreach (var origin in wallingRaycastOrigins) {
                if (Physics.Raycast(origin.position, Vector3.right, out hit, wallingRaycastRange) && Vector3.Dot(hit.normal, Vector3.left) > 0.9f) {
                    Debug.DrawLine(origin.position, hit.point, Color.cyan);
                    wallingDir = Vector3.right;
                    return true;
                }
                else {
                    Debug.DrawLine(origin.position, origin.position + Vector3.right * groundingRaycastRange, Color.magenta);
                }
                if (Physics.Raycast(origin.position, Vector3.left, out hit, wallingRaycastRange) && Vector3.Dot(hit.normal, Vector3.right) > 0.9f) {
                    Debug.DrawLine(origin.position, hit.point, Color.cyan);
                    wallingDir = Vector3.left;
                    return true;
                }
                else {
                    Debug.DrawLine(origin.position, origin.position + Vector3.left * groundingRaycastRange, Color.magenta);
                }
            }
            return false;
        }

        /// <summary>
        /// Grounded if any origin's downward ray hits within groundingRaycastRange. With no origins
        /// it returns false and sets canLookTowardsFront to true, since 0 equals 0.
        /// </summary>
        public bool CheckGrounding() {
            RaycastHit hit;
            int numGrounded = 0;
            foreach (var origin in groundingRaycastOrigins) {
                if (Physics.Raycast(origin.position, Vector3.down, out hit, groundingRaycastRange)) {
                    Debug.DrawLine(origin.position, hit.point, Color.green);
                    numGrounded++;
                }
                else {
                    Debug.DrawLine(origin.position, origin.position + Vector3.down * groundingRaycastRange, Color.red);
                }
            }
            this.canLookTowardsFront = numGrounded == groundingRaycastOrigins.Length;
            return numGrounded > 0;
        }

        /// <summary>
        /// Same test as the overload above. On each hit it also looks for a Platform until one is
        /// found, using the attached rigidbody's object when there is one and the collider's own
        /// object otherwise.
        /// </summary>
        public bool CheckGrounding(out Platform platform) {
            RaycastHit hit;
            int numGrounded = 0;
            platform = null;
            foreach (var origin in groundingRaycastOrigins) {
                if (Physics.Raycast(origin.position, Vector3.down, out hit, groundingRaycastRange)) {
                    if (platform == null) {
                        GameObject goHitted = hit.collider.attachedRigidbody == null ? hit.collider.gameObject : hit.collider.attachedRigidbody.gameObject;
                        platform = goHitted.GetComponent<Platform>();
                    }
                    Debug.DrawLine(origin.position, hit.point, Color.green);
                    numGrounded++;
                }
                else {
                    Debug.DrawLine(origin.position, origin.position + Vector3.down * groundingRaycastRange, Color.red);
                }
            }
            this.canLookTowardsFront = numGrounded == groundingRaycastOrigins.Length;
            return numGrounded > 0;
        }

        /// <summary>
        /// Changes velocity directly, so the fall does not depend on mass; with gravity 20 and a
        /// 0.02 s step, y speed drops by 0.4 each step.
        /// </summary>
        public void ApplyFakeGravity(float deltaTime) {
            rigidbody.velocity += Vector3.down * gravity * deltaTime;
        }

        public override void Teleport(KeyboardVisualizer.VisualKey vk, Vector3 lookDir) {
            this.Teleport(KeyCenterToPlatformerSpace(vk.transform.position), lookDir);
        }

        /// <summary>
        /// Moves the transform rather than the rigidbody, and leaves velocity and state unchanged.
        /// </summary>
        public override void Teleport(Vector3 position, Vector3 lookDir) {
            this.transform.position = position;
            this.transform.rotation = Quaternion.LookRotation(lookDir, Vector3.up);
        }

        /// <summary>
        /// Keeps the current height so walking stays horizontal. Speed is capped at what reaches
        /// the target in this step, so the character does not overshoot: with runSpeed 5, a 0.02 s
        /// step and 0.05 left, speed is min(5, 2.5) = 2.5. Within EPSILON it calls Stop, which
        /// zeroes velocity and returns to ground.
        /// </summary>
        protected void Walk(Vector3 pos, float deltaTime) {
            var prevPos = rigidbody.position;
            pos.y = prevPos.y;
            Debug.DrawLine(this.transform.position, pos, Color.blue, 1f);
            var diff = pos - rigidbody.position;
            var distance = diff.magnitude;
            if (distance < EPSILON) {
                Stop();
            }
            else {
                var velocity = Mathf.Min(this.runSpeed, distance / deltaTime);
                this.rigidbody.velocity = diff.normalized * velocity;
            }
        }

        /// <summary>
        /// The aim point is raised by an offset read at the angle from straight up. The raised
        /// vector is divided by the original distance, not by its own length. The distance also
        /// picks a 0..1 point on jumpForceCurve through jumpInputRange. Multiplying by mass makes
        /// the velocity change depend only on the curves and jumpForceScale.
        /// </summary>
        private void Jump(Vector3 pos) {
            var localTargetPos = pos - transform.position;
            var distance = localTargetPos.magnitude;
            var angle = Vector3.Angle(localTargetPos, Vector3.up)/180;
            var dirOffset = jumpOffsetScale * targetOffsetCurve.Evaluate(angle);
            Debug.Log(dirOffset);
            var offsetPos = pos - transform.position;
            offsetPos += Vector3.up * dirOffset;
            var dir = offsetPos / distance;
            var forceScale = Mathf.InverseLerp(jumpInputRange.min, jumpInputRange.max, distance);
            Debug.DrawLine(this.transform.position, this.transform.position + dir * forceScale, Color.yellow, 5f);
            this.rigidbody.AddForce(dir * rigidbody.mass * jumpForceScale * jumpForceCurve.Evaluate(forceScale), ForceMode.Impulse);
        }

        /// <summary>
        /// Pushes toward the target with an impulse scaled by mass, airForceScale, the distance
        /// curve and the angle curve. The early return needs both conditions: horizontal speed at
        /// or above the cap, and a push direction with a positive part along the current velocity.
        /// </summary>
        private void AirSteering(Vector3 pos) {
            var desiredVec = pos - this.transform.position;
            var distance = desiredVec.magnitude;
            var dir = desiredVec / distance;

            var cos = Vector3.Dot(Vector3.right, dir);
            var angle = Vector3.SignedAngle(Vector3.up, dir, Vector3.back) / 180;
            var forceScale = Mathf.InverseLerp(airInputRange.min, airInputRange.max, distance);
            Debug.DrawLine(this.transform.position, this.transform.position + dir * forceScale, Color.yellow, 5f);
            if (Mathf.Abs(this.rigidbody.velocity.x) >= maxAirSteeringXVelocity && Vector3.Dot(dir, this.rigidbody.velocity) > 0) return;
            this.rigidbody.AddForce(dir * rigidbody.mass * airForceScale * airForceDistanceCurve.Evaluate(forceScale)
                * airForceCosineCurve.Evaluate(angle), ForceMode.Impulse);
        }

        void OnCollisionStay(Collision collision) {
        }

        void OnCollisionExit(Collision collision) {
        }

        /// <summary>
        /// Also sets state to ground, which ends any walk, readyJump or air state until the next
        /// key event or failed grounding check.
        /// </summary>
        public override void Stop() {
            this.rigidbody.velocity = Vector3.zero;
            this.rigidbody.angularVelocity = Vector3.zero;
            SetAnimation("Idle");
            this.state = PlatformerState.ground;
        }

        /// <summary>
        /// Clears all four triggers first, so an earlier trigger the animator has not yet used
        /// cannot fire after the new one.
        /// </summary>
        void SetAnimation(string triggerName) {
            ResetTriggers();
            this.animator.SetTrigger(triggerName);
        }

        void ResetTriggers() {
            this.animator.ResetTrigger("Idle");
            this.animator.ResetTrigger("Walk");
            this.animator.ResetTrigger("ReadyJump");
            this.animator.ResetTrigger("Jump");
        }

    }
}
