// Stand-in for Unity's Input (see README): key and mouse state that the host sets for one frame; no touch screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();
        private static readonly HashSet<int> _buttonsDown = new HashSet<int>();
        private static readonly HashSet<int> _buttonsHeld = new HashSet<int>();
        private static readonly HashSet<int> _buttonsUp = new HashSet<int>();
        private static readonly Touch[] _noTouches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount => _noTouches.Length;

        public static Touch[] touches => _noTouches;

        public static Touch GetTouch(int index) => _noTouches[index];

        public static bool GetKey(KeyCode key) => _keysHeld.Contains(key);

        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);

        public static bool GetKeyUp(KeyCode key) => _keysUp.Contains(key);

        public static bool GetMouseButton(int button) => _buttonsHeld.Contains(button);

        public static bool GetMouseButtonDown(int button) => _buttonsDown.Contains(button);

        public static bool GetMouseButtonUp(int button) => _buttonsUp.Contains(button);

        /// <summary>No axis device here: every axis (e.g. "Mouse ScrollWheel") rests at 0.</summary>
        public static float GetAxis(string axisName) => 0f;

        /// <summary>
        /// Host-only, not a Unity member: the key goes down for the coming frame (GetKeyDown, GetKey)
        /// and is released on the frame after it (GetKeyUp).
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            Listen();
            _keysDown.Add(key);
            _keysHeld.Add(key);
        }

        /// <summary>
        /// Host-only, not a Unity member: the left mouse button (0) goes down at that screen position
        /// for the coming frame and is released on the frame after it.
        /// </summary>
        public static void Click(Vector3 screenPosition)
        {
            Listen();
            mousePosition = screenPosition;
            _buttonsDown.Add(0);
            _buttonsHeld.Add(0);
        }

        internal static void Reset()
        {
            _keysDown.Clear();
            _keysHeld.Clear();
            _keysUp.Clear();
            _buttonsDown.Clear();
            _buttonsHeld.Clear();
            _buttonsUp.Clear();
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

            _buttonsUp.Clear();
            foreach (int button in _buttonsDown)
            {
                _buttonsHeld.Remove(button);
                _buttonsUp.Add(button);
            }
            _buttonsDown.Clear();
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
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
