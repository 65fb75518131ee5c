using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    /// <summary>
    /// Wraps the Button on its object: a click plays a short press animation (the button shrinks
    /// and grows back) and raises OnClick. Listeners added to Button.onClick run as well.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class AnimatedButton : MonoBehaviour
    {
        public event Action OnClick;

        [SerializeField] private float _pressedScale = 0.9f;
        [SerializeField] private float _pressDuration = 0.1f;

        private Button _button;
        private Vector3 _baseScale = Vector3.one;
        private Tween _pressTween;

        /// <summary>
        /// Found on first use, so callers can reach it while the button has not woken yet.
        /// </summary>
        public Button Button
        {
            get
            {
                if (_button == null)
                    _button = GetComponent<Button>();
                return _button;
            }
        }

        private void Awake()
        {
            _baseScale = transform.localScale;
            Button.onClick.AddListener(handleButtonClicked);
        }

        private void handleButtonClicked()
        {
            playPressAnimation();
            triggerOnClick();
        }

        /// <summary>
        /// The default trigger raises OnClick in the same frame as the click.
        /// </summary>
        protected virtual void triggerOnClick()
        {
            FireClickEvent(0f);
        }

        /// <summary>
        /// Raises OnClick after waitTime seconds; zero or less (e.g. -1) raises it at once.
        /// </summary>
        public void FireClickEvent(float waitTime)
        {
            if (waitTime <= 0f)
            {
                invokeOnClick();
                return;
            }
            StartCoroutine(fireClickEventAfter(waitTime));
        }

        private IEnumerator fireClickEventAfter(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            invokeOnClick();
        }

        private void invokeOnClick()
        {
            if (OnClick != null)
                OnClick();
        }

        /// <summary>
        /// A new press restarts the animation from the resting scale.
        /// </summary>
        private void playPressAnimation()
        {
            if (_pressTween != null)
                _pressTween.Kill();
            transform.localScale = _baseScale;

            float halfDuration = _pressDuration / 2f;
            _pressTween = transform.DOScale(_baseScale * _pressedScale, halfDuration)
                .OnComplete(() => _pressTween = transform.DOScale(_baseScale, halfDuration));
        }
    }
}
