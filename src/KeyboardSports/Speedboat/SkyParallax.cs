/*
 * Places the sun each frame on the straight line between two local positions, with the public T
 * choosing the point: 0 gives the start position, 1 the stop position.
 */
using UnityEngine;

namespace KeyboardSports.Speedboat
{
    public class SkyParallax : MonoBehaviour
    {

        public float T;

        [SerializeField]
        Transform sunTransform;

        [SerializeField]
        Vector3 sunPositionStart;

        [SerializeField]
        Vector3 sunPositionStop;

        // Update is called once per frame
        void Update()
        {
            // Vector3.Lerp clamps T, so values below 0 or above 1 leave the sun at an end point.
            sunTransform.localPosition = Vector3.Lerp(sunPositionStart, sunPositionStop, T);
        }
    }
}
