// Stand-in for the Unity engine (not Unity's code): input whose state the host sets between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape, JoystickButton4, JoystickButton5 }

    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Input
    {
        // Each held input with the frame in which its press began.
        static Dictionary<string, float> _axes = new Dictionary<string, float>();
        static Dictionary<string, int> _pressed = new Dictionary<string, int>();

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        /// <summary>
        /// The host's part: sets a button or axis by its name (a button is held at any value but 0).
        /// </summary>
        public static void Set(string name, float value)
        {
            if (value != 0 && GetAxis(name) == 0)
                _pressed[name] = Time.frameCount + 1;
            _axes[name] = value;
        }

        public static void SetKey(KeyCode key, bool held) { Set(key.ToString(), held ? 1 : 0); }
        public static void SetMouseButton(int button, bool held) { Set("mouse " + button, held ? 1 : 0); }

        public static float GetAxis(string axisName) { return _axes.TryGetValue(axisName, out var value) ? value : 0; }
        public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0; }

        public static bool GetButtonDown(string buttonName)
        {
            return GetButton(buttonName) && _pressed.TryGetValue(buttonName, out var frame) && frame == Time.frameCount;
        }

        public static bool GetKeyDown(KeyCode key) { return GetButtonDown(key.ToString()); }
        public static bool GetMouseButton(int button) { return GetButton("mouse " + button); }
        public static bool GetMouseButtonDown(int button) { return GetButtonDown("mouse " + button); }
    }
}
