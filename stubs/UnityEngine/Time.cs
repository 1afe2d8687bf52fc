// Stand-in for UnityEngine.Time: a simulated clock advanced one 1/60 s frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        internal const float frameLength = 1f / 60f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// Every frame lasts exactly 1/60 s, real time included, whereas Unity measures the wall
        /// clock.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = frameLength;
            realtimeSinceStartup += frameLength;
            deltaTime = frameLength * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
