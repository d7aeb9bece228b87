/*
 * Counts Cleanable objects leaving a trigger box and reports the area as clean once that count
 * reaches the number of Cleanables present at Awake minus seven.
 */
using UnityEngine;

namespace KeyboardSports.House
{
    [RequireComponent(typeof(BoxCollider))]
    public class CleanedTrophiesCounter : MonoBehaviour
    {
        public int CleanedTrophies { get; private set; }

        public float borderForce = 5;

        private int trophyCount;

        private bool hasStartedRecordingGifs = false;

        private void Awake()
        {
            CleanedTrophies = 0;
            GetComponent<Collider>().isTrigger = true;
            var items = GameObject.FindObjectsOfType<Cleanable>();
            // With 20 Cleanables in the scene, 13 exits are needed.
            trophyCount = items.Length - 7;
        }

        private void OnTriggerExit(Collider other)
        {
            var item = other.attachedRigidbody.gameObject.GetComponent<Cleanable>();
            if (item != null)
            {
                item.IsClean();
                // Every exit counts, so an object that leaves, re-enters and leaves again is
                // counted twice.
                CleanedTrophies += 1;

                if (!hasStartedRecordingGifs && IsClean())
                {
                    hasStartedRecordingGifs = true;
                }
            }
        }

        public bool IsClean()
        {
            return CleanedTrophies >= trophyCount;
        }
    }
}
