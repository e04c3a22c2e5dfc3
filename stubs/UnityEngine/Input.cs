// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// Input backed by state that the start or a test sets: keys and touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>SetKey holds a key until set up; GetKeyDown is true until the end of the frame after the change (set, then step one frame).</summary>
    public static class Input
    {
        private static readonly Dictionary<KeyCode, bool> s_Keys = new Dictionary<KeyCode, bool>();
        private static readonly Dictionary<KeyCode, int> s_KeyFrame = new Dictionary<KeyCode, int>();
        private static Touch[] s_Touches = new Touch[0];

        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }
        public static bool GetKey(KeyCode key) { return s_Keys.TryGetValue(key, out bool d) && d; }
        public static bool GetKeyDown(KeyCode key) { return GetKey(key) && s_KeyFrame.TryGetValue(key, out int f) && Time.frameCount <= f + 1; }

        public static void SetKey(KeyCode key, bool down)
        {
            if (GetKey(key) == down) return;
            s_Keys[key] = down;
            s_KeyFrame[key] = Time.frameCount;
        }
        public static void SetTouches(params Touch[] touches) { s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }
        public static void ResetState() { s_Keys.Clear(); s_KeyFrame.Clear(); s_Touches = new Touch[0]; multiTouchEnabled = true; }
    }
}
