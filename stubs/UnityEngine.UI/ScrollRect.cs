// UI stand-in (UnityEngine.UI): ScrollRect; it keeps its content and position, nothing scrolls by itself.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform _content;
        private Vector2 _normalizedPosition;
        private Vector2 _velocity;

        public RectTransform content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// Only stored; Unity's ScrollRect moves the content to match and reads the position back
        /// from where the content sits.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set { _normalizedPosition = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, _normalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { normalizedPosition = new Vector2(_normalizedPosition.x, value); }
        }

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }
    }
}
