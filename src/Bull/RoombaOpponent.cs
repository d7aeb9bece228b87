/*
 * After a start delay, steers a rigidbody toward the nearest confetti, speeding up while it drives
 * and slowing to a crawl while it sucks a piece up. The chase point is smoothed and the velocity
 * eased. Each frame OnMove reports the effective speed, and OnSuck follows while a piece is in
 * range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Bull
{
    public class RoombaOpponent : MonoBehaviour
    {
        public event Action<float> OnMove;
        public event Action<float> OnSuck;
        [SerializeField] public float startDelay = 10.0f;

        [SerializeField] private ConfettiSpawner confetiSpawner;
        [SerializeField] private float speed;
        private float currentSpeed;
        private Vector3 targetPosition;
        private Vector3 targetVelocity;
        private bool isActive;

        private Rigidbody rigid;

        /// <summary>
        /// Runs as a coroutine: the rigidbody is cached at once, but Update does nothing until
        /// startDelay seconds have passed.
        /// </summary>
        IEnumerator Start()
        {
            rigid = GetComponent<Rigidbody>();

            yield return new WaitForSeconds(startDelay);

            isActive = true;
        }

        void Update()
        {
            if (!isActive) return;

            // move towards nearest confetti
            var nearest = confetiSpawner.GetNearest(transform.position);
            // With no confetti left, it heads to (0, 0, -10).
            Vector3 target = nearest != null ? nearest.transform.position : Vector3.zero - Vector3.forward * 10f;
            targetPosition = Vector3.SmoothDamp(targetPosition, target, ref targetVelocity, 0.5f);

            var dir = (targetPosition - transform.position);
            dir.y = 0f;
            // The direction is capped at unit length only beyond one unit, so nearer targets scale
            // the velocity down; a target 0.5 units away gives half of currentSpeed.
            if (dir.magnitude > 1f)
            {
                dir.Normalize();
            }

            rigid.velocity = Vector3.MoveTowards(rigid.velocity, dir * currentSpeed, Time.deltaTime * 2f);

            OnMove?.Invoke(dir.magnitude * currentSpeed);

            var distanceThreshold = 0.3f;
            var acceleration = 0.2f;

            // Within 0.3 units, currentSpeed eases toward 0.5 at 2 per second; otherwise it climbs
            // toward speed at only 0.2 per second.
            if (nearest != null && dir.magnitude < distanceThreshold)
            {
                var maxSpeed = 0.5f;
                var suctionAcceleration = 2.0f;
                currentSpeed = Mathf.MoveTowards(currentSpeed, maxSpeed, Time.deltaTime * suctionAcceleration);
                nearest.Suck(transform.position);

                OnSuck?.Invoke(1);
            }
            else
            {
                currentSpeed = Mathf.MoveTowards(currentSpeed, speed, Time.deltaTime * acceleration);
            }
        }
    }
}
