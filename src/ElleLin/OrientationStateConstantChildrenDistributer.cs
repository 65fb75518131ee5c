/*
 * Keeps the children of three containers gathered in the destination for the current orientation
 * and orders them by their IIndexedElement index. It checks every frame instead of only on change
 * events. The orientation hooks only record the state; Update does the moving and the ordering.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleLin
{
    public class OrientationStateConstantChildrenDistributer : OrientationStateAdjuster
    {
        [SerializeField]
        private RectTransform _origin;
        [SerializeField]
        private RectTransform _portraitDestination;
        [SerializeField]
        private RectTransform _landscapeDestination;

        /// <summary>
        /// Records each element once so the ordering still covers it after it moves; entries for
        /// destroyed children are dropped in orderChildren.
        /// </summary>
        private Dictionary<IIndexedElement, RectTransform> _indexedElements = new Dictionary<IIndexedElement, RectTransform>();
        private Orientation _currentOrientation;

        protected override void onLandscape()
        {
            _currentOrientation = Orientation.Landscape;
        }

        protected override void onPortait()
        {
            _currentOrientation = Orientation.Portrait;
        }

        protected virtual void Update()
        {
            checkDestination(_origin);
            checkDestination(_portraitDestination);
            checkDestination(_landscapeDestination);

            orderChildren();
        }

        private void checkDestination(RectTransform parent)
        {
            var newParent = _currentOrientation == Orientation.Landscape ?
                _landscapeDestination : _portraitDestination;

            foreach (RectTransform child in parent)
            {
                var component = child.GetComponent<IIndexedElement>();

                if(component == null)
                {
                    // Every child of the three containers must carry an IIndexedElement; a child
                    // without one makes this throw every frame.
                    throw new System.ArgumentException("The child has to implement the interface IIndexedElement");
                }

                setParent(newParent, child);

                if (_indexedElements.ContainsKey(component) == false)
                {
                    _indexedElements.Add(component, child);
                }
            }
        }

        private void setParent(RectTransform parent, RectTransform child)
        {
            if (child.parent == parent) return;

            child.SetParent(parent);
            // Scale, position and size delta are reset only when the child actually moves.
            child.localScale = Vector2.one;
            child.localPosition = Vector2.zero;
            child.sizeDelta = Vector2.zero;

            child.SetAsLastSibling();
        }

        private void orderChildren()
        {
            // ToList takes a copy, so removing entries inside the loop does not disturb the loop.
            var ordered = _indexedElements.Keys
                .OrderBy(e => e.Index)
                .ToList();

            foreach (var component in ordered)
            {
                var child = _indexedElements[component];

                // Unity's overloaded null check is true for destroyed objects.
                if(child == null)
                {
                    _indexedElements.Remove(component);
                    continue;
                }

                // Moving each child to the end in ascending order leaves the siblings sorted:
                // indices 3, 1, 2 end up as 1, 2, 3.
                child.SetAsLastSibling();
            }
        }
    }
}
