// Stand-in for Unity's Input (keys, mouse button 0, the scroll wheel, touches, the accelerometer),
// with KeyCode, TouchPhase and Touch. Nothing is read from a device: the host sets the state.
// Written for this project from the game's calls.
using System;

namespace UnityEngine
{
    // Values as Unity numbers them.
    public enum KeyCode
    {
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }

        // Screen pixels, from the bottom left.
        public Vector2 position { get; set; }

        public int tapCount { get; set; }
    }

    /// <summary>Keys, the mouse, the held button and the accelerometer stay as the host sets them; a
    /// press of the button, the scroll wheel and the touches last until the end of the next frame.</summary>
    public static class Input
    {
        private static readonly bool[] keys = new bool[512];
        private static Vector3 mouse;
        private static bool mouseHeld;
        private static int mousePressFrame = -1;
        private static float scroll;
        private static int scrollFrame = -1;
        private static Touch[] touchList = new Touch[0];
        private static int touchFrame = -1;
        private static Vector3 accel;

        static Input()
        {
            Engine.Resetting += ResetState;
        }

        // True from when it is set until the end of the next frame.
        private static bool Current(int setAt)
        {
            return setAt >= 0 && Engine.FrameCount <= setAt + 1;
        }

        public static bool GetKey(KeyCode key)
        {
            int i = (int)key;
            return i >= 0 && i < keys.Length && keys[i];
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Current(mousePressFrame);
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static float GetAxis(string axisName)
        {
            if (axisName != "Mouse ScrollWheel")
            {
                throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
            return Current(scrollFrame) ? scroll : 0f;
        }

        public static Touch[] touches
        {
            get { return Current(touchFrame) ? (Touch[])touchList.Clone() : new Touch[0]; }
        }

        public static int touchCount
        {
            get { return Current(touchFrame) ? touchList.Length : 0; }
        }

        public static Vector3 acceleration
        {
            get { return accel; }
        }

        // ---- set by the host ----

        public static void SetKey(KeyCode key, bool down)
        {
            int i = (int)key;
            if (i >= 0 && i < keys.Length)
            {
                keys[i] = down;
            }
        }

        /// <summary>Moves the mouse; down is whether button 0 is held (it stays so); pressedThisFrame
        /// makes GetMouseButtonDown(0) true for the next frame (and holds the button).</summary>
        public static void SetMouse(Vector3 position, bool down, bool pressedThisFrame)
        {
            mouse = position;
            mouseHeld = down || pressedThisFrame;
            mousePressFrame = pressedThisFrame ? Engine.FrameCount : -1;
        }

        /// <summary>The scroll wheel's movement, for the next frame.</summary>
        public static void SetScroll(float value)
        {
            scroll = value;
            scrollFrame = Engine.FrameCount;
        }

        /// <summary>The touches, for the next frame.</summary>
        public static void SetTouches(Touch[] value)
        {
            touchList = value == null ? new Touch[0] : (Touch[])value.Clone();
            touchFrame = Engine.FrameCount;
        }

        public static void SetAcceleration(Vector3 value)
        {
            accel = value;
        }

        private static void ResetState()
        {
            Array.Clear(keys, 0, keys.Length);
            mouse = Vector3.zero;
            mouseHeld = false;
            mousePressFrame = -1;
            scroll = 0f;
            scrollFrame = -1;
            touchList = new Touch[0];
            touchFrame = -1;
            accel = Vector3.zero;
        }
    }
}
