// Stand-in for the Unity engine: Input, whose keys, mouse and touches the host sets (the Set* members are stand-in additions).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly bool[] buttonsHeld = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static string inputString { get; set; } = "";
        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
        public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }
        public static Touch GetTouch(int index) { return currentTouches[index]; }

        /// <summary>
        /// An axis the host never set with SetAxis gives 0 in this stub. Unity instead throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        // Host: press or release a key; GetKeyDown/GetKeyUp answer true until the end of the next frame.
        public static void SetKey(KeyCode key, bool held)
        {
            if (held == keysHeld.Contains(key)) return;
            if (held) { keysHeld.Add(key); keysDown.Add(key); }
            else { keysHeld.Remove(key); keysUp.Add(key); }
        }

        public static void SetMouseButton(int button, bool held)
        {
            if (held == buttonsHeld[button]) return;
            buttonsHeld[button] = held;
            if (held) buttonsDown[button] = true;
            else buttonsUp[button] = true;
        }

        public static void SetTouches(params Touch[] touches) { currentTouches = touches ?? new Touch[0]; }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static KeyCode[] KeysDown() { var keys = new KeyCode[keysDown.Count]; keysDown.CopyTo(keys); return keys; }

        internal static KeyCode[] KeysUp() { var keys = new KeyCode[keysUp.Count]; keysUp.CopyTo(keys); return keys; }

        internal static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            for (int i = 0; i < 3; i++) buttonsDown[i] = buttonsUp[i] = false;
            inputString = "";
        }

        internal static void Reset()
        {
            EndFrame();
            keysHeld.Clear();
            for (int i = 0; i < 3; i++) buttonsHeld[i] = false;
            axes.Clear();
            currentTouches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Unity's TouchPhase also has Stationary (2), which this stub leaves out. The other members
    /// keep Unity's values.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, DoubleQuote = 34, Quote = 39, Plus = 43, Comma = 44, Minus = 45, Period = 46,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Greater = 62, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        E = 101, Q = 113, R = 114, T = 116, W = 119,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270,
        UpArrow = 273, LeftArrow = 276,
        CapsLock = 301, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308
    }
}
