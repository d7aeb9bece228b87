/*
 * Moves one leg's IK target and runs its CCDIK solver by hand. PutDown stores a destination, the
 * target's current position as the step origin, and the start time. While Down, each LateUpdate
 * slides the target from origin toward destination plus TargetOffset at Velocity units per second,
 * lifts it by StepCurve scaled by step length, then updates the solver. Initialize turns the
 * solver component off, so the solver runs only from UpdateJoints. Lift only clears Down, which
 * leaves the target wherever it last was.
 */
using Attributes;
using RootMotion.FinalIK;
using UnityEngine;

namespace KeyboardSports.Prototypes {
    public class Stilt : MonoBehaviour {
        public Transform Target;
        public Transform Midpoint;
        public Transform Tip;

        [SerializeField] private CCDIK IKSolver;
        [SerializeField] private Vector3 TargetOffset;
        [SerializeField] private float Velocity = 5f;
        [SerializeField] private float MaxStepLength = 5f;
        [SerializeField] private float MaxStepHeight = 1f;
        [SerializeField] private AnimationCurve StepCurve;
        [SerializeField] private Transform Splash;
        [SerializeField] private floatRange SplashScaleRange;
        [SerializeField] private float SplashScaleVelocity;

        public Vector3 TargetPos { get; private set; }
        public bool Down { get; private set; }
        private Vector3 stepOrigin;
        private float stepStartTime;

        public void Initialize() {
            IKSolver.enabled = false;
        }

        public void PutDown(Vector3 position) {
            TargetPos = position;
            stepOrigin = Target.position;
            stepStartTime = Time.time;
            Down = true;
        }

        public void Lift() {
            Down = false;
        }

        private void FixedUpdate() {

        }

        private void LateUpdate() {
            UpdateJoints();
        }

        private void UpdateJoints() {
            if (Target == null || IKSolver == null) {
                return;
            }

            if (Down) {
                //Stepping
                Vector3 dist = TargetPos - stepOrigin;
                // Step time is straight-line distance over speed: 5 units at Velocity 5 takes 1
                // second. A zero-length step skips all movement.
                float stepDuration = dist.magnitude / Velocity;
                if (stepDuration > 0f) {
                    float elapsedStepTime = Time.time - stepStartTime;
                    // t is not clamped here. Vector3.Lerp clamps it, so once the step time has
                    // passed the target rests at the destination plus offset.
                    float t = elapsedStepTime / stepDuration;
                    Vector3 stepTarget = TargetPos + TargetOffset;
                    Target.position = Vector3.Lerp(stepOrigin, stepTarget, t);

                    //step height
                    Target.position += StepCurve.Evaluate(t) * Mathf.Lerp(0, MaxStepHeight, dist.magnitude / MaxStepLength) * Vector3.up;
                }
            }

            // Runs after the target has moved this frame, so the chain reaches the new position.
            IKSolver.GetIKSolver().Update();
        }

        private void OnDrawGizmos() {
            if(Tip == null || Midpoint == null) {
                return;
            }
            // Green marks a leg that is down, red one that is lifted.
            Gizmos.color = Down ? Color.green : Color.red;
            Gizmos.DrawWireSphere(transform.position, .1f);
            Gizmos.DrawWireSphere(Tip.position, .1f);
            Gizmos.DrawWireSphere(Midpoint.position, .1f);

            Gizmos.DrawLine(transform.position, Midpoint.position);
            Gizmos.DrawLine(Midpoint.position, Tip.position);

            Gizmos.color = Color.white;
            Gizmos.DrawWireSphere(Target.position, .1f);
        }
    }
}
