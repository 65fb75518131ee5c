/*
 * Resizes a RectTransform to an absolute width and height for each orientation while keeping its
 * anchors, then centers it and resets its scale.
 */
using UnityEngine;

namespace ElleLin
{
    public class OrientationStateRectTransformScaler : OrientationStateAdjuster
    {
        [SerializeField]
        private RectTransform _rectTransform;

        [SerializeField]
        private Vector2 _portraitScale;
        [SerializeField]
        private Vector2 _landscapeScale;


        protected virtual void Reset()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        protected override void onLandscape()
        {
            // SetSizeWithCurrentAnchors works out the sizeDelta needed for the rect to reach this
            // size; for example, (400, 300) gives a 400 by 300 rect whatever the anchors are.
            _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _landscapeScale.x);
            _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _landscapeScale.y);
            // Zero local position and unit scale undo any earlier offset or scaling.
            _rectTransform.localPosition = Vector2.zero;
            _rectTransform.localScale = Vector3.one;
        }

        protected override void onPortait()
        {
            _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _portraitScale.x);
            _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _portraitScale.y);
            _rectTransform.localPosition = Vector2.zero;
            _rectTransform.localScale = Vector3.one;
        }
    }
}
