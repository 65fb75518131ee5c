// UI stand-in (UnityEngine.UI): the layout components; they keep their settings, nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float _preferredWidth = -1f;

        public virtual float preferredWidth
        {
            get { return _preferredWidth; }
            set { _preferredWidth = value; }
        }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        /// <summary>
        /// Empty here; Unity's fitter sets the rect's width to the min or preferred size its
        /// horizontalFit asks for.
        /// </summary>
        public virtual void SetLayoutHorizontal()
        {
        }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode
        {
            None,
            WidthControlsHeight,
            HeightControlsWidth,
            FitInParent,
            EnvelopeParent
        }

        [SerializeField] private AspectMode _aspectMode;

        public AspectMode aspectMode
        {
            get { return _aspectMode; }
            set { _aspectMode = value; }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] private Vector2 _referenceResolution = new Vector2(800f, 600f);
        [SerializeField] private float _matchWidthOrHeight;

        public Vector2 referenceResolution
        {
            get { return _referenceResolution; }
            set { _referenceResolution = value; }
        }

        public float matchWidthOrHeight
        {
            get { return _matchWidthOrHeight; }
            set { _matchWidthOrHeight = value; }
        }
    }
}
