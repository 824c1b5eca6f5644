// Stand-in for Unity's Random (UnityEngine): seedable random numbers (int Range excludes max, float Range includes it).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        // In [0, 1], both ends included.
        public static float value => (float)(s_Random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return s_Random.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + value * (maxInclusive - minInclusive);
        }
    }
}
