// Stand-in for Unity's Time (UnityEngine): frame clock advanced by FrameDriver.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_Realtime;
        private static float s_TimeScale = 1f;

        public static float time => (float)s_Time;
        public static float deltaTime { get; private set; }
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => (float)s_Realtime;
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = value < 0f ? 0f : value;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            s_UnscaledTime += dt;
            // Unity's realtimeSinceStartup follows the wall clock; here it only grows by each
            // frame's dt, the same as unscaled time.
            s_Realtime += dt;
            deltaTime = dt * s_TimeScale;
            s_Time += deltaTime;
        }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_Realtime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
        }
    }
}
