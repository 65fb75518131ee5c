/*
 * Holds one row of grid elements, parenting each element under its hook transform and resetting
 * its scale, position and size. The row's width sum is computed again from the elements' preferred
 * widths on every read. Clear destroys every child of the hook, while SoftClear only detaches the
 * children so that UIGrid can place them again.
 */
using System;
using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace ElleLin
{
    [RequireComponent(typeof(RectTransform))]
    public class UIGridRow : MonoBehaviour
    {
        [SerializeField] private RectTransform _elementHook = default;
        private List<UIGridElement> _rowElements = new List<UIGridElement>();
        public List<UIGridElement> RowElements { get => _rowElements; }
        public float ElementWidthSum { get => determineElementWidthSum(); }
        public RectTransform ElementHook { get => _elementHook; }

        protected virtual void Reset()
        {
            // In the editor, the hook defaults to the row's own RectTransform.
            _elementHook = GetComponent<RectTransform>();
        }

        public void AddRowElement(UIGridElement element)
        {
            if (_rowElements.Contains(element))
            {
                // Adding the same element twice throws.
                throw new Exception($"The row already contains element {element.name}");
            }
            _rowElements.Add(element);
            element.RectTransform.SetParent(_elementHook);
            element.RectTransform.localScale = new Vector3(1, 1, 1);
            element.RectTransform.anchoredPosition = new Vector2(0, 0);
            element.RectTransform.sizeDelta = new Vector2(0, 0);
            // Places the element after its siblings, so the children follow the order in which
            // elements were added.
            element.RectTransform.SetAsLastSibling();
        }

        public void Clear()
        {
            if (_elementHook == null)
            {
                return;
            }
            foreach (RectTransform child in _elementHook)
            {
                // Destroys every child of the hook, including children that are not grid elements.
                Destroy(child.gameObject);
            }
            _rowElements.Clear();
        }

        private float determineElementWidthSum()
        {
            // Sums preferred widths: elements of 200 and 300 give 500.
            float sum = 0;
            foreach(UIGridElement element in _rowElements)
            {
                sum += element.LayoutElement.preferredWidth;
            }
            return sum;
        }

        public void SoftClear()
        {
            if (_elementHook == null)
            {
                return;
            }
            foreach (RectTransform child in _elementHook)
            {
                if (child == null)
                {
                    continue;
                }
                // Moves the child to the scene root without destroying it, so it can be added to a
                // row again.
                child.SetParent(null);
            }
            _rowElements.Clear();
        }
    }
}
