/*
 * Animates a notification by tweening its container's local X with DOTween between three
 * positions: shown, hidden with a strip left visible, and off-screen for setup and destruction.
 * The serialized side picks mirrored offsets for sliding in from the right or the left. Each new
 * tween is started and replaces the running one, which is killed without completing, so only the
 * latest transition takes effect.
 */
using DG.Tweening;
using UnityEngine;

namespace ElleLin
{
    public abstract class TweenAnimatedNotification : Notification
    {
        private enum Side
        {
            Right,
            Left
        }

        private const float SHOWN_OFFSET = 20;

        [SerializeField]
        protected float _animationDuration = 1;
        [SerializeField]
        private float _displayedSizeOnHiddenState = 75;
        [SerializeField]
        private Side _animationSide;

        private Tween _currentTween;

        protected TweenAnimatedNotification()
        {

        }

        protected override void initView()
        {
            // Starts off-screen at the same X that the destruct tween targets, so the first show
            // slides in from there.
            _container.localPosition = new Vector2(chooseActivationDistance(), 0);
        }

        private Vector2 chooseAnchoredPosition()
        {
            switch (_animationSide)
            {
                case Side.Left:
                    return new Vector2(-_displayedSizeOnHiddenState, 0);
                case Side.Right:
                default:
                    return new Vector2(-_container.sizeDelta.x + SHOWN_OFFSET, 0);
            }
        }

        protected override void doShowAnimation()
        {
            Tween newTween = _container.DOLocalMoveX(chooseShowDistance(), _animationDuration, false)
                .OnComplete(showAnimationCompleteCallback)
                .Pause();
            SetCurrentTween(newTween);
        }

        private float chooseShowDistance()
        {
            switch (_animationSide)
            {
                case Side.Left:
                    return 0;
                case Side.Right:
                default:
                    // With the right side and a 300-wide container, the notification is shown at
                    // -280, hidden at -75 and off-screen at 75.
                    return -_container.sizeDelta.x + SHOWN_OFFSET;
            }
        }

        protected virtual void showAnimationCompleteCallback()
        {
            _currentTween = null;
        }

        protected override void doDestructAnimation()
        {
            Tween newTween = _container.DOLocalMoveX(chooseActivationDistance(), _animationDuration, false)
                .OnComplete(destructionAnimationCompleteCallback)
                .Pause();
            SetCurrentTween(newTween);
        }

        private float chooseActivationDistance()
        {
            switch (_animationSide)
            {
                case Side.Left:
                    // With the left side, a 300-wide container and the default hidden size of 75,
                    // this gives -375, while hide goes to -225 and show to 0.
                    return -_displayedSizeOnHiddenState - _container.sizeDelta.x;
                case Side.Right:
                default:
                    return _displayedSizeOnHiddenState;
            }
        }

        protected virtual void destructionAnimationCompleteCallback()
        {
            // Deconstruction is raised only when the destruct tween finishes, so a destruct tween
            // killed by a newer one does not deconstruct.
            deconstruct();
            _currentTween = null;
        }

        protected override void doHideAnimation()
        {
            Tween newTween = _container.DOLocalMoveX(chooseHideDistance(), _animationDuration, false)
                .OnComplete(hideAnimationCompleteCallback)
                .Pause();
            SetCurrentTween(newTween);
        }

        private float chooseHideDistance()
        {
            switch (_animationSide)
            {
                case Side.Left:
                    return -_container.sizeDelta.x + _displayedSizeOnHiddenState;
                case Side.Right:
                default:
                    return -_displayedSizeOnHiddenState;
            }
        }

        protected virtual void hideAnimationCompleteCallback()
        {
            _currentTween = null;
        }

        private void SetCurrentTween(Tween newTween)
        {
            if (_currentTween != null)
            {
                // Kill(false) stops the old tween without jumping to its end or firing its
                // completion callback.
                _currentTween.Kill(false);
            }

            newTween.Play();

            _currentTween = newTween;
        }
    }
}
