// Stand-in for the Unity engine (UnityEngine.dll): keyboard, mouse and touch input. Headless: only what the host
// presses through Player (PressKey, HoldKey, PressMouse, HoldMouse) is down, frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Delete = 127,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        LeftBracket = 91,
        RightBracket = 93,
        E = 101,
        S = 115,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad6 = 262,
        Keypad8 = 264,
        KeypadPlus = 270,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        PageUp = 280,
        PageDown = 281,
        F5 = 286,
        F12 = 293,
        LeftShift = 304,
        LeftControl = 306,
    }

    public sealed class Input
    {
        // Held by the host until released, and pressed by the host for the next frame only.
        internal static readonly HashSet<KeyCode> s_keysHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_keysPressed = new HashSet<KeyCode>();
        internal static readonly HashSet<int> s_mouseHeld = new HashSet<int>();
        internal static readonly HashSet<int> s_mousePressed = new HashSet<int>();

        // Down during this frame, and during the frame before.
        static HashSet<KeyCode> s_keysNow = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_keysBefore = new HashSet<KeyCode>();
        static HashSet<int> s_mouseNow = new HashSet<int>();
        static HashSet<int> s_mouseBefore = new HashSet<int>();

        public static Vector3 mousePosition { get { return Player.MousePosition; } }

        public static bool GetKey(KeyCode key)
        {
            return s_keysNow.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keysNow.Contains(key) && !s_keysBefore.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return s_mouseNow.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_mouseNow.Contains(button) && !s_mouseBefore.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !s_mouseNow.Contains(button) && s_mouseBefore.Contains(button);
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        // At the start of a frame: what the host holds or pressed is down for this frame.
        internal static void NextFrame()
        {
            s_keysBefore = s_keysNow;
            s_keysNow = new HashSet<KeyCode>(s_keysHeld);
            s_keysNow.UnionWith(s_keysPressed);
            s_keysPressed.Clear();

            s_mouseBefore = s_mouseNow;
            s_mouseNow = new HashSet<int>(s_mouseHeld);
            s_mouseNow.UnionWith(s_mousePressed);
            s_mousePressed.Clear();
        }

        internal static void Reset()
        {
            s_keysHeld.Clear();
            s_keysPressed.Clear();
            s_mouseHeld.Clear();
            s_mousePressed.Clear();
            s_keysNow = new HashSet<KeyCode>();
            s_keysBefore = new HashSet<KeyCode>();
            s_mouseNow = new HashSet<int>();
            s_mouseBefore = new HashSet<int>();
        }
    }
}
