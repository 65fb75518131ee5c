/*
 * Moves the target RectTransform under the portrait parent or the landscape parent, then resets
 * its layout so it sits in the new parent the same way every time.
 */
using UnityEngine;

namespace ElleLin
{
    public class OrientationStateTransformParentAdjuster : OrientationStateAdjuster
    {
        [SerializeField]
        private RectTransform _targetTransform;

        [SerializeField]
        private RectTransform _portraitParentTransform;
        [SerializeField]
        private RectTransform _landscapeParentTransform;

        protected virtual void Reset()
        {
            _targetTransform = GetComponent<RectTransform>();
        }

        protected override void onLandscape()
        {
            // With worldPositionStays set to false the local values are kept. After that, a zero
            // sizeDelta, a centered position and unit scale make a target with stretched anchors
            // fill its new parent exactly.
            _targetTransform.SetParent(_landscapeParentTransform, false);
            _targetTransform.sizeDelta = new Vector2(0, 0);
            _targetTransform.localPosition = Vector2.zero;
            _targetTransform.localScale = Vector3.one;
        }

        protected override void onPortait()
        {
            _targetTransform.SetParent(_portraitParentTransform, false);
            _targetTransform.sizeDelta = new Vector2(0, 0); ;
            _targetTransform.localPosition = Vector2.zero;
            _targetTransform.localScale = Vector3.one;
        }
    }
}
