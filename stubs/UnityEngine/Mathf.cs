// Stand-in for Unity's Mathf (UnityEngine): the float/int helpers the game calls.
using System;

namespace UnityEngine
{
    public static partial class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        public static float Min(float a, float b) => a < b ? a : b;

        public static int Min(int a, int b) => a < b ? a : b;

        public static float Max(float a, float b) => a > b ? a : b;

        public static int Max(int a, int b) => a > b ? a : b;

        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
    }
}
