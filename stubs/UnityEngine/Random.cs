// Stand-in for the engine's random number source (value types with real maths).
using System;

namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random rng = new System.Random(12345);

        internal static void InitState(int seed) { rng = new System.Random(seed); }

        // Uniform in [0,1], both ends inclusive.
        public static float value => rng.Next(0x1000001) / (float)0x1000000;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = 2f * value - 1f, phi = 2f * MathF.PI * value, r = MathF.Sqrt(MathF.Max(0f, 1f - z * z));
                return new Vector3(r * MathF.Cos(phi), r * MathF.Sin(phi), z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(value);

        public static Vector2 insideUnitCircle
        {
            get
            {
                float phi = 2f * MathF.PI * value, r = MathF.Sqrt(value);
                return new Vector2(r * MathF.Cos(phi), r * MathF.Sin(phi));
            }
        }

        public static Quaternion rotationUniform
        {
            get
            {   // Shoemake's uniform random unit quaternion
                float u1 = value, a = 2f * MathF.PI * value, b = 2f * MathF.PI * value;
                float s1 = MathF.Sqrt(1f - u1), s2 = MathF.Sqrt(u1);
                return new Quaternion(s1 * MathF.Sin(a), s1 * MathF.Cos(a), s2 * MathF.Sin(b), s2 * MathF.Cos(b));
            }
        }
    }
}
