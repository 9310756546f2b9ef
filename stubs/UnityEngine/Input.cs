// Stand-in for Unity's Input, KeyCode and Time (engine stand-in, not Unity's code): the host sets
// the mouse and keys through the setters below; a frame is 1/30 s.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 1f / 30f;
        public static float fixedDeltaTime => 0.02f;
    }

    /// <summary>What the mouse and keyboard did. Each "next frame" state set by the host is seen
    /// while the next Engine.Frame() runs, then the pulses are cleared.</summary>
    public static class Input
    {
        static Vector3 mouse = new Vector3(640f, 360f, 0f); // the screen's centre until set
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
        static readonly HashSet<int> mouseHeld = new HashSet<int>(), mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
        static float scroll;

        public static Vector3 mousePosition => mouse;
        public static bool GetKey(KeyCode k) => IsMouse(k) ? GetMouseButton(k - KeyCode.Mouse0) : held.Contains(k) || tapped.Contains(k);
        public static bool GetKeyDown(KeyCode k) => IsMouse(k) ? GetMouseButtonDown(k - KeyCode.Mouse0) : down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => IsMouse(k) ? GetMouseButtonUp(k - KeyCode.Mouse0) : up.Contains(k);
        static bool IsMouse(KeyCode k) => k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6;
        public static bool GetMouseButton(int b) => mouseHeld.Contains(b);
        public static bool GetMouseButtonDown(int b) => mouseDown.Contains(b);
        public static bool GetMouseButtonUp(int b) => mouseUp.Contains(b);

        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0f;

        // ---- stand-in setters for the host ----

        /// <summary>Pixels, origin bottom left.</summary>
        public static void SetMousePosition(float x, float y) => mouse = new Vector3(x, y, 0f);
        /// <summary>Next frame: GetKeyDown, GetKey and GetKeyUp all true (press and release).</summary>
        public static void PressKey(KeyCode k) { down.Add(k); up.Add(k); tapped.Add(k); }
        /// <summary>Next frame GetKeyDown; GetKey true until ReleaseKey.</summary>
        public static void HoldKey(KeyCode k) { if (held.Add(k)) down.Add(k); }
        /// <summary>Next frame GetKeyUp; GetKey false.</summary>
        public static void ReleaseKey(KeyCode k) { if (held.Remove(k)) up.Add(k); }
        /// <summary>Next frame GetMouseButtonDown; GetMouseButton true until released.</summary>
        public static void PressMouse(int button) { if (mouseHeld.Add(button)) mouseDown.Add(button); }
        /// <summary>Next frame GetMouseButtonUp.</summary>
        public static void ReleaseMouse(int button) { if (mouseHeld.Remove(button)) mouseUp.Add(button); }
        /// <summary>Next frame GetAxis("Mouse ScrollWheel") == delta.</summary>
        public static void Scroll(float delta) => scroll = delta;

        internal static void EndFrame()
        {
            down.Clear(); up.Clear(); tapped.Clear();
            mouseDown.Clear(); mouseUp.Clear();
            scroll = 0f;
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            mouseHeld.Clear();
            mouse = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40,
        RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270,
        KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
        Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }
}
