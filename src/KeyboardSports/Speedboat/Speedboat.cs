/*
 * Moves a boat across keyboard keys, animates its tilt and engine sound, and blows it up on
 * contact with a mine. Initialize snaps the boat onto a starting key and subscribes to key
 * presses; while grounded, each press retargets the boat to that key's position in the parent's
 * local space. Each Update checks for mines, sphere-casts for ground to handle height, gravity and
 * ground pitch, then eases the position toward the target under speed caps. A level script is
 * expected to write Speed and NormalizedSpeed every frame. When a mine goes off, the boat disables
 * itself, fades the camera and raises OnDeath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Speedboat
{
    public class Speedboat : MonoBehaviour
    {
        [SerializeField]
        private Transform collisionCheckTransform;

        [SerializeField]
        private float collisionCheckRadius = 1;

        [SerializeField]
        private AudioSource engineAudioSource;

        [SerializeField]
        private Transform rollTransform;

        [SerializeField]
        private Transform pitchTransform;

        private Keyboard.Key lastKey;
        private KeyboardVisualizer.VisualKey target;

        [HideInInspector]
        public float NormalizedSpeed;
        [HideInInspector]
        public float Speed;

        Vector3 localPosition, localTargetPosition, localVelocity;

        float xMaxSpeed;
        float roll, targetRoll, rollVelocity;
        float yaw, targetYaw, yawVelocity;
        float pitch, targetPitch, pitchVelocity;
        float zMaxSpeed;

        float xMaxSpeedRatioForward = 0.5f;
        float xMaxSpeedRatioBackward = 0.8f;
        float velocityToRollRatio = 80;
        float maxRoll = 30f;
        float arriveRollRatio = 10f;
        float rollSmoothTime = 0.1f;

        float velocityToYawRatio = -50;
        float maxYaw = 30f;
        float arriveYawRatio = 10f;
        float yawSmoothTime = 0.15f;

        float velocityToPitchRatio = 2;
        float minPitch = -5;
        float maxPitch = 20;
        float pitchSmoothTime = 0.2f;

        float zMaxSpeedRatio = 1;

        [SerializeField]
        private Transform groundCastOrigin;
        private float castSphereRadius = 0.33f;
        private float castOffset = 1;
        private Vector3 castDirection = Vector3.down;
        private float castOvershootDistance = 0.1f;
        private float offset = 0.32f;
        int castLayerMask = 1 << (int)SRLayers.Default;

        private bool isGrounded;
        private float minY = 0.1f;
        private float gravity = 9f;
        private float groundedSmoothFactor = 10f;

        SmoothDampFloat groundPitch = new SmoothDampFloat(0, 0.1f);
        float groundPitchSmoothDurationUp = 0.1f;
        float groundPitchSmoothDurationDown = 0.6f;

        private float groundAngle;

        Keyboard keyboard;
        KeyboardVisualizer keyboardVisualizer;

        float enginePitchMin = 0.8f;
        float enginePitchMax = 1;

        float extraSpeedRatio = 0.005f;

        /// <summary>
        /// Holds at most three overlap results, so only the first three colliders found in a frame
        /// are checked for mines.
        /// </summary>
        Collider[] collisionColliders = new Collider[3];

        public OnDeathDelegate OnDeath;

        Sine sine1 = new Sine() { frequency = 0.1f, amplitude = 2 };
        Sine sine2 = new Sine() { frequency = 0.09f, amplitude = 1 };

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(groundCastOrigin.position, castSphereRadius);
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(collisionCheckTransform.position, collisionCheckRadius);
        }

        /// <summary>
        /// The starting key is applied before the key handler is attached, so the boat begins
        /// exactly on that key rather than easing toward it.
        /// </summary>
        public void Initialize(Keyboard keyboard, KeyboardVisualizer keyboardVisualizer, Keyboard.Key initialPositionKey)
        {
            this.keyboard = keyboard;
            this.keyboardVisualizer = keyboardVisualizer;

            ForceMove(initialPositionKey);

            keyboard.OnKeyDown += KeyDownHandler;
        }

        public void Update()
        {
            // The same Default-layer mask is used for this mine check and for the ground cast.
            int collisions = Physics.OverlapSphereNonAlloc(collisionCheckTransform.position, collisionCheckRadius, collisionColliders, castLayerMask);
            for (int i = 0; i < collisions; ++i)
            {
                var mine = collisionColliders[i].GetComponent<Mine>();
                if (mine != null)
                {
                    mine.TriggerExplosion(HandleMineExplode);
                }
            }

            // Pitch goes from 0.8 at rest to 1 at full normalized speed, plus a small bonus: with
            // |z velocity| 4 and x velocity 6, it adds 10 × 0.005 = 0.05.
            engineAudioSource.pitch = Mathf.Lerp(enginePitchMin, enginePitchMax, NormalizedSpeed) + (Mathf.Abs(localVelocity.z) + localVelocity.x) * extraSpeedRatio;
            engineAudioSource.volume = Mathf.Lerp(0.1f, 1, NormalizedSpeed);

            var groundedPrevious = isGrounded;

            Debug.DrawLine(groundCastOrigin.position + castOffset * groundCastOrigin.up, groundCastOrigin.position - castOvershootDistance * groundCastOrigin.up, Color.yellow);

            // The sphere starts castOffset (1) above the origin along its up axis and travels 1.1,
            // so ground up to 0.1 below the origin still counts as a hit.
            var castHit = Physics.SphereCast(groundCastOrigin.position + castOffset * groundCastOrigin.up, castSphereRadius, -groundCastOrigin.up, out RaycastHit hit, castOffset + castOvershootDistance, castLayerMask);
            if (castHit)
            {
                isGrounded = true;
                // Turns the surface normal into a slope angle: a flat normal (0, 1) gives 90 − 90
                // = 0, while (−0.5, 0.866) gives 120 − 90 = 30 degrees.
                groundPitch.Target = Mathf.Atan2(hit.normal.y, hit.normal.x) * Mathf.Rad2Deg - 90;
                Debug.DrawLine(groundCastOrigin.position + castOffset * groundCastOrigin.up, hit.point, Color.red);
            }
            else
            {
                isGrounded = false;
                groundPitch.Target = 0;
                localVelocity.y += -gravity * Time.deltaTime;
            }

            // On landing, the leftover fall speed is cleared so it does not carry over into the
            // next jump.
            if (!groundedPrevious && isGrounded)
            {
                localVelocity.y = 0f;
            }

            // On leaving the ground, the boat gets a fixed upward speed of 3, and gravity then
            // pulls it back down.
            if (groundedPrevious && !isGrounded)
            {
                localVelocity.y = 3f;
            }

            // Move
            if (localTargetPosition.x > localPosition.x)
            {
                xMaxSpeed = xMaxSpeedRatioForward * Speed;
            }
            else
            {
                xMaxSpeed = xMaxSpeedRatioBackward * Speed;
            }

            zMaxSpeed = zMaxSpeedRatio * xMaxSpeed;

            // X and z close a fraction of the remaining gap each frame: at NormalizedSpeed 1 and a
            // 0.016 s frame, that is 16 percent. Y follows the ground height when grounded and the
            // vertical velocity when airborne.
            var newPosition = new Vector3(
                Mathf.Lerp(localPosition.x, localTargetPosition.x, 10 * NormalizedSpeed * Time.deltaTime),
                isGrounded ? Mathf.Lerp(localPosition.y, hit.point.y + offset, Time.deltaTime * groundedSmoothFactor) : localPosition.y + localVelocity.y * Time.deltaTime,
                Mathf.Lerp(localPosition.z, localTargetPosition.z, 10 * NormalizedSpeed * Time.deltaTime)
            );

            float deltaTime = Time.deltaTime;
            // Guards against dividing by zero when no time has passed, for example while paused.
            // The velocity from the last frame is then kept, but the step below moves the boat by
            // nothing.
            if (deltaTime > 0)
            {
                // The velocity is taken from the eased position and then clamped, so a far target
                // cannot make the boat move faster than the caps allow.
                localVelocity = (newPosition - localPosition) / deltaTime;
                localVelocity.x = Mathf.Clamp(localVelocity.x, -xMaxSpeed, xMaxSpeed);
                localVelocity.z = Mathf.Clamp(localVelocity.z, -zMaxSpeed, zMaxSpeed);
            }

            localPosition += localVelocity * deltaTime;

            // Roll is allowed less range as the boat nears its target z: at a distance of 1, the
            // limit is min(30, 10) = 10 degrees, so a z velocity of 0.2 (which would give 16)
            // rolls only 10 degrees.
            float maxRoll = Mathf.Min(this.maxRoll, Mathf.Abs(localPosition.z - localTargetPosition.z) * arriveRollRatio);
            targetRoll = Mathf.Clamp(localVelocity.z * velocityToRollRatio, -maxRoll, maxRoll);
            roll = Mathf.SmoothDamp(roll, targetRoll, ref rollVelocity, rollSmoothTime);

            float maxYaw = Mathf.Min(this.maxYaw, Mathf.Abs(localPosition.z - localTargetPosition.z) * arriveYawRatio);
            // The negative ratio makes yaw turn the opposite way to roll for the same z velocity.
            targetYaw = Mathf.Clamp(localVelocity.z * velocityToYawRatio, -maxYaw, maxYaw);
            yaw = Mathf.SmoothDamp(yaw, targetYaw, ref yawVelocity, yawSmoothTime);

            rollTransform.localRotation = Quaternion.Euler(roll, yaw, 0);

            // Forward x speed tips the nose up to at most 20 degrees, and backward speed tips it
            // down to at most −5: an x velocity of 5 gives 10.
            targetPitch = Mathf.Clamp(localVelocity.x * velocityToPitchRatio, minPitch, maxPitch);
            pitch = Mathf.SmoothDamp(pitch, targetPitch, ref pitchVelocity, pitchSmoothTime);
            // The boat pitches up toward a steeper slope quickly (0.1) and settles back down more
            // slowly (0.6).
            groundPitch.SmoothTime = groundPitch.Value < groundPitch.Target ? groundPitchSmoothDurationUp : groundPitchSmoothDurationDown;
            groundPitch.Update();
            pitchTransform.localRotation = Quaternion.Euler(0, 0, pitch + groundPitch.Value);

            transform.localPosition = localPosition;
        }

        private void HandleMineExplode()
        {
            StartCoroutine(HandleMineExplodeCo());
        }

        /// <summary>
        /// Disabling the component stops Update, so the boat stops moving and no further mines are
        /// checked, while this coroutine keeps running until OnDeath is raised 1.3 seconds later.
        /// </summary>
        private IEnumerator HandleMineExplodeCo()
        {
            enabled = false;
            engineAudioSource.Stop();
            yield return new WaitForSeconds(0.3f);
            CameraFader.Instance.CloseCircle(transform, 0.3f);
            yield return new WaitForSeconds(1);

            if (OnDeath != null)
            {
                OnDeath();
            }
        }

        void KeyDownHandler(Keyboard.Key key)
        {
            // Key presses are ignored while the boat is airborne, so it cannot change its target
            // in mid-jump.
            if (!isGrounded) return;

            ChangeTarget(key);
        }

        void ChangeTarget(Keyboard.Key key)
        {
            target = keyboardVisualizer.VisualKeyLookup[key];
            // The target is stored in the parent's local space because Update writes the position
            // to transform.localPosition.
            localTargetPosition = transform.parent.InverseTransformPoint(target.transform.position);
        }

        private void ForceMove(Keyboard.Key key)
        {
            ChangeTarget(key);
            localPosition = localTargetPosition;
            transform.localPosition = localPosition;
        }

        public delegate void OnDeathDelegate();
    }
}
