// Stand-in for the Unity engine (UnityEngine.dll): the immediate-mode GUI; nothing is drawn, the labels
// of the last GUI pass (OnGUI, after LateUpdate) are kept as text.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        public static Color color { get; set; } = Color.white;

        // The labels drawn in the last GUI pass.
        public static readonly List<string> labels = new List<string>();

        /// <summary>
        /// The position is ignored; Unity draws the label there.
        /// </summary>
        public static void Label(Rect position, string text)
        {
            labels.Add(text);
        }
    }
}
