/*
 * Steers the skydiver horizontally toward the target key by tilting a smoothed unit "normal". Each
 * physics step, the xz offset to the target is clamped, added to up and normalized. It is then
 * SmoothDamped, and its horizontal part drives movement speed, wind volume and pitch, and body
 * tilt. Setting Target records the target position and clears IsAtTarget; FixedUpdate follows the
 * target each step and sets IsAtTarget once within 0.1 of it. A hit starts a 0.5 s double roll
 * that overrides the tilt. Plane pass-bys accumulate a horizontal velocity that decays by 5% per
 * step.
 */
using KeyboardSports;
using UnityEngine;

namespace Skydiving
{
    public class PlayerMovement : AbstractPlayerMovement
    {
        #region Fields

        [SerializeField] private Rigidbody rigid;
        [SerializeField] private float maxDeltaMagnitude;
        [SerializeField] private float normal_smoothTime;
        [SerializeField] private Transform bodyCenter;
        [SerializeField] private AudioSource srcMovementWind;

        // Hit by propeller:
        private bool wasHit;
        private float hitTime;
        private const float SPIN_DURATION = 0.5f;
        private const float HOW_MANY_SPINS = 2f;
        private const float FULL_CIRCLE_DEGREES = 360f;

        /// <summary>
        /// Null until a target or a warp supplies a position. While it is null, the player steers
        /// toward straight up and does not move.
        /// </summary>
        private Vector3? targetPosition_xz;

        // When hit by another plane:
        private Vector3 airPlaneVel = Vector3.zero;

        // Normal interpolation:
        Vector3 normal = Vector3.zero;
        Vector3 normal_target = Vector3.zero;
        Vector3 normal_velocity = Vector3.zero;
        #endregion


        private KeyboardVisualizer.VisualKey target;
        public override KeyboardVisualizer.VisualKey Target
        {
            get { return target; }
            set
            {
                if (value != null)
                {
                    IsAtTarget = false;
                    targetPosition_xz = new Vector3(value.transform.position.x, 0, value.transform.position.z);
                }
                target = value;
            }
        }

        private void FixedUpdate()
        {
            if (target != null)
                targetPosition_xz = target.transform.position;

            if (targetPosition_xz.HasValue)
            {
                Vector3 delta_xz = targetPosition_xz.Value - rigid.position;
                delta_xz.y = 0;
                // Worked example: an offset of (3, 0, 4) has magnitude 5; with a max of 2 it
                // becomes (1.2, 0, 1.6). Normalizing (1.2, 1, 1.6) gives about (0.54, 0.45, 0.72),
                // for a horizontal speed of about 0.89 × runSpeed. As the offset shrinks near the
                // target, the tilt and speed drop.
                delta_xz = Mathf.Clamp(delta_xz.magnitude, 0f, maxDeltaMagnitude) * delta_xz.normalized;
                normal_target = (Vector3.up + delta_xz).normalized;
            }
            else
            {
                normal_target = Vector3.up;
            }

            // Renormalizing keeps the damped vector unit length, which the speed and tilt rely on.
            normal = Vector3.SmoothDamp(normal, normal_target, ref normal_velocity, normal_smoothTime).normalized;

            Vector3 deltaNormal = normal;
            deltaNormal.y = 0;
            // With no tilt the wind targets a volume of 0.096 and a pitch of 0.7. At a horizontal
            // size of 0.89 it targets about 0.65 and 1.68, moving at 5 and 3 units per second.
            srcMovementWind.volume = Mathf.MoveTowards(srcMovementWind.volume, (0.2f + (deltaNormal.magnitude * 1.3f)) * 0.48f, Time.deltaTime * 5f);
            srcMovementWind.pitch = Mathf.MoveTowards(srcMovementWind.pitch, 0.7f + (deltaNormal.magnitude * 1.1f) , Time.deltaTime * 3f);

            rigid.MovePosition(rigid.position + new Vector3(normal.x, 0, normal.z) * Time.deltaTime * runSpeed);

            if (wasHit)
            {
                // Progress goes from 0 to 1 over 0.5 s while the z angle falls from 720 to 0,
                // giving two full rolls. wasHit clears when progress reaches 1.
                float progress = Mathf.Clamp01((Time.time - hitTime) / SPIN_DURATION);
                Vector3 rotation = Vector3.Lerp(new Vector3(0, 0, FULL_CIRCLE_DEGREES * HOW_MANY_SPINS), Vector3.zero, progress);
                rigid.rotation = Quaternion.Euler(rotation);
                wasHit = progress < 1f;
            }
            else
            {
                Vector3 invertedNormal = normal;
                // Negating x and z tilts the body's up axis opposite to the horizontal motion.
                invertedNormal.x *= -1;
                invertedNormal.z *= -1;
                rigid.MoveRotation(Quaternion.FromToRotation(Vector3.up, invertedNormal));
            }

            // IsAtTarget is false only after a target has been set, so a target position exists
            // whenever this reads it.
            if (!IsAtTarget && Vector3.Distance(targetPosition_xz.Value, rigid.position) <= 0.1f)
            {
                IsAtTarget = true;
            }

            airPlaneVel *= 0.95f;

            // Copies the rigidbody position to the transform at once, so the transform does not
            // lag behind.
            transform.position = rigid.position; // just in-case..
		}

		/// <summary>
		/// Only enables the component, which lets FixedUpdate start steering.
		/// </summary>
		public override void Initialize(KeyboardVisualizer kv, KeyboardGraph levelGraph, KeyCode startKey = KeyCode.None)
        {
            enabled = true;
        }
        public override void WarpTo(KeyboardVisualizer.VisualKey vk)
        {
            // Teleports straight onto the key and marks it reached, skipping the steering.
            targetPosition_xz = vk.transform.position;
            rigid.position = targetPosition_xz.Value;
            IsAtTarget = true;
        }

        public override void Reset()
        {
            // Moves back to the last target position, so one must already have been set.
            rigid.position = targetPosition_xz.Value;
            transform.position = rigid.position;
        }

        public void OnPlayerHit(Vector3 impactVel)
        {
            // Hits that arrive during a spin are ignored, so the roll is not restarted.
            if (!wasHit)
            {
                hitTime = Time.time;
                wasHit = true;
            }
        }

        public void OnAirPlanePassBy(Vector3 impactVel)
        {
            airPlaneVel += impactVel;
            // Only the horizontal part of the impact is kept.
            airPlaneVel.y = 0;
        }

        
    }
}
