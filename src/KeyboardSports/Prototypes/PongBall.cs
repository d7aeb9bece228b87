/*
 * Keeps a pong ball at a constant speed, and returns it to a spawn point at rest when it enters a
 * trigger tagged PongBounds.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes {
    public class PongBall : MonoBehaviour {
        public Transform spawnPos;
        public Rigidbody rigidbody;
        public float velocity = 10f;
        void Start() {
            this.rigidbody = GetComponent<Rigidbody>();
        }

        void FixedUpdate() {
            var vel = this.rigidbody.velocity;
            // A ball nearly at rest is left alone, since a near-zero vector has no usable
            // direction; any faster ball is set to exactly velocity.
            if (vel.magnitude > 0.01f) {
                this.rigidbody.velocity = vel.normalized * velocity;
            }
        }
        void OnTriggerEnter(Collider other) {
            if (other.gameObject.tag == "PongBounds") {
                // After the reset the ball stays still until something pushes it, because
                // FixedUpdate only rescales motion that already exists.
                this.rigidbody.Sleep();
                this.rigidbody.velocity = Vector3.zero;
                this.rigidbody.angularVelocity = Vector3.zero;
                this.rigidbody.position = spawnPos.position;
            }
        }
    }
}
