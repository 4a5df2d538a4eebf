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
        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool anyKeyDown => keysDown.Count > 0 || buttonsDown.Count > 0;
        public static int touchCount => 0;
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32, Minus = 45,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }
}
