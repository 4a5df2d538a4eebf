// Stand-in for UnityEngine.Input: keys, buttons and axes read a state the host or a test sets.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keysSet = new HashSet<KeyCode>(), keysPrev = new HashSet<KeyCode>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly HashSet<string> buttonsSet = new HashSet<string>(), buttonsPrev = new HashSet<string>();
        static HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Test/host hook: holds or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) keysSet.Add(key); else keysSet.Remove(key); }
        /// <summary>Test/host hook: holds or releases a virtual button (e.g. "Submit") from the next frame on.</summary>
        public static void SetButton(string name, bool pressed) { if (pressed) buttonsSet.Add(name); else buttonsSet.Remove(name); }
        /// <summary>Test/host hook: sets an axis value (read by GetAxis and GetAxisRaw).</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void ClearState()
        {
            foreach (var s in new[] { keysSet, keysPrev, keys, keysDown, keysUp }) s.Clear();
            foreach (var s in new[] { buttonsSet, buttonsPrev, buttons, buttonsDown, buttonsUp }) s.Clear();
            axes.Clear();
        }

        /// <summary>Computes this frame's held, down and up states from the set state and last frame's.</summary>
        internal static void BeginFrame()
        {
            keys = new HashSet<KeyCode>(keysSet);
            keysDown = new HashSet<KeyCode>(keys.Except(keysPrev));
            keysUp = new HashSet<KeyCode>(keysPrev.Except(keys));
            keysPrev.Clear(); keysPrev.UnionWith(keys);
            buttons = new HashSet<string>(buttonsSet);
            buttonsDown = new HashSet<string>(buttons.Except(buttonsPrev));
            buttonsUp = new HashSet<string>(buttonsPrev.Except(buttons));
            buttonsPrev.Clear(); buttonsPrev.UnionWith(buttons);
        }

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetButton(string name) => buttons.Contains(name);
        public static bool GetButtonDown(string name) => buttonsDown.Contains(name);
        public static bool GetButtonUp(string name) => buttonsUp.Contains(name);
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool anyKey => keys.Count > 0 || buttons.Count > 0;
        public static bool anyKeyDown => keysDown.Count > 0 || buttonsDown.Count > 0;
        public static int touchCount => 0;
        public static Vector3 mousePosition => Vector3.zero;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }
}
