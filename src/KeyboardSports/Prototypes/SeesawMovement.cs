/*
 * Player movement for seesaw levels that hands each move, turn and teleport to a BlindMovement and
 * mirrors its IsMoving. While the body is inside a Seesaw's trigger, each target is pulled onto
 * the plank's plane. It is then dropped to the surface found by a downward sphere cast, so the
 * walker follows the tilting plank. FixedUpdate repeats the last target every physics step while
 * IsMoving holds. Initialize must run first.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    [RequireComponent(typeof(Rigidbody))]
    public class SeesawMovement : WalkMovement
    {
        [Tooltip("Should be a bit smaller than the radius of the collider")]
        public float SphereCastRadius = 0.25f;

        public BlindMovement DefaultMovement;

        private Rigidbody _rigidbody;

        private Vector3 _target;

        private Seesaw _seesaw;

        /// <summary>
        /// Keeps FixedUpdate idle until Initialize has fetched the rigidbody and set up the
        /// delegate.
        /// </summary>
        private bool _ready;

        public override void Initialize(KeyboardVisualizer keyboardVisualizer, KeyboardVisualizer.VisualKey startKey, Vector3 forward)
        {
            Initialize(keyboardVisualizer, startKey.transform.position, forward);
        }

        public override void Initialize(KeyboardVisualizer keyboardVisualizer, Vector3 startPosition, Vector3 forward)
        {
            _rigidbody = GetComponent<Rigidbody>();
            DefaultMovement.Initialize(keyboardVisualizer, startPosition, forward);
            // The delegate is disabled here and is moved through this component's calls.
            DefaultMovement.enabled = false;

            _ready = true;
        }

        public override void MoveTo(KeyboardVisualizer.VisualKey vk, float deltaTime)
        {
            MoveTo(vk.transform.position, deltaTime);
        }

        public override void MoveTo(Vector3 pos, float deltaTime)
        {
            MoveStraight(pos, deltaTime);
        }

        public virtual void FixedUpdate()
        {
            if (_ready && IsMoving)
            {
                // Re-issuing the stored target each step lets the seesaw adjustment follow the
                // plank as it tilts.
                MoveTo(_target, Time.deltaTime);
            }
        }

        public override void Teleport(KeyboardVisualizer.VisualKey vk, Vector3 lookDir)
        {
            Teleport(vk.transform.position, lookDir);
        }

        public override void Teleport(Vector3 position, Vector3 lookDir)
        {
            DefaultMovement.Teleport(position, lookDir);
            IsMoving = false;
        }

        public override void LookTowards(Vector3 forward, float deltaTime, bool instant = false)
        {
            DefaultMovement.LookTowards(forward, deltaTime, instant);
        }

        protected virtual void MoveStraight(Vector3 pos, float deltaTime)
        {
            _target = pos;
            
            if (_seesaw)
            {
                // Removes the part of the target's offset from StartPoint that lies along the
                // seesaw's up axis, which puts the target on the plank's plane through StartPoint.
                var dirDiff = pos - Vector3.Project(pos - _seesaw.StartPoint.position, _seesaw.transform.up);
                var worldDirDiff = (dirDiff - _rigidbody.worldCenterOfMass);
                
                // The cast reaches as far as the adjusted target plus 0.1 and ignores triggers;
                // mask -5 has every bit set except bit 2, so layer 2 is skipped. On a hit the
                // target takes the surface height.
                if (Physics.SphereCast(_rigidbody.worldCenterOfMass, SphereCastRadius, Vector3.down, out var rch, worldDirDiff.magnitude + 0.1f, -5, QueryTriggerInteraction.Ignore))
                {
                    dirDiff.y = rch.point.y;
                }
                
                DefaultMovement.MoveTo(dirDiff, deltaTime);
                IsMoving = DefaultMovement.IsMoving;
            }
            else
            {
                DefaultMovement.MoveTo(pos, deltaTime);
                IsMoving = DefaultMovement.IsMoving;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            Seesaw newSeesaw = other.gameObject.GetComponent<Seesaw>();
            if (newSeesaw != null)
            {
                _seesaw = newSeesaw;
            }
        }

        void OnTriggerExit(Collider other)
        {
            Seesaw newSeesaw = other.gameObject.GetComponent<Seesaw>();
            if (newSeesaw != null)
            {
                // Leaving any Seesaw's trigger clears the reference, even while another seesaw's
                // trigger still overlaps.
                _seesaw = null;
            }
        }

        public override void Stop()
        {
            IsMoving = false;

            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
        }
    }
}
