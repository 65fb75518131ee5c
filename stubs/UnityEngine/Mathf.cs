// Engine stand-in (UnityEngine): Mathf and Random.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = 0.0174532924f;
        public const float Rad2Deg = 57.29578f;
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        public static float Clamp01(float value)
        {
            return value < 0f ? 0f : value > 1f ? 1f : value;
        }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

        /// <summary>
        /// Internal here, while Unity's Mathf.LerpUnclamped is public, so code outside this
        /// assembly cannot call it.
        /// </summary>
        internal static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();
        private static int _seed;

        public static int seed
        {
            get { return _seed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            _seed = seed;
            // This seeds System.Random, so a given seed yields a different sequence here than
            // Unity's own generator gives for the same seed.
            _random = new System.Random(seed);
        }

        /// A float in [0, 1], both ends included.
        public static float value
        {
            get { return (float)(_random.Next(0, 16777217) / 16777216.0); }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return _random.Next(minInclusive, maxExclusive);
        }
    }
}
