/*
 * Moves the camera toward a height set by UpdateTarget at a constant speed, once per frame after
 * the other updates.
 */
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class PlatformerCamera : MonoBehaviour
    {
        private Vector3 target;
        private bool move;

        [SerializeField] private float yCamCenterOffset = 1.23f;
        [SerializeField] private float speed = 5f;

        private void Start()
        {
            target = transform.position;
        }

        /// <summary>
        /// Keeps the current X and Z and aims Y at the given height plus yCamCenterOffset; y = 2
        /// gives a target Y of 3.23.
        /// </summary>
        public void UpdateTarget(float y)
        {
            target = transform.position;
            target.y = y + yCamCenterOffset;
        }

        private void LateUpdate()
        {
            // MoveTowards moves at most speed times deltaTime per frame and stops at the target.
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }
}
