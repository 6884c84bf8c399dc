// Stand-in for the Unity engine's Input: the host sets the next frame's touches, mouse, keys and acceleration;
// touches, buttons and keys last one frame, the mouse position and the acceleration stay until set again.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly List<Touch> nextTouches = new List<Touch>();
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Touch[] frameTouches = new Touch[0];
        static Vector3 nextMouse;
        static bool nextDown, nextUp, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; private set; }

        public static Vector3 acceleration { get; private set; }

        public static Touch[] touches
        {
            get { return (Touch[])frameTouches.Clone(); }
        }

        public static int touchCount
        {
            get { return frameTouches.Length; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static void SetTouch(Vector2 pos, TouchPhase phase, int fingerId = 0)
        {
            nextTouches.Add(new Touch { fingerId = fingerId, position = pos, phase = phase });
        }

        public static void SetMouse(Vector3 pos, bool down, bool up)
        {
            nextMouse = pos;
            nextDown |= down;
            nextUp |= up;
        }

        public static void SetKeyDown(KeyCode k)
        {
            nextKeys.Add(k);
        }

        public static void SetAcceleration(Vector3 a)
        {
            acceleration = a;
        }

        internal static void BeginFrame()
        {
            frameTouches = nextTouches.ToArray();
            nextTouches.Clear();
            mousePosition = nextMouse;
            mouseDown = nextDown;
            mouseUp = nextUp;
            nextDown = nextUp = false;
            keys = new HashSet<KeyCode>(nextKeys);
            nextKeys.Clear();
        }

        internal static void EndFrame()
        {
            frameTouches = new Touch[0];
            mouseDown = mouseUp = false;
            keys.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            nextTouches.Clear();
            nextKeys.Clear();
            nextDown = nextUp = false;
            nextMouse = mousePosition = acceleration = Vector3.zero;
        }
    }
}
