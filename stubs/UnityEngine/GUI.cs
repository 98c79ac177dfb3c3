// Stand-in for the Unity engine (UnityEngine.dll): the immediate-mode GUI; nothing is drawn.
namespace UnityEngine
{
    public class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void Label(Rect position, string text)
        {
        }
    }
}
