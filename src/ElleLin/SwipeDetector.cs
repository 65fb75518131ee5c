using System;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Reports a horizontal swipe: a press released at least the minimum distance to the left or
    /// right, moving more sideways than up or down. Touches arrive as the simulated mouse.
    /// </summary>
    public class SwipeDetector : MonoBehaviour
    {
        public enum SwipeDirection
        {
            LEFT,
            RIGHT
        }

        [SerializeField] private float _minimalSwipeDistance = 50f;

        private Vector2 _pressPosition;
        private bool _pressed;

        public event Action<SwipeDirection> OnSwipe;

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _pressPosition = Input.mousePosition;
                _pressed = true;
            }
            else if (_pressed && Input.GetMouseButtonUp(0))
            {
                _pressed = false;
                checkSwipe((Vector2)Input.mousePosition - _pressPosition);
            }
        }

        private void checkSwipe(Vector2 delta)
        {
            if (Mathf.Abs(delta.x) < _minimalSwipeDistance || Mathf.Abs(delta.x) <= Mathf.Abs(delta.y))
            {
                return;
            }
            if (OnSwipe != null)
            {
                OnSwipe(delta.x < 0 ? SwipeDirection.LEFT : SwipeDirection.RIGHT);
            }
        }
    }
}
