/*
 * Gives the ball an extra push when it hits this object. The direction depends on the angle
 * between the configured forward and the vector from this object to the ball.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes {
    public class PongCollision : MonoBehaviour {
        [SerializeField]
        PongBall ball;
        [SerializeField]
        Vector3 forward;
        [SerializeField]
        float forceBackwardsAngle = 90;
        [SerializeField]
        float forceForwardsAngle = 80;
        [SerializeField]
        float throwBackForce = 100;
        [SerializeField]
        float throwForwardForce = 50;

        [SerializeField]
        float minRelativeVelocity = 1;

        public void Update() {
            
        }

        /// <summary>
        /// Angles above forceBackwardsAngle push along -forward. Angles between forceForwardsAngle
        /// and forceBackwardsAngle push along forward, and smaller angles add nothing. With the
        /// defaults, a ball at 85 degrees is thrown forward and one at 120 degrees backward. The
        /// push is a velocity change, so the ball's mass does not matter.
        /// </summary>
        void OnCollisionEnter(Collision col) {
            if (col.collider.attachedRigidbody == ball.rigidbody) {
                var ballDiff = ball.transform.position - transform.position;
                var angle = Vector3.Angle(forward, ballDiff);

                if (angle > forceBackwardsAngle) {
                    ball.rigidbody.AddForce(-forward * throwBackForce,ForceMode.VelocityChange);
                    Debug.Log("Throw backwards " + angle);
                }
                else if(angle > forceForwardsAngle) {
                    ball.rigidbody.AddForce(forward * throwForwardForce, ForceMode.VelocityChange);
                    Debug.Log("Throw forwards " + angle);
                }
            }
        }
    }
}
