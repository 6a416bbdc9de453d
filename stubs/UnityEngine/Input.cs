// Stand-in for UnityEngine.Input and KeyCode; the start sets the state through the static host members.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Escape, Q, R }

    public static class Input
    {
        static HashSet<string> pending = new HashSet<string>(), down = new HashSet<string>();
        static bool held, wasHeld, pressed;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Always (0, 0, -1) in this stub, whereas Unity reads the device's accelerometer each
        /// frame.
        /// </summary>
        public static Vector3 acceleration => new Vector3(0, 0, -1);
        public static string[] joystickNames { get => names; set => names = value ?? new string[0]; }
        static string[] names = new string[0];

        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString().ToLowerInvariant());
        public static bool GetKeyDown(string key) => down.Contains(key.ToLowerInvariant());
        /// <summary>
        /// Only button 0 is tracked here, so any other button gives false, unlike Unity, which
        /// reports each mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        public static string[] GetJoystickNames() => names;

        // host side: GetKeyDown(key) is true during the next Frame() only.
        public static void PressKey(KeyCode key) => pending.Add(key.ToString().ToLowerInvariant());
        public static void PressKey(string key) => pending.Add(key.ToLowerInvariant());
        // GetMouseButtonDown(0) is true in the first frame the button is held.
        public static void SetMouse(bool held, Vector3 position) { Input.held = held; mousePosition = position; }

        internal static void BeginFrame()
        {
            (down, pending) = (pending, down);
            pressed = held && !wasHeld;
        }
        internal static void EndFrame() { down.Clear(); wasHeld = held; pressed = false; }
        internal static void Clear()
        {
            pending.Clear(); down.Clear();
            held = wasHeld = pressed = false;
            mousePosition = new Vector3();
            names = new string[0];
        }
    }
}
