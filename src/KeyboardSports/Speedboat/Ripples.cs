using UnityEngine;

namespace KeyboardSports.Speedboat
{
    public class Ripples : MonoBehaviour
    {
        // References

        [Header("References")]
        [SerializeField]
        Ripple[] ripples;

        // Transforms, and positions cached
        Transform[] rippleTransforms;
        Vector3[] ripplePositions;

        /// <summary>
        /// Maps depth z to a speed factor; the default is flat 1, so all ripples move at Speed
        /// unless the curve is edited.
        /// </summary>
        [SerializeField]
        AnimationCurve zToSpeedRatio = AnimationCurve.Linear(-5f, 1f, 5f, 1f);

        // This two describe where are the ripples going to appear.
        // Both should be ouside of view maximum distance.
        [SerializeField]
        float minX;
        [SerializeField]
        float maxX = 25f;

        public float Speed;
        
        private void Awake()
        {
            rippleTransforms = new Transform[ripples.Length];
            ripplePositions = new Vector3[ripples.Length];

            for (int i = 0; i < ripples.Length; i++)
            {
                rippleTransforms[i] = ripples[i].transform;
                ripplePositions[i] = rippleTransforms[i].localPosition;
            }
        }

        private void Update()
        {
            for (int i = 0; i < ripples.Length; i++)
            {
                Vector3 position = ripplePositions[i];

                position += Vector3.left * zToSpeedRatio.Evaluate(position.z) * Speed * Time.deltaTime;

                // If the ripple is out of bounds, make it appear on the right
                if (position.x < minX)
                {
                    // Wraps by the overshoot, e.g. minX 0, maxX 25, x at -0.5 gives 24.5, so
                    // spacing between ripples is kept.
                    position.x = maxX - (minX - position.x);

                    // Don't move them up or down, the RectTransform limits check for this
                }

                rippleTransforms[i].localPosition = position;
                ripplePositions[i] = position;
                
            }
        }
    }
}
