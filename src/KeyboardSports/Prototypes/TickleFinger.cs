/*
 * Moves one finger's IK target through a small state machine. PressKey sends it toward a key
 * (MovingDown), and arrival makes it Down. LiftFinger sends it back to the position captured at
 * Start (Lifting), and arrival makes it Free. Update moves the target in a straight line at
 * MoveVel units per second, only in the two moving states. A lift asked for while still moving
 * down is held in _autoLift, so the finger touches the key and then rises. KeyArea is an XZ
 * rectangle that TickleMachine uses to assign keys.
 */
using Attributes;
using System.Linq;
using UnityEngine;
using static KeyboardSports.Keyboard;

namespace KeyboardSports.Prototypes {
    public class TickleFinger : MonoBehaviour {
        public enum FingerState { Free, Down, Lifting, MovingDown }

        public Transform IKTarget;
        public Rect KeyArea;
        public float MoveVel = 20f;
        public Color GizmosColor;
        public FingerState State;

        private Vector3 _defaultPosition;
        private Vector3 _targetPos;
        private bool _autoLift;

        /// <summary>
        /// A lifting finger counts as available, so it can be sent to a new key partway up.
        /// </summary>
        public bool CanPressKey {
            get {
                return State == FingerState.Lifting || State == FingerState.Free;
            }
        }

        public bool PressKey(Vector3 position) {
            if (!CanPressKey) {
                return false;
            }

            State = FingerState.MovingDown;
            _targetPos = position;

            return true;
        }

        public bool LiftFinger() {
            // The press stays valid; the lift is carried out on arrival in Update.
            if(State == FingerState.MovingDown) {
                //we want to release the key just after it hits the surface
                _autoLift = true;
                return true;
            }
            // Returns false when the finger is Free or already Lifting.
            if (State != FingerState.Down) {
                return false;
            }

            Lift();
            return true;
        }

        private void Lift() {
            State = FingerState.Lifting;
            _targetPos = _defaultPosition;
        }

        private void Start() {
            // The rest position is the IK target's position at Start; lifts return there.
            _defaultPosition = IKTarget.position;
        }

        private void Update() {
            if (State != FingerState.Free && State != FingerState.Down) {
                Vector3 dist = _targetPos - IKTarget.position;
                float distToMove = Mathf.Min(dist.magnitude, MoveVel * Time.deltaTime);
                IKTarget.position += dist.normalized * distToMove;

                // Arrival means the step taken this frame was under 0.01, which normally means
                // under 0.01 remained. At MoveVel 20 and 60 frames per second a full step is about
                // 0.33.
                if (distToMove < 0.01f) {
                    if (State == FingerState.MovingDown) {
                        if (_autoLift) {
                            Lift();
                            _autoLift = false;
                        } else {
                            State = FingerState.Down;
                        }
                    } else if (State == FingerState.Lifting) {
                        State = FingerState.Free;
                    }
                }
            }
        }

        public void OnDrawGizmos() {
            Gizmos.color = GizmosColor;

            Gizmos.DrawWireSphere(IKTarget.position, .3f);

            // Rect x maps to world x and Rect y to world z, drawn at height 0.
            Vector3 tl = new Vector3(KeyArea.min.x, 0, KeyArea.min.y);
            Vector3 tr = tl + new Vector3(KeyArea.width, 0, 0f);
            Vector3 bl = tl + new Vector3(0f, 0, KeyArea.height);
            Vector3 br = bl + new Vector3(KeyArea.width, 0, 0f);
            Gizmos.DrawLine(tl, tr);
            Gizmos.DrawLine(tl, bl);
            Gizmos.DrawLine(tr, br);
            Gizmos.DrawLine(bl, br);
        }
    }
}
