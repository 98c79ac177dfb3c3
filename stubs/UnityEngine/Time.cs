// Stand-in for the Unity engine (UnityEngine.dll): game time, advanced by Player.Step one fixed frame at a time.
namespace UnityEngine
{
    public sealed class Time
    {
        static double s_time;
        static double s_unscaledTime;
        static double s_levelLoadTime;
        static float s_timeScale = 1f;

        public static float time { get { return (float)s_time; } }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        public static float unscaledDeltaTime { get; private set; }
        // Follows the frames too (1/30 s each), so that runs do not depend on the machine's speed.
        public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(s_time - s_levelLoadTime); } }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float frameTime)
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * s_timeScale;
            s_unscaledTime += frameTime;
            s_time += deltaTime;
        }

        internal static void LevelLoaded()
        {
            s_levelLoadTime = s_time;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_unscaledTime = 0;
            s_levelLoadTime = 0;
            s_timeScale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
