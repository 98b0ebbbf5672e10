// Stand-in for the Unity engine's API: Random (seeded System.Random behind Unity's calls).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed
        {
            get => s_Seed;
            set { s_Seed = value; s_Rng = new System.Random(value); }
        }

        // Uniform in [0, 1], both ends included.
        public static float value => (float)(s_Rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));

        public static float Range(float min, float max) => min + (max - min) * value;

        // max is left out; with max < min the result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max) return s_Rng.Next(min, max);
            return min > max ? min - s_Rng.Next(0, min - max) : min;
        }

        // Uniformly distributed rotation (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                double u1 = s_Rng.NextDouble(), u2 = s_Rng.NextDouble() * 2 * Math.PI, u3 = s_Rng.NextDouble() * 2 * Math.PI;
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }
}
