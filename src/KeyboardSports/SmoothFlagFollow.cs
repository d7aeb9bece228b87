/*
 * Copies the target's world position onto this object every frame, using a transform cached in
 * Awake; rotation is not copied.
 */
using UnityEngine;

namespace KeyboardSports
{
    public class SmoothFlagFollow : MonoBehaviour
    {
        public Transform target;

        private Transform t;
        private void Awake()
        {
            t = transform;
        }

        // Update is called once per frame
        void Update()
        {
            t.position = target.position;
        }
    }
}
