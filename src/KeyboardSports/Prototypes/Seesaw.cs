/*
 * Tilts a plank about its local z axis by setting its rotation with Rb.MoveRotation every physics
 * step. While a Player-tagged rigidbody is in the trigger, OnTriggerStay records how far along
 * StartPoint to EndPoint it stands. FixedUpdate turns that into angular velocity through
 * RotationCurve and steps the angle toward the limit on that side, stopping there. Sounds play
 * when the tilt reverses or speeds up past creakVelocity, on each arrival at a limit, and on
 * collision with Ground.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class Seesaw : MonoBehaviour
    {
        [SerializeField] private float creakVelocity = 0.1f;
        public Rigidbody Rb;
        public Transform StartPoint;
        public Transform EndPoint;
        public AnimationCurve RotationCurve;
        public float Acceleration = 10f;
        public floatRange RotationLimits;

        [Header("Audio")]
        [SerializeField] private List<AudioClip> sfxOnTilt;
        [SerializeField] private List<AudioClip> sfxOnGround;
        
        private float _velocity;
        private float _t;
        private bool swing = false;

        private Transform _originalBackground;

        /// <summary>
        /// Starts true, so reaching a limit before the plank has first left one plays no sound.
        /// </summary>
        private bool alreadyHitGround = true;
        
        public void OnTriggerStay(Collider other)
        {
            if (other.attachedRigidbody != null && other.attachedRigidbody.gameObject.tag == "Player")
            {
                var trackVector = (EndPoint.position - StartPoint.position);
                var playerVector = other.attachedRigidbody.position - StartPoint.position;
                var dot = Vector3.Dot(trackVector.normalized, playerVector);

                // The projection divided by the length gives a fraction: a track of length 4 with
                // the player 1 unit along it gives _t = 0.25, and past the ends it goes below 0 or
                // above 1.
                _t = dot / trackVector.magnitude;
                swing = true;
            }
        }

        public void OnTriggerExit(Collider other)
        {
            if (other.attachedRigidbody != null && other.attachedRigidbody.gameObject.tag == "Player")
            {
                swing = false;
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.collider.gameObject.tag == "Ground")
            {
                Debug.Log("hit ground");
                PlayGroundHitSFX();
            }
        }

        public void FixedUpdate()
        {
            float startAngle = transform.localEulerAngles.z;

            // Euler angles come back in 0..360, so 350 becomes -10 to compare with signed limits.
            if (startAngle > 180f)
            {
                startAngle -= 360f;
            }

            float distToMin = Mathf.Abs(startAngle - RotationLimits.min);
            float distToMax = Mathf.Abs(startAngle - RotationLimits.max);
    
            if (!alreadyHitGround)
            {
                if (distToMin < 0.1f || distToMax < 0.1f)
                {
                    PlayGroundHitSFX();
                    alreadyHitGround = true;
                }
            }
            
            if (distToMin > 0.1f && distToMax > 0.1f)
            {
                alreadyHitGround = false;
            }
  
            var oldVel = _velocity;
            if (swing)
            {
                // Velocity grows only while the player stays on; otherwise it keeps its value
                // until a limit is reached.
                _velocity += Time.deltaTime * RotationCurve.Evaluate(_t) * Acceleration;
            }

            // With zero velocity end stays 0, which still differs from the limits, and the
            // time below is then taken as infinite so the angle holds.
            float end = 0f;
            if (_velocity > 0f)
            {
                end = RotationLimits.max;
            }
            else if (_velocity < 0f)
            {
                end = RotationLimits.min;
            }

            var time = _velocity != 0f ? Mathf.Abs((end - startAngle) / _velocity) : Mathf.Infinity;

            // Lerp clamps its fraction at 1, so the angle moves |velocity| * deltaTime degrees
            // toward end without passing it: angle 0, max 20, velocity 10 and step 0.02 give time
            // 2, fraction 0.01 and target 0.2.
            float target = Mathf.Lerp(startAngle, end, Time.deltaTime / time);
            if (Mathf.Abs(target - end) < 0.1f)
            {
                // Reaching a limit clears the velocity, so the plank rests there until the player
                // builds it up again.
                _velocity = 0f;
            }

            // Creaks when the velocity changes sign or its size rises through creakVelocity from
            // below.
            if (oldVel * _velocity < 0f || (Mathf.Abs(oldVel) < creakVelocity && Mathf.Abs(_velocity) >= creakVelocity))
            {
                PlayCreakSFX();
            }
            
            Vector3 localEuler = transform.localEulerAngles;
            Quaternion parentRotation = transform.parent != null ? transform.parent.rotation : Quaternion.identity;
            // Only z is replaced, and the parent's rotation turns the local result into the world
            // rotation that MoveRotation expects.
            Rb.MoveRotation(parentRotation * Quaternion.Euler(localEuler.x, localEuler.y, target));
        }

        private void PlayCreakSFX()
        {
            AudioManager.Instance.shortEffects.Play(sfxOnTilt, s =>
            {
                s.volume = 0.8f;
                s.pitch = Random.Range(0.9f, 1.1f);
            });
        }

        private void PlayGroundHitSFX()
        {
            AudioManager.Instance.shortEffects.Play(sfxOnGround, s =>
            {
                s.volume = 0.8f;
                s.pitch = Random.Range(0.9f, 1.1f);
            });
        }
    }
}
