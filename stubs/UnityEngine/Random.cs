// Stand-in for Unity's Random (see README): the game's random draws over System.Random.
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value => (float)(_random.Next(0, 16777217) / 16777216.0);

        /// <summary>A uniformly drawn rotation.</summary>
        public static Quaternion rotation
        {
            get
            {
                double u1 = _random.NextDouble();
                double u2 = _random.NextDouble() * 2 * Math.PI;
                double u3 = _random.NextDouble() * 2 * Math.PI;
                double a = Math.Sqrt(1 - u1);
                double b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }

        /// <summary>A float between min and max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>An int from min included to max excluded (min when they are equal).</summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return _random.Next(min, max);
            }
            if (min > max)
            {
                return _random.Next(max + 1, min + 1);
            }
            return min;
        }
    }
}
