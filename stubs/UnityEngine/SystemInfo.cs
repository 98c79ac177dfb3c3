// Stand-in for the Unity engine (UnityEngine.dll): the device, its graphics, vibration and quality settings.
namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static string graphicsDeviceName { get { return "Headless stand-in"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
    }

    public sealed class Handheld
    {
        public static void Vibrate()
        {
        }
    }

    public sealed class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
