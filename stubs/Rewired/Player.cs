// Stand-in for Rewired's Player (Rewired): answers button queries from the actions the host presses
// through ReInput.PressAction; no joystick, so axes rest at 0.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        // Rewired's default time a button must be held to count as a long press.
        private const float LongPressTime = 1f;

        private readonly Dictionary<string, ButtonState> _buttons = new Dictionary<string, ButtonState>();

        internal Player()
        {
            controllers = new ControllerHelper();
        }

        public ControllerHelper controllers { get; private set; }

        /// <summary>True during the frame the action was pressed.</summary>
        public bool GetButtonDown(string actionName)
        {
            return _buttons.TryGetValue(actionName, out ButtonState state) && state.Down;
        }

        /// <summary>True during the frame after the action was pressed (when it is released).</summary>
        public bool GetButtonUp(string actionName)
        {
            return _buttons.TryGetValue(actionName, out ButtonState state) && state.Up;
        }

        /// <summary>True while the action has been held for the long-press time.</summary>
        public bool GetButtonLongPress(string actionName)
        {
            return _buttons.TryGetValue(actionName, out ButtonState state) && state.Held
                && Time.unscaledTime - state.PressTime >= LongPressTime;
        }

        /// <summary>No joystick here: every axis rests at 0.</summary>
        public float GetAxis(string actionName)
        {
            return 0f;
        }

        internal void Press(string actionName)
        {
            if (!_buttons.TryGetValue(actionName, out ButtonState state))
            {
                state = new ButtonState();
                _buttons[actionName] = state;
            }
            state.Down = true;
            state.Held = true;
            state.PressTime = Time.unscaledTime;
        }

        /// <summary>End of frame: a press turns into a release for the next frame, a release ends.</summary>
        internal void EndFrame()
        {
            foreach (ButtonState state in _buttons.Values)
            {
                state.Up = false;
                if (state.Down)
                {
                    state.Down = false;
                    state.Held = false;
                    state.Up = true;
                }
            }
        }

        public sealed class ControllerHelper
        {
            private readonly List<Joystick> _joysticks = new List<Joystick>();

            internal ControllerHelper()
            {
            }

            /// <summary>The joysticks assigned to the player: none is attached here.</summary>
            public IList<Joystick> Joysticks
            {
                get { return _joysticks.AsReadOnly(); }
            }
        }

        private sealed class ButtonState
        {
            internal bool Down;
            internal bool Up;
            internal bool Held;
            internal float PressTime;
        }
    }
}
