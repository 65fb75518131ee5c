/*
 * Sets a RectTransform's sizeDelta to one of two inspector vectors by orientation; the
 * _portraitScale and _landscapeScale vectors are written to sizeDelta, not to the scale.
 */
using UnityEngine;

namespace ElleLin
{
    public class OrientationStateRectTransformDeltaSizeAdjuster : OrientationStateAdjuster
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
            // sizeDelta is the size beyond the anchor rectangle, so with stretched anchors these
            // values act as offsets rather than absolute sizes.
            _rectTransform.sizeDelta = _landscapeScale;
        }

        protected override void onPortait()
        {
            _rectTransform.sizeDelta = _portraitScale;
        }
    }
}
