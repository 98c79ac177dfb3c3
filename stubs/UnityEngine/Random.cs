// Stand-in for the Unity engine (UnityEngine.dll): the engine's seeded random numbers.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int s_seed = Environment.TickCount;
        /// <summary>
        /// The numbers come from System.Random, so a given seed yields another sequence than the
        /// same seed in Unity.
        /// </summary>
        static System.Random s_rng = new System.Random(s_seed);

        public static int seed
        {
            get { return s_seed; }
            set
            {
                s_seed = value;
                s_rng = new System.Random(value);
            }
        }

        // In [0, 1], both ends included.
        public static float value
        {
            get { return s_rng.Next(0, 16777217) / 16777216f; }
        }

        // max included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // max excluded; an empty range gives min.
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            return s_rng.Next(min, max);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = (float)(s_rng.NextDouble() * 2.0 * Math.PI);
                float radius = MathF.Sqrt((float)s_rng.NextDouble());
                return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = (float)(s_rng.NextDouble() * 2.0 - 1.0);
                float angle = (float)(s_rng.NextDouble() * 2.0 * Math.PI);
                float r = MathF.Sqrt(1f - z * z);
                return new Vector3(r * MathF.Cos(angle), r * MathF.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * MathF.Cbrt((float)s_rng.NextDouble()); }
        }

        public static Quaternion rotation
        {
            get
            {
                Vector3 axis = onUnitSphere;
                return Quaternion.AngleAxis((float)(s_rng.NextDouble() * 360.0), axis);
            }
        }
    }
}
