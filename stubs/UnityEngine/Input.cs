// Engine stand-in (UnityEngine): Input, read by the game, set by the host (PressKey, SetKey, SetMouse..., SetTouches, SetAxis).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// This stub's Touch holds only position, deltaPosition and phase. Unity's Touch also carries
    /// fingerId, tapCount, deltaTime and more, none of which exist here.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _pressOnce = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _releaseNext = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, bool> _set = new Dictionary<KeyCode, bool>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static Touch[] _touches = new Touch[0];

        /// <summary>
        /// mousePosition has a public setter here, while Unity's Input.mousePosition is read-only.
        /// Host code moves the pointer through it directly or through ClickMouse.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static bool anyKeyDown
        {
            get { return _down.Count > 0; }
        }

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])_touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return _held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        /// <summary>
        /// An axis never passed to SetAxis reads 0 here, unlike Unity, which throws an
        /// ArgumentException for an axis not set up in its input settings. A set axis is returned
        /// exactly as stored, with none of Unity's sensitivity or gravity smoothing.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return _axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        // ---- host side ----

        /// <summary>The key goes down at the start of the next frame and up at the start of the one after.</summary>
        public static void PressKey(KeyCode key)
        {
            _pressOnce.Add(key);
        }

        /// <summary>Holds (true) or releases (false) a key from the start of the next frame.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            _set[key] = held;
        }

        /// <summary>A click of a mouse button (0 left) at a screen point: down next frame, up the frame after.</summary>
        public static void ClickMouse(int button, Vector2 position)
        {
            mousePosition = new Vector3(position.x, position.y, 0f);
            PressKey(KeyCode.Mouse0 + button);
        }

        public static void SetMouseButton(int button, bool held)
        {
            SetKey(KeyCode.Mouse0 + button, held);
        }

        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches ?? new Touch[0];
        }

        public static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }

        internal static void BeginFrame()
        {
            var before = new HashSet<KeyCode>(_held);
            foreach (KeyCode k in _releaseNext)
            {
                _held.Remove(k);
            }
            _releaseNext.Clear();
            foreach (KeyValuePair<KeyCode, bool> p in _set)
            {
                if (p.Value)
                {
                    _held.Add(p.Key);
                }
                else
                {
                    _held.Remove(p.Key);
                }
            }
            _set.Clear();
            foreach (KeyCode k in _pressOnce)
            {
                if (_held.Add(k) || !before.Contains(k))
                {
                    _releaseNext.Add(k);
                }
            }
            _pressOnce.Clear();
            _down.Clear();
            _up.Clear();
            foreach (KeyCode k in _held)
            {
                if (!before.Contains(k))
                {
                    _down.Add(k);
                }
            }
            foreach (KeyCode k in before)
            {
                if (!_held.Contains(k))
                {
                    _up.Add(k);
                }
            }
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
        }

        internal static void ResetAll()
        {
            _held.Clear();
            _down.Clear();
            _up.Clear();
            _pressOnce.Clear();
            _releaseNext.Clear();
            _set.Clear();
            _axes.Clear();
            _touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
