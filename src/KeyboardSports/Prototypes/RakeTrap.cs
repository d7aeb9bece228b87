/*
 * A hinge-sprung rake that can be swung as a trap and then put back as it was. Start caches the
 * body's start pose and the joint's settings. TrapEffect moves the spring target and waits until a
 * player touches a trigger or a second passes. It then turns gravity on and swaps the trigger for
 * the solid colliders. Reset restores the pose and rebuilds the joint from the saved settings, so
 * SaveJointConfig must have run before SetupJoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class RakeTrap : MonoBehaviour
    {
        /// <summary>
        /// Within this class it sizes just the green editor gizmo drawn in OnDrawGizmos.
        /// </summary>
        [SerializeField]
        public float TriggerRadius;

        [SerializeField]
        protected Collider _trigger;

        [SerializeField]
        protected float _trapTargetPos = 90f;

        [SerializeField]
        protected Collider[] _colliders;

        protected HingeJoint _joint;
        /// <summary>
        /// OnTriggerStay sets this for a Player-tagged rigidbody, and TrapEffect clears it first,
        /// so only contact after the swing starts cuts the wait short.
        /// </summary>
        protected bool _hitPlayer;
        
        protected Rigidbody _rb;

        protected Vector3 _startPos;
        protected Quaternion _startRot;

        protected float _jointStartTargetPos;
        protected Vector3 _jointAxis;
        protected Vector3 _jointAnchor;
        protected JointSpring _spring;
        protected float _breakForce;

        // Start is called before the first frame update
        void Start()
        {
            _joint = GetComponent<HingeJoint>();
            _rb = GetComponent<Rigidbody>();

            _startPos = _rb.position;
            _startRot = _rb.rotation;

            SaveJointConfig();
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.attachedRigidbody != null && other.attachedRigidbody.gameObject.tag == "Player")
            {
                _hitPlayer = true;
            }
        }

        public IEnumerator TrapEffect()
        {
            JointSpring js = _joint.spring;
            // JointSpring is a struct, so the copy is changed and then assigned back for the hinge
            // to use it.
            js.targetPosition = _trapTargetPos;
            _joint.spring = js;

            _hitPlayer = false;

            // With no player contact the loop ends after 1.0 s and the rake is released anyway.
            var maxWait = Time.time + 1.0f;

            while (Time.time < maxWait && !_hitPlayer)
            {
                yield return null;
            }

            _rb.useGravity = true;
            _trigger.enabled = false;

            foreach (var c in _colliders)
                c.enabled = true;
        }

        public void Reset()
        {
            StopAllCoroutines();
            StartCoroutine(ResetCo());
        }

        IEnumerator ResetCo()
        {
            // The body is made kinematic and stilled before the pose is reset, so it starts again
            // from rest.
            _rb.isKinematic = true;
            _rb.velocity = Vector3.zero;
            _rb.angularVelocity = Vector3.zero;

            transform.position = _startPos;
            transform.rotation = _startRot;

            _rb.useGravity = false;
            _rb.isKinematic = false;

            _trigger.enabled = true;

            foreach (var c in _colliders)
                c.enabled = false;

            // One frame passes before the joint is rebuilt, so the new hinge is created with the
            // body already back at its start pose.
            yield return null;

            SetupJoint();

            _trigger.enabled = true;
            
            foreach (var c in _colliders)
                c.enabled = false;
        }

        protected void SaveJointConfig()
        {
            _jointAxis = _joint.axis;
            _jointAnchor = _joint.connectedAnchor;
            _spring = _joint.spring;
            _breakForce = _joint.breakForce;
        }

        protected void SetupJoint()
        {
            if (_joint != null)
            {
                Destroy(_joint);
            }

            _joint = gameObject.AddComponent<HingeJoint>();

            _joint.axis = _jointAxis;
            _joint.connectedAnchor = _jointAnchor;

            // This changes the saved spring copy as well, so every rebuilt hinge starts with
            // target 0.
            _spring.targetPosition = 0f;
            _joint.spring = _spring;
            _joint.breakForce = _breakForce;

            _joint.enablePreprocessing = false;
            _joint.useSpring = true;
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, TriggerRadius);
        }
    }
}
