/*
 * Moves a set of transforms through a box at a constant velocity. On each axis, an object that
 * leaves through one face comes back in through the opposite face. The box is drawn as a yellow
 * wire gizmo, and its bounds and velocity can be read but not changed from outside. Update does
 * nothing while objects is null.
 */
using UnityEngine;

namespace Skidiving
{
    public class SpawnSpace : MonoBehaviour
    {
        [SerializeField]
        private Bounds bounds;
        [SerializeField]
        private GameObject[] prefabs;

        [SerializeField]
        private Transform parent;
        [SerializeField]
        private int count;
        [SerializeField]
        private Vector3 velocity;

        private Transform[] objects;

        public Bounds SpaceBounds { get { return bounds; } }
        public Vector3 Velocity { get { return velocity; } }

        private void Awake()
        {
        }

        /// <summary>
        /// Returns a random point inside bounds, with each axis drawn independently from its min to
        /// its max.
        /// </summary>
        private Vector3 RandomPointInBox()
        {
            var min = bounds.min;
            return new Vector3(
                Random.Range(min.x, bounds.max.x),
                Random.Range(bounds.min.y, bounds.max.y),
                Random.Range(bounds.min.z, bounds.max.z)
            );
        }

        private void Update()
        {
            if (objects == null)
                return;

            for(int i = 0; i < objects.Length; i++)
            {
                var obj = objects[i];
                // Bounds are compared with localPosition, so they are read in the space of each
                // object's parent.
                var futurePos = obj.localPosition + velocity * Time.deltaTime;

                if(futurePos.x < bounds.min.x)
                {
                    // The wrap keeps the overshoot. For example, with an x range of 0 to 10, a
                    // step to -0.5 ends at 9.5.
                    futurePos.x = bounds.max.x + (futurePos.x - bounds.min.x);
                }
                if (futurePos.x > bounds.max.x)
                {
                    // Mirror of the case above: with an x range of 0 to 10, a step to 10.3 ends at
                    // 0.3.
                    futurePos.x = bounds.min.x + (futurePos.x - bounds.max.x);
                }

                if (futurePos.y < bounds.min.y)
                {
                    futurePos.y = bounds.max.y + (futurePos.y - bounds.min.y);
                }
                if (futurePos.y > bounds.max.y)
                {
                    futurePos.y = bounds.min.y + (futurePos.y - bounds.max.y);
                }

                if (futurePos.z < bounds.min.z)
                {
                    futurePos.z = bounds.max.z + (futurePos.z - bounds.min.z);
                }
                if (futurePos.z > bounds.max.z)
                {
                    futurePos.z = bounds.min.z + (futurePos.z - bounds.max.z);
                }

                obj.localPosition = futurePos;
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            // Extents are half-sizes, so doubling them gives the full size that DrawWireCube
            // takes.
            Gizmos.DrawWireCube(bounds.center, bounds.extents * 2);
        }

    }
}
