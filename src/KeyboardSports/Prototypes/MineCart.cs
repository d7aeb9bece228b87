/*
 * Drives a cart along a RailGraph toward the rail point nearest the last accepted key, using a
 * three-state machine that runs once per call to MoveCart. A key press records the target rail
 * point and starts a timed acceleration; UpdateState then switches between Default, Departure
 * (speeding up while the timer runs) and Arrival (coasting with drag along a captured velocity
 * once within ArrivalDistance of the target). ExecuteState then moves the Rigidbody one step for
 * the current state. Each step picks a segment with BestConnection, scales speed by
 * AngleDragCurve, caps the step so it does not pass the node ahead or the target, and snaps the
 * result back onto the rails with a matching rotation. Initialize must run before MoveCart, since
 * it fetches the Rigidbody and builds the graph.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class MineCart : MonoBehaviour
    {
        /// <summary>
        /// Default moves at the current Velocity, Departure adds Acceleration each step, and
        /// Arrival decays Velocity while following the stored inertia.
        /// </summary>
        private enum MovementState
        {
            Default,
            Departure,
            Arrival
        }

        [Header("References")]
        public Transform WheelPair1;
        public Transform WheelPair2;
        public Transform Cart;
        public Transform PlayerTarget;
        public RailGraph Rails;

        public float AngleDrag = 0.1f;
        /// <summary>
        /// Distance to the target rail point below which the cart switches to Arrival.
        /// </summary>
        public float ArrivalDistance = 0.5f;
        /// <summary>
        /// Share of Velocity removed per second during Arrival; with 0.1 and Velocity 10, one 0.02
        /// s step removes 0.02.
        /// </summary>
        public float ArrivalDrag = 0.1f;
        public float Acceleration = 20f;
        /// <summary>
        /// Seconds of acceleration granted by each accepted key press.
        /// </summary>
        public float AccelerationDuration = 0.5f;
        [Header("Movement params")]
        public float MaxVelocity;
        public float Velocity;
        /// <summary>
        /// Maps the absolute dot product of the key or inertia direction with the rail segment to a
        /// speed factor.
        /// </summary>
        public AnimationCurve AngleDragCurve;

        /// <summary>
        /// _lastKey stays set after release and only _lastKeyDown is cleared, so the cart keeps
        /// heading for the same target.
        /// </summary>
        private KeyboardVisualizer.VisualKey _lastKey;
        private bool _lastKeyDown;
        private Vector3 _targetPathPos;
        private float _accelerationRemainingTime;
        private Rigidbody _rb;
        private Vector3 _arrivalInertia;
        private MovementState _state;

        /// <summary>
        /// Snaps the cart onto the nearest rail point; Rails.Initialize is called here, so the
        /// graph needs no separate setup.
        /// </summary>
        public void Initialize()
        {
            _rb = GetComponent<Rigidbody>();
            Rails.Initialize();
            _rb.MovePosition(Rails.ClosestPathPoint(transform.position));
            _state = MovementState.Default;
        }

        /// <summary>
        /// Departure is entered whenever acceleration time remains, from Default or Arrival, and
        /// arrival is detected by distance to the target rail point. The timer counts down only
        /// while in Departure; since the decrement runs after the arrival branch zeroes it, it ends
        /// just below zero, which still reads as no acceleration left.
        /// </summary>
        private void UpdateState(float deltaTime)
        {
            if(_state == MovementState.Default)
            {
                if(_accelerationRemainingTime > 0f)
                {
                    _state = MovementState.Departure;
                }
                else if(_lastKey != null && Vector3.Distance(transform.position, _targetPathPos) < ArrivalDistance)
                {
                    // Captures the Rigidbody's current velocity as the heading that Arrival keeps
                    // following.
                    _arrivalInertia = _rb.velocity;
                    _state = MovementState.Arrival;
                }
            }
            else if(_state == MovementState.Departure)
            {
                if(_accelerationRemainingTime <= 0f)
                {
                    _state = MovementState.Default;
                }
                else if(_lastKey != null && Vector3.Distance(transform.position, _targetPathPos) < ArrivalDistance)
                {
                    _arrivalInertia = _rb.velocity;
                    _state = MovementState.Arrival;
                    _accelerationRemainingTime = 0f;
                }
                _accelerationRemainingTime -= deltaTime;
            }
            else if(_state == MovementState.Arrival)
            {
                if(_accelerationRemainingTime > 0f)
                {
                    _state = MovementState.Departure;
                }
            }
        }

        private void ExecuteState(float deltaTime)
        {
            if (_state == MovementState.Default)
            {
                ExecuteDefault(deltaTime);
            }
            else if (_state == MovementState.Departure)
            {
                ExecuteDeparture(deltaTime);
            }
            else if (_state == MovementState.Arrival)
            {
                ExecuteArrival(deltaTime);
            }
        }

        /// <summary>
        /// Moves one step at the current Velocity toward the key without changing speed.
        /// </summary>
        private void ExecuteDefault(float deltaTime)
        {
            //Direction to key
            Vector3 toKey = _lastKey.transform.position - transform.position;
            // Chooses the segment from the nearest node that best points toward the key.
            PathConnection connection = Rails.BestConnection(transform.position, toKey);

            //Direction of rail
            Vector3 forward = connection.End.position - connection.Start.position;
            // The sign of the dot picks the direction of travel along the segment, and its size,
            // through AngleDragCurve, scales the speed; neither vector is normalised, so their
            // lengths feed into the factor too.
            float angleDot = Vector3.Dot(toKey, forward);

            //Compute velocity
            Vector3 landDelta = AngleDragCurve.Evaluate(Mathf.Abs(angleDot)) * Mathf.Sign(angleDot) * forward.normalized * Velocity * deltaTime;

            RailNode closest;
            RailNode other;

            // closest is the node the cart is heading toward and other the one it leaves; a dot of
            // exactly zero counts as heading toward Start.
            if (angleDot > 0)
            {
                other = connection.Start;
                closest = connection.End;
            }
            else
            {
                closest = connection.Start;
                other = connection.End;
            }

            // The step is capped at whichever is nearer, the node ahead or the target, so one step
            // overshoots neither; for example, node 0.3 away, target 1.2 away and a 0.5 step give
            // a step of 0.3.
            Vector3 dir = closest.position - transform.position;
            float magnitude = dir.magnitude;

            Vector3 goal = _targetPathPos - transform.position;
            float goalMag = goal.magnitude;

            //Clamp the complete velocity based on the distance to node and goal
            if (magnitude >= goalMag)
            {
                landDelta = landDelta.normalized * Mathf.Clamp(landDelta.magnitude, 0f, goalMag);
            }
            else
            {
                landDelta = landDelta.normalized * Mathf.Clamp(landDelta.magnitude, 0f, magnitude);
            }

            Vector3 move = transform.position + landDelta;

            // ClosestPathPoint pulls the moved position back onto a segment, and the rotation
            // faces from other toward closest with an up blended between the two nodes.
            _rb.MovePosition(Rails.ClosestPathPoint(move));
            _rb.MoveRotation(Quaternion.LookRotation(Rails.ForwardNearPointBetween(_rb.position, other, closest), Rails.UpNearPointBetween(_rb.position, other, closest)));
        }

        /// <summary>
        /// Same step as ExecuteDefault, except Velocity first grows by Acceleration times deltaTime
        /// up to MaxVelocity; 20 with a 0.02 s step adds 0.4.
        /// </summary>
        private void ExecuteDeparture(float deltaTime)
        {
            //Direction to key
            Vector3 toKey = _lastKey.transform.position - transform.position;
            PathConnection connection = Rails.BestConnection(transform.position, toKey);

            //Direction of rail
            Vector3 forward = connection.End.position - connection.Start.position;
            float angleDot = Vector3.Dot(toKey, forward);

            Velocity = Mathf.Clamp(Velocity + Acceleration * deltaTime, 0f, MaxVelocity);

            //Compute velocity
            Vector3 landDelta = AngleDragCurve.Evaluate(Mathf.Abs(angleDot)) * Mathf.Sign(angleDot) * forward.normalized * Velocity * deltaTime;

            RailNode closest;
            RailNode other;

            if (angleDot > 0)
            {
                other = connection.Start;
                closest = connection.End;
            }
            else
            {
                closest = connection.Start;
                other = connection.End;
            }

            Vector3 dir = closest.position - transform.position;
            float magnitude = dir.magnitude;

            Vector3 goal = _targetPathPos - transform.position;
            float goalMag = goal.magnitude;

            //Clamp the complete velocity based on the distance to node and goal
            if (magnitude >= goalMag)
            {
                landDelta = landDelta.normalized * Mathf.Clamp(landDelta.magnitude, 0f, goalMag);
            }
            else
            {
                landDelta = landDelta.normalized * Mathf.Clamp(landDelta.magnitude, 0f, magnitude);
            }

            Vector3 move = transform.position + landDelta;

            _rb.MovePosition(Rails.ClosestPathPoint(move));
            _rb.MoveRotation(Quaternion.LookRotation(Rails.ForwardNearPointBetween(_rb.position, other, closest), Rails.UpNearPointBetween(_rb.position, other, closest)));
        }

        /// <summary>
        /// Follows the inertia captured on arrival instead of the key direction; Velocity decays by
        /// ArrivalDrag and the step is capped only by the distance to the node ahead, not by the
        /// target.
        /// </summary>
        private void ExecuteArrival(float deltaTime)
        {
            //Direction of rail
            PathConnection connection = Rails.BestConnection(transform.position, _arrivalInertia);
            Vector3 forward = connection.End.position - connection.Start.position;
            float angleDot = Vector3.Dot(_arrivalInertia, forward);

            //Compute velocity
            Velocity = Mathf.Clamp(Velocity - ArrivalDrag * Velocity * deltaTime, 0f, MaxVelocity);
            Vector3 landDelta = AngleDragCurve.Evaluate(Mathf.Abs(angleDot)) * Mathf.Sign(angleDot) * forward.normalized * Velocity * deltaTime;

            RailNode closest;
            RailNode other;

            if (angleDot > 0)
            {
                other = connection.Start;
                closest = connection.End;
            }
            else
            {
                closest = connection.Start;
                other = connection.End;
            }

            //Clamp the complete velocity based on the distance to node and goal
            Vector3 dir = closest.position - transform.position;
            float magnitude = dir.magnitude;

            landDelta = landDelta.normalized * Mathf.Clamp(landDelta.magnitude, 0f, magnitude);

            Vector3 move = transform.position + landDelta;

            _rb.MovePosition(Rails.ClosestPathPoint(move));
            _rb.MoveRotation(Quaternion.LookRotation(Rails.ForwardNearPointBetween(_rb.position, other, closest), Rails.UpNearPointBetween(_rb.position, other, closest)));
        }

        /// <summary>
        /// Nothing moves until a key has been accepted at least once.
        /// </summary>
        public void MoveCart(float deltaTime)
        {
            if(_lastKey == null)
            {
                return;
            }
            UpdateState(deltaTime);
            ExecuteState(deltaTime);
        }

        #region Keyboard
        /// <summary>
        /// A press is accepted only while no key is held: it sets the target to the rail point
        /// nearest the key and restarts the acceleration timer. Presses while another key is held
        /// are ignored.
        /// </summary>
        public void KeyDown(KeyboardVisualizer.VisualKey key)
        {
            if (!_lastKeyDown)
            {
                _lastKey = key;
                _lastKeyDown = true;
                _targetPathPos = Rails.ClosestPathPoint(key.transform.position);
                _accelerationRemainingTime = AccelerationDuration;
            }
        }

        /// <summary>
        /// Releasing any key other than the accepted one has no effect.
        /// </summary>
        public void KeyUp(KeyboardVisualizer.VisualKey key)
        {
            if (key == _lastKey)
            {
                _lastKeyDown = false;
            }
        }
        #endregion

        protected void OnDrawGizmos()
        {
        }
    }
}
