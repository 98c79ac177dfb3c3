// Stand-in for the Unity engine (UnityEngine.dll): keyboard, mouse and touch input. Headless: nothing is ever pressed.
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
        public static Vector3 mousePosition { get { return Player.MousePosition; } }

        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}
