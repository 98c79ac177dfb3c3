// Stand-in for the Unity engine (UnityEngine.dll): the running application, its levels and paths.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public sealed class Application
    {
        internal static string s_loadedLevelName = "";

        public static string loadedLevelName { get { return s_loadedLevelName; } }

        // A desktop player: the Android-only branches stay shut.
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static string persistentDataPath { get { return Player.PersistentDataPath; } }

        // The project's asset folder: its Resources are what Resources.Load reads.
        public static string dataPath { get { return Player.DataPath; } }

        public static int targetFrameRate { get; set; } = -1;

        // The level is loaded at the start of the next frame; everything not kept by DontDestroyOnLoad goes.
        public static void LoadLevel(string name)
        {
            Player.RequestLoad(name, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            Player.RequestLoad(name, true);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return Player.RequestLoad(levelName, true);
        }

        public static void OpenURL(string url)
        {
            System.Console.WriteLine("[OpenURL] " + url);
        }

        public static void Quit()
        {
            Player.Quit();
        }

        internal static void Reset()
        {
            s_loadedLevelName = "";
            targetFrameRate = -1;
        }
    }
}
