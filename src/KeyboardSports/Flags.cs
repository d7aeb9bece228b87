/*
 * Makes a flag rig lock onto a target body the first time a player enters its trigger. Every
 * FixedUpdate moves the target toward a point flagyOffset above its starting local position. After
 * the flag attaches, FixedUpdate also pulls this body onto the target and shrinks the fixed
 * joint's connected anchor to zero, so the two come together. The trigger entry connects the
 * joint, destroys the listed joints, and sends the other jointed parts toward the target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports
{
    public class Flags : MonoBehaviour
    {
        [SerializeField]
        private List<Joint> allJoints;
        [SerializeField]
        private List<Joint> toRemove;

        [SerializeField]
        private float flagyOffset = 1f;
        public bool didAttach;

        private Rigidbody rigid;
        public Rigidbody target;
        private FixedJoint fixedJoint;
        private Vector3 connectedAnchor;
        private Vector3 targetLocalPosition;


        private void Awake()
        {
            targetLocalPosition = this.target.transform.localPosition;
            rigid = GetComponent<Rigidbody>();
            fixedJoint = GetComponentInParent<FixedJoint>();
        }


        private void FixedUpdate()
        {
            // The target moves at up to 50 units per second until it reaches the raised local
            // position.
            target.transform.localPosition = Vector3.MoveTowards(target.transform.localPosition,
                targetLocalPosition + Vector3.up * flagyOffset, Time.deltaTime * 50);

            if (didAttach)
            {
                var direction = target.position - rigid.position;
                // Velocity is set to 22 times the remaining gap, and the position also steps
                // toward the target at 15 units per second.
                rigid.velocity = direction * 22;
                rigid.position = Vector3.MoveTowards(rigid.position, target.position, Time.deltaTime * 15);

                // The anchor moves toward zero at 25 units per second. For example, an anchor 1
                // unit away reaches zero after 0.04 s.
                connectedAnchor = Vector3.MoveTowards(connectedAnchor, Vector3.zero, Time.deltaTime * 25);
                fixedJoint.connectedAnchor = connectedAnchor;
            }
        }

        private void OnTriggerEnter(Collider col)
        {
            // didAttach makes this run only once, even if more player colliders enter before the
            // box collider is removed.
            if (col.GetComponentInParent<Player>() != null && !didAttach)
            {
                didAttach = true;
                fixedJoint.connectedBody = target.GetComponent<Rigidbody>();
                // Auto-configuration is turned off and the current anchor saved, so that
                // FixedUpdate can move the anchor to zero itself.
                fixedJoint.autoConfigureConnectedAnchor = false;
                connectedAnchor = fixedJoint.connectedAnchor;

                for (int i = 0, c = toRemove.Count; i < c; i++)
                {
                    Destroy(toRemove[i]);
                }

                for (int i = 0, c = allJoints.Count; i < c; i++)
                {
                    // Each jointed part needs both a ConstantForce and a Rigidbody, which are
                    // switched on and launched at 12 units per second toward the target.
                    allJoints[i].GetComponent<ConstantForce>().enabled = true;
                    var dir = (target.position - allJoints[i].transform.position).normalized;
                    allJoints[i].GetComponent<Rigidbody>().velocity = dir * 12;
                }

                // Removing the box collider stops any further trigger events.
                Destroy(GetComponent<BoxCollider>());
            }
        }
    }
}
