/*
 * Swaps an Image's sprite between a portrait sprite and a landscape sprite; Reset in the editor
 * fills in the Image from the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public class OrientationStateImageContentAdjuster : OrientationStateAdjuster
    {
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Sprite _portraitSprite;
        [SerializeField]
        private Sprite _landscapeSprite;

        protected virtual void Reset()
        {
            _image = GetComponent<Image>();
        }

        protected override void onLandscape()
        {
            _image.sprite = _landscapeSprite;
        }

        protected override void onPortait()
        {
            _image.sprite = _portraitSprite;
        }
    }
}
