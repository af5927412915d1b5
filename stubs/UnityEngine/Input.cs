// Stand-in for Unity's Input (see README): key state that the host sets for one frame; no mouse or touch screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();
        private static readonly Touch[] _noTouches = new Touch[0];

        /// <summary>No mouse here: the pointer rests at the screen's corner.</summary>
        public static Vector3 mousePosition => Vector3.zero;

        public static int touchCount => _noTouches.Length;

        public static Touch[] touches => _noTouches;

        public static Touch GetTouch(int index) => _noTouches[index];

        public static bool GetKey(KeyCode key) => _keysHeld.Contains(key);

        public static bool GetKeyUp(KeyCode key) => _keysUp.Contains(key);

        /// <summary>No mouse here: its buttons stay up.</summary>
        public static bool GetMouseButton(int button) => false;

        public static bool GetMouseButtonDown(int button) => false;

        public static bool GetMouseButtonUp(int button) => false;

        /// <summary>No axis device here: every axis (e.g. "Mouse ScrollWheel") rests at 0.</summary>
        public static float GetAxis(string axisName) => 0f;

        /// <summary>
        /// Host-only, not a Unity member: the key goes down for the coming frame (GetKey)
        /// and is released on the frame after it (GetKeyUp).
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            Listen();
            _keysDown.Add(key);
            _keysHeld.Add(key);
        }

        internal static void Reset()
        {
            _keysDown.Clear();
            _keysHeld.Clear();
            _keysUp.Clear();
        }

        private static void Listen()
        {
            // Re-subscribed on every press so that an engine reset cannot leave the state stuck.
            Engine.FrameEnded -= OnFrameEnded;
            Engine.FrameEnded += OnFrameEnded;
        }

        private static void OnFrameEnded()
        {
            _keysUp.Clear();
            foreach (KeyCode key in _keysDown)
            {
                _keysHeld.Remove(key);
                _keysUp.Add(key);
            }
            _keysDown.Clear();
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }
}
