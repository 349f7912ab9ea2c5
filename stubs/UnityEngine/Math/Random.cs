// Stand-in for Unity's Random (value types of the engine).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();
        private static int currentSeed;

        public static void InitState(int seed)
        {
            currentSeed = seed;
            // The same seed replays the same System.Random sequence, but its numbers differ from
            // what Unity's generator gives for that seed.
            rng = new System.Random(seed);
        }

        [Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
        public static int seed { get => currentSeed; set => InitState(value); }

        // Uniform in [0, 1], both ends included.
        public static float value => rng.Next(16777217) / 16777216f;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        // Max is exclusive; equal bounds give min; reversed bounds give a value in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)rng.NextInt64(minInclusive, maxExclusive);
            if (minInclusive > maxExclusive) return (int)(minInclusive - rng.NextInt64((long)minInclusive - maxExclusive));
            return minInclusive;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2f * MathF.PI;
                float radius = MathF.Sqrt(value);
                return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(value);

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = 2f * value - 1f;
                float angle = value * 2f * MathF.PI;
                float r = MathF.Sqrt(MathF.Max(0f, 1f - z * z));
                return new Vector3(r * MathF.Cos(angle), r * MathF.Sin(angle), z);
            }
        }

        // Uniformly distributed rotation (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                float u1 = value, u2 = value * 2f * MathF.PI, u3 = value * 2f * MathF.PI;
                float a = MathF.Sqrt(1f - u1), b = MathF.Sqrt(u1);
                return new Quaternion(a * MathF.Sin(u2), a * MathF.Cos(u2), b * MathF.Sin(u3), b * MathF.Cos(u3));
            }
        }

        public static Quaternion rotationUniform => rotation;
    }
}
