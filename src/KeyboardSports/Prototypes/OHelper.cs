using System;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public static class OHelper
    {
        /// <summary>
        /// Conceptually quite different from Lerp. Given a point between a and b, this function will give you the associated t value. 
        /// The returned value won't be clamped.
        /// </summary>
        /// <param name="p">Mustn't be lying outside the trajectory, even if it might be in the same direction</param>
        public static float InverseLerp(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ba = b - a;
            float magBa = ba.magnitude;

            // A degenerate segment returns 0 instead of dividing by zero.
            if (Mathf.Approximately(magBa, 0f))
            {
                return 0f;
            }

            ba.Normalize();

            Vector3 pa = p - a;
            float dba = Vector3.Dot(pa, ba);

            // Projection length over segment length; for example, with a = 0, b = (2,0,0) and p =
            // (1,5,0) the result is 0.5.
            return dba / magBa;
        }

        /// <summary>
        /// Returns a random value between min and max, distributed according to the given curve.
        /// Falls back to a uniform value once maxAttempts samples have been rejected.
        /// </summary>
        public static float NonUniformRandom(AnimationCurve distribution, float min, float max, int maxAttempts = 20)
        {
            float x, y;

            // Rejection sampling: x is kept with probability curve(x), so curve values at or above
            // 1 always accept and values at or below 0 never do.
            for(int i = 0; ; i++)
            {
                if(i < maxAttempts)
                {
                    x = UnityEngine.Random.Range(0f, 1f);
                    y = UnityEngine.Random.Range(0f, 1f);
                }
                else
                {
                    // After maxAttempts rejections it returns a uniform value, so curves that are
                    // mostly zero are effectively uniform.
                    return UnityEngine.Random.Range(min, max);
                }

                if(distribution.Evaluate(x) >= y)
                {
                    break;
                }
            }

            // Maps the accepted x from [0, 1] onto [min, max].
            return min + x * (max - min);
        }
    }
}
