// A stand-in for the Unity engine: input as the host feeds it, frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Space, Escape, UpArrow, DownArrow, RightArrow, LeftArrow, A, D, E, G, Q, R, S, T, W, Z, Mouse0 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Host-facing (Unity has no setters): the state of the current frame.
        public static Touch[] touchState = new Touch[0];
        public static HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static int touchCount => touchState.Length;
        public static Touch[] touches => (Touch[])touchState.Clone();

        public static Touch GetTouch(int index) => touchState[index];

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        /// <summary>
        /// Only button 0 can read true here, through KeyCode.Mouse0 in the pressed set; Unity also
        /// reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed.Contains(KeyCode.Mouse0);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
    }
}
