/*
 * Gives the grid a reference to an element's RectTransform and LayoutElement, and the grid reads
 * preferredWidth to place it. Unity's Reset fills both fields from the same GameObject when the
 * component is added or reset in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public class UIGridElement : MonoBehaviour
    {
        [SerializeField] private RectTransform _rectTransform = default;
        public RectTransform RectTransform { get => _rectTransform; }

        [SerializeField] private LayoutElement _layoutElement = default;
        public LayoutElement LayoutElement { get => _layoutElement; }

        private void Reset()
        {
            _rectTransform = GetComponent<RectTransform>();
            _layoutElement = GetComponent<LayoutElement>();
        }
    }
}
