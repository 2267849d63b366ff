// Stand-in for the Unity engine's API (not the engine): the math and random members the scripts use.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        /// <summary>
        /// Throws when min &gt; max; Unity's Clamp doesn't.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);

        // Unity rounds half to even, as Math.Round does.
        public static float Round(float f) => (float)Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // max is exclusive.
        public static int Range(int min, int max) => random.Next(min, max);
    }
}
