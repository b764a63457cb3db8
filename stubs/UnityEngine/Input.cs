// Stands in for Unity's UnityEngine.Input: there is no device, so input is idle unless a test sets keys, mouse buttons or touches.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A change made through the stand-in setters counts as happening at the start of the next frame's
    /// input: GetKeyDown/GetKeyUp (and the mouse ones) answer true from the change until the end of the
    /// next frame's LateUpdate, and false after that.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<KeyCode, State> Keys = new Dictionary<KeyCode, State>();
        private static readonly Dictionary<int, State> MouseButtons = new Dictionary<int, State>();
        private static Touch[] _touches = new Touch[0];
        private static int _framesEnded;

        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>
        /// Pointer position in screen pixels, (0,0) bottom-left. The setter is stand-in only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static int touchCount => _touches.Length;

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static bool GetKeyDown(KeyCode key) => Keys.TryGetValue(key, out var state) && state.Pressed && IsFresh(state);

        public static bool GetKeyUp(KeyCode key) => Keys.TryGetValue(key, out var state) && !state.Pressed && IsFresh(state);

        /// <summary>
        /// Button 0 is the primary (left) button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => MouseButtons.TryGetValue(button, out var state) && state.Pressed && IsFresh(state);

        public static bool GetMouseButtonUp(int button) => MouseButtons.TryGetValue(button, out var state) && !state.Pressed && IsFresh(state);

        /// <summary>
        /// Stand-in only: presses or releases a key.
        /// </summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            Set(Keys, key, pressed);
        }

        /// <summary>
        /// Stand-in only: presses or releases a mouse button.
        /// </summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            Set(MouseButtons, button, pressed);
        }

        /// <summary>
        /// Stand-in only: the touches now on the screen, as the test describes them (phases included).
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
        }

        /// <summary>
        /// Stand-in only: releases everything without any Up, and clears the touches and the pointer.
        /// </summary>
        public static void Clear()
        {
            Keys.Clear();
            MouseButtons.Clear();
            _touches = new Touch[0];
            mousePosition = Vector3.zero;
        }

        private static void Set<T>(Dictionary<T, State> states, T id, bool pressed)
        {
            bool wasPressed = states.TryGetValue(id, out var state) && state.Pressed;
            if (wasPressed != pressed)
            {
                states[id] = new State(pressed, _framesEnded);
            }
        }

        private static bool IsFresh(State state)
        {
            return state.ChangedAt == _framesEnded;
        }

        /// <summary>Called by the loop after each frame's LateUpdate.</summary>
        internal static void EndFrame()
        {
            _framesEnded++;
        }

        private readonly struct State
        {
            public State(bool pressed, int changedAt)
            {
                Pressed = pressed;
                ChangedAt = changedAt;
            }

            public bool Pressed { get; }

            /// <summary>
            /// How many frames had ended (LateUpdated raised) when the state changed.
            /// </summary>
            public int ChangedAt { get; }
        }
    }
}
