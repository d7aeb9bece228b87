/*
 * Moves a boss mouth along X to follow the ball. Update puts target at the ball's X, clamped
 * between minX and maxX. FixedUpdate then moves the mouth rigidbody toward target at no more than
 * velocity units per second.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes {
    public class PongBoss : MonoBehaviour {
        [SerializeField]
        PongBall ball;
        [SerializeField]
        Rigidbody mouth;
        [SerializeField]
        Transform minX;
        [SerializeField]
        Transform maxX;
        [SerializeField]
        Transform target;

        [SerializeField]
        float velocity = 5f;

        void Start() {
            target.position = mouth.position;
        }

        void FixedUpdate() {
            Vector3 diff = target.position - mouth.position;
            // Taking the smaller of the remaining distance and one step's travel stops the mouth
            // exactly on target; at velocity 5 and a 0.02 s step it moves at most 0.1.
            Vector3 newPos = mouth.position + diff.normalized * Mathf.Min(diff.magnitude, Time.fixedDeltaTime * velocity);
            mouth.MovePosition(newPos);
        }
        private void Update() {
            var might_be_target = target.position;
            might_be_target.x = ball.transform.position.x;
            might_be_target.x = Mathf.Clamp(might_be_target.x, minX.position.x, maxX.position.x);
            target.position = might_be_target;
        }

    }
}
