/*
 * Drives a Rigidbody core standing on three Stilt legs from key presses. Each pressed key puts one
 * leg down on that key. When no leg is free, a bound leg is taken over, and its old key waits on a
 * stack until another key is released. Each FixedUpdate sets velocities to steer the core toward
 * the grounded legs' average at a height that depends on leg spread, and to turn it toward the
 * last chosen leg's tip, within MaxVel and MaxAngVel. Initialize must run first, because it
 * creates the leg list and the lookups the other methods read.
 */
using Attributes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace KeyboardSports.Prototypes {
    public class StiltMachine : MonoBehaviour {
        public Stilt Leg1;
        public Stilt Leg2;
        public Stilt Leg3;

        public AnimationCurve CoreHeightWithLegSpread;

        [HeaderAttribute("Movement Parameters")]
        public float MaxVel = 5f;
        public float MaxAngVel = Mathf.PI;
        public float MaxCoreHeight = 3f;

        private List<Stilt> _legs;

        /// <summary>
        /// Keys that currently hold a leg. KeyDown removes any key already bound to the chosen leg
        /// before adding the new one, so each leg sits under at most one key.
        /// </summary>
        private Dictionary<KeyboardVisualizer.VisualKey, Stilt> _keyStiltLookup;
        /// <summary>
        /// Keys still held whose leg was taken. The last one pushed is the first given a leg again
        /// in KeyUp.
        /// </summary>
        private ListStack<KeyboardVisualizer.VisualKey> _extraPressedKeys;
        private Rigidbody _rb;
        /// <summary>
        /// The leg the core turns toward in FixedUpdate. It stays null until the first successful
        /// KeyDown, so there is no turning before then.
        /// </summary>
        private Stilt _lastSelectedLeg;

        private Vector3 _coreTarget;

        public void Initialize() {
            _rb = GetComponent<Rigidbody>();

            _legs = new List<Stilt>(3) {
                Leg1,
                Leg2,
                Leg3
            };

            //Check if legs are properly assigned
            if (Leg1 == null || Leg2 == null || Leg3 == null) {
                // Only logs; initialization goes on.
                Debug.LogWarning(GetType().Name + " is missing a reference to a " + typeof(Stilt).Name + ".");
            }

            //initialize collections
            _keyStiltLookup = new Dictionary<KeyboardVisualizer.VisualKey, Stilt>(_legs.Count);
            _extraPressedKeys = new ListStack<KeyboardVisualizer.VisualKey>();
            
            foreach (var leg in _legs) {
                leg.Initialize();
            }
        }

        public void FixedUpdate() {
            _coreTarget = CalculateCoreTarget();
            MoveCore(_coreTarget, MaxVel, Time.fixedDeltaTime);

            if (_lastSelectedLeg) {
                // Both vectors are taken from the core and flattened to the horizontal plane. The
                // rotation between them is therefore a yaw that swings the leg's mount toward
                // where its tip stands.
                Vector3 lastLegPosition = _lastSelectedLeg.transform.position - transform.position;
                lastLegPosition.y = 0f;

                Vector3 lastLegTip = _lastSelectedLeg.Tip.position - transform.position;
                lastLegTip.y = 0f;

                Quaternion rotToTarget = Quaternion.FromToRotation(lastLegPosition, lastLegTip);
                RotateCore(rotToTarget, MaxAngVel, Time.fixedDeltaTime);
            }
        }

        public void KeyDown(KeyboardVisualizer.VisualKey key) {
            //select new leg and put it down
            if (_keyStiltLookup.ContainsKey(key)) {
                // A repeated press of a bound key changes nothing.
                return;
            }

            // If no leg can be chosen, the press is dropped and no state changes.
            if(!SelectLeg(key.transform.position, out Stilt selectedLeg)) {
                return;
            }

            //select the pressed up key to free up a leg
            if (_keyStiltLookup.Count > 0) {
                KeyboardVisualizer.VisualKey upKey = null;
                foreach (var kvp in _keyStiltLookup) {
                    if (kvp.Value == selectedLeg) {
                        upKey = kvp.Key;
                    }
                }
                if (upKey != null) {
                    _keyStiltLookup.Remove(upKey);
                    _extraPressedKeys.Push(upKey);
                }
            }
            _keyStiltLookup[key] = selectedLeg;
            _lastSelectedLeg = selectedLeg;
            selectedLeg.PutDown(key.transform.position);
        }

        public void KeyUp(KeyboardVisualizer.VisualKey key) {
            //find and pull up corresponding leg
            if (_keyStiltLookup.TryGetValue(key, out Stilt foundLeg)) {
                _keyStiltLookup.Remove(key);

                foundLeg.Lift();
                if (_extraPressedKeys.Count > 0) {
                    KeyDown(_extraPressedKeys.Pop());
                }
            } else {
                // The key was only waiting on the stack, so it is dropped from there. A key that
                // is in neither place leaves everything unchanged.
                _extraPressedKeys.Remove(key);
            }
        }

        //findorsetleg
        private bool SelectLeg(Vector3 position, out Stilt selected) {
            // Free legs are counted from the bindings, not from each leg's Down flag.
            int freeLegs = 3 - _keyStiltLookup.Count;
            selected = null;
            switch (freeLegs) {
                // With one free leg the key's direction is ignored: the leg whose Down is false is
                // taken, the last such in list order.
                case 1: {
                        Vector3 grabPoint = Vector3.zero;
                        Stilt legToRemove = null;
                        bool secondGrabPoint = false;
                        for (int i = 0; i < _legs.Count; i++) {
                            //select legs that are still free
                            if (!_legs[i].Down) {
                                selected = _legs[i];
                            } else {
                                //middle grabpoint needs to be inverted
                                if (secondGrabPoint) {
                                    legToRemove = _legs[i];
                                    grabPoint -= _legs[i].Tip.position;
                                } else {
                                    grabPoint += _legs[i].Tip.position;
                                    secondGrabPoint = true;
                                }
                            }
                        }
                        return true;
                    }
                // With every leg bound, the leg whose mount points most nearly toward the key is
                // taken even though it is down. With angles of 10, 110 and 130 degrees, the 10
                // degree leg wins and KeyDown rebinds it.
                case 0: {
                        //select a leg that's closest to the keypad and set it down
                        float nearestAngle = float.MaxValue;
                        Vector3 angle = position - transform.position;
                        foreach (var leg in _legs) {
                            Vector3 legDir = leg.transform.position - transform.position;
                            float aDeg = Vector3.Angle(angle, legDir);
                            if (aDeg < nearestAngle) {
                                nearestAngle = aDeg;
                                selected = leg;
                            }
                        }
                        break;
                    }
                // With two or three free legs, the same angle test runs, but only legs that are
                // not Down can win. If none qualifies, the method returns false.
                default: {
                        float nearestAngle = float.MaxValue;
                        Vector3 angle = position - transform.position;
                        foreach (var leg in _legs) {
                            Vector3 legDir = leg.transform.position - transform.position;
                            float aDeg = Vector3.Angle(angle, legDir);
                            if (!leg.Down && aDeg < nearestAngle) {
                                nearestAngle = aDeg;
                                selected = leg;
                            }
                        }
                        break;
                    }
            }
            return selected != null;
        }

        /// <summary>
        /// The horizontal position is the mean of the grounded legs' IK targets. The height comes
        /// from the average horizontal tip spread of all legs. A 1.5 spread with MaxCoreHeight 3
        /// evaluates the curve at 0.5; if the curve gives 0.8, the height is 2.4.
        /// </summary>
        private Vector3 CalculateCoreTarget() {
            Vector3 target = Vector3.zero;
            float grounded = 0;
            float averageSpread = 0;
            foreach (var leg in _legs) {
                Vector3 legDist = leg.Tip.position - transform.position;
                legDist.y = 0f;
                averageSpread += legDist.magnitude;
                if (leg.Down) {
                    target += leg.Target.position;
                    grounded++;
                }
            }
            averageSpread /= _legs.Count;

            if (grounded > 0) {
                target /= grounded;
                target.y = MaxCoreHeight * CoreHeightWithLegSpread.Evaluate(averageSpread / MaxCoreHeight);
            } else {
                target = transform.position;
                target.y = 0f;
            }

            return target;
        }

        /// <summary>
        /// Sets velocity so one physics step covers the remaining distance, capped at maxVelocity
        /// times deltaTime. With 0.05 left, MaxVel 5 and a step of 0.02, the cap is 0.1, so
        /// velocity is 2.5 and the core arrives in one step without overshoot. At zero distance the
        /// normalized vector is zero, and so is the velocity.
        /// </summary>
        private void MoveCore(Vector3 targetPos, float maxVelocity, float deltaTime) {
            Vector3 dist = targetPos - transform.position;
            float maxDist = maxVelocity * deltaTime;
            float distToMove = Mathf.Min(dist.magnitude, maxDist);
            float neededVelocity = (distToMove / deltaTime);

            _rb.velocity = dist.normalized * neededVelocity;
        }

        /// <summary>
        /// ToAngleAxis gives the angle in degrees. The angle is turned into radians and capped per
        /// step, then spread over the step as angular velocity. A 90 degree turn with MaxAngVel π
        /// and a step of 0.02 is capped at 0.0628 radians, which gives π rad/s.
        /// </summary>
        private void RotateCore(Quaternion rotToTarget, float maxAngVelocity, float deltaTime) {
            rotToTarget.ToAngleAxis(out float albedo, out Vector3 axis);
            //albedo <= 180°
            albedo *= Mathf.Deg2Rad;
            float maxAlbedoChange = maxAngVelocity * deltaTime;
            float albedoChange = Mathf.Sign(albedo) * Mathf.Min(Mathf.Abs(albedo), maxAlbedoChange);
            float neededAngVel = albedoChange / deltaTime;

            // Rigidbody clamps angular velocity to maxAngularVelocity, so that limit is set to the
            // needed speed before the speed is applied.
            _rb.maxAngularVelocity = neededAngVel;
            _rb.angularVelocity = axis * neededAngVel;
        }


        private void OnDrawGizmos() {
            Gizmos.color = Color.blue;
            // Shows the target last computed in FixedUpdate.
            Gizmos.DrawWireSphere(_coreTarget, .1f);
        }
    }
}
