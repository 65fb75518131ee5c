// UI stand-in (DoozyUI): UIElement; Show and Hide run a short animation on the frame loop, then call back.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI
{
    /// <summary>
    /// Show activates the object and enables its Canvas, raises OnInAnimationsStart and, once the
    /// in-animation time has passed, OnInAnimationsFinish. Hide raises OnOutAnimationsStart and,
    /// once the out-animation time has passed, disables the Canvas (the object stays active, so its
    /// coroutines go on; nothing under a disabled Canvas is drawn or tapped) and raises
    /// OnOutAnimationsFinish. An instant action does it all at once. A new Show or Hide cuts the
    /// running one short.
    /// </summary>
    public class UIElement : MonoBehaviour
    {
        public UnityEvent OnInAnimationsStart = new UnityEvent();
        public UnityEvent OnInAnimationsFinish = new UnityEvent();
        public UnityEvent OnOutAnimationsStart = new UnityEvent();
        public UnityEvent OnOutAnimationsFinish = new UnityEvent();

        [SerializeField] private float _animationDuration = 0.25f;
        [SerializeField] private bool _isVisible = true;

        private Coroutine _animation;

        public bool isVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        public Canvas Canvas
        {
            get { return getOrAdd<Canvas>(); }
        }

        public CanvasGroup CanvasGroup
        {
            get { return getOrAdd<CanvasGroup>(); }
        }

        public void Show(bool instantAction)
        {
            stopAnimation();
            gameObject.SetActive(true);
            Canvas.enabled = true;
            _isVisible = true;
            OnInAnimationsStart.Invoke();
            if (instantAction || !gameObject.activeInHierarchy)
            {
                OnInAnimationsFinish.Invoke();
                return;
            }
            _animation = StartCoroutine(animate(OnInAnimationsFinish, false));
        }

        public void Hide(bool instantAction)
        {
            stopAnimation();
            _isVisible = false;
            OnOutAnimationsStart.Invoke();
            if (instantAction || !gameObject.activeInHierarchy)
            {
                Canvas.enabled = false;
                OnOutAnimationsFinish.Invoke();
                return;
            }
            _animation = StartCoroutine(animate(OnOutAnimationsFinish, true));
        }

        private IEnumerator animate(UnityEvent onFinish, bool deactivate)
        {
            yield return new WaitForSecondsRealtime(_animationDuration);
            _animation = null;
            if (deactivate)
            {
                Canvas.enabled = false;
            }
            onFinish.Invoke();
        }

        private void stopAnimation()
        {
            if (_animation != null)
            {
                StopCoroutine(_animation);
                _animation = null;
            }
        }

        private T getOrAdd<T>() where T : Component
        {
            T component = GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }
    }
}
