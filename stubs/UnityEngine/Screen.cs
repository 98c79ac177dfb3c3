// Stand-in for the Unity engine (UnityEngine.dll): the display, a 1280x720 landscape screen.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3,
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            // The new size shows at once here, while Unity applies a resolution change only when
            // the current frame ends; the fullscreen flag and refresh rate are ignored in this
            // stub.
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            width = 1280;
            height = 720;
            orientation = ScreenOrientation.LandscapeLeft;
            sleepTimeout = SleepTimeout.SystemSetting;
            autorotateToPortrait = true;
            autorotateToPortraitUpsideDown = true;
            autorotateToLandscapeLeft = true;
            autorotateToLandscapeRight = true;
        }
    }
}
