/*
 * Base behaviour for on-screen notifications; subclasses supply the show, hide and destruct
 * animations, the view setup, a screen-position key and their data. After a one-frame delay it
 * sets up the view and then either shows, with an optional sound, or hides. A shown notification
 * counts down its display time in Update and then hides, or destructs if it was activated and is
 * set to be destroyed after activation. Clicking shows it again, raises the activation event,
 * broadcasts it through the messaging service and marks it activated.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using CalraNex;

namespace ElleLin
{
    public abstract class Notification : MonoBehaviour
    {
        public event Action OnDeconstructing;
        public event Action OnNotificationActivated;

        private ScreenPositionsRepository _screenPositionsRepository;
        private MessagingService _messager;
        private SoundService _soundService;

        /// <summary>
        /// Seconds a notification stays shown before onTimeUp; every startShowAnimation or
        /// resetTimer call restarts the countdown from this value.
        /// </summary>
        [SerializeField]
        private float _displayTime = 2;
        [SerializeField]
        protected Button _button;
        [SerializeField]
        private RectTransform _base;
        [SerializeField]
        private AudioClip _audioClip;

        [SerializeField]
        protected RectTransform _container;

        [SerializeField]
        protected bool _playShowAnimationAtStart = true;
        [SerializeField]
        protected bool _destroyAfterActivation = false;

        private float _timer;
        /// <summary>
        /// Set on click and never cleared; onTimeUp reads it together with _destroyAfterActivation.
        /// </summary>
        private bool _activated;

        [Inject]
        private void Construct(ScreenPositionsRepository screenPositionsRepository, MessagingService messager, SoundService soundService)
        {
            _screenPositionsRepository = screenPositionsRepository;
            _messager = messager;
            _soundService = soundService;
        }

        protected virtual void Awake()
        {
            initObserver();
        }

        protected virtual void Start()
        {
            StartCoroutine(delayedInit());
        }

        private IEnumerator delayedInit()
        {
            // Defers the rest, so subclass code that follows base.Start() runs before initView and
            // the first animation.
            yield return new WaitForSeconds(0f);

            initView();

            if (_playShowAnimationAtStart)
            {
                startShowAnimation();

                if (_audioClip != null)
                    _soundService.PlayInstancedSound(_audioClip);
            }
            else
            {
                startHideAnimation();
            }
        }

        private void initObserver()
        {
            _button.onClick.AddListener(handleClick);
        }

        private void Update()
        {
            updateTimer();
        }

        private void updateTimer()
        {
            // A timer at zero or below means no countdown is running, so onTimeUp fires once per
            // show: with 2 seconds left, each frame subtracts deltaTime until the timer crosses 0,
            // then later frames return here.
            if (_timer <= 0f)
            {
                return;
            }

            _timer -= Time.deltaTime;

            if (_timer > 0f)
            {
                return;
            }

            onTimeUp();
        }       

        protected void startShowAnimation()
        {
            doShowAnimation();

            _timer = _displayTime;
        }

        protected void startHideAnimation()
        {
            doHideAnimation();
        }

        private void onTimeUp()
        {
            if (_destroyAfterActivation && _activated)
            {
                doDestructAnimation();
            }
            else
            {
                startHideAnimation();
            }
        }

        private void handleClick()
        {
            startShowAnimation();
            triggerNotificationAction();
            _soundService.PlayInstancedSound(_audioClip);
        }

        protected virtual void triggerNotificationAction()
        {
			if (OnNotificationActivated != null)
			{
                OnNotificationActivated();
			}

            // Broadcast after subscribers have run, using the event's enum name as the message key
            // and this notification as the payload.
            _messager.Broadcast(GeneralEvents.NotificationActivated.ToString(), this);
            _activated = true;
        }

        protected void deconstruct()
        {
            OnDeconstructing();
        }

        public void SetScreenPosition()
        {
            // Registers the container's current world position under the subclass key's enum name.
            _screenPositionsRepository.AddPosition(getScreenPositionKey().ToString(), _container.transform.position, Vector3.zero);
        }

        protected void resetTimer()
        {
            _timer = _displayTime;
        }

        public RectTransform Base
        {
            get
            {
                return _base;
            }
        }

        protected abstract void initView();
        protected abstract void doShowAnimation();
        protected abstract void doHideAnimation();
        protected abstract void doDestructAnimation();
        protected abstract ScreenPositionKey getScreenPositionKey();
        public abstract NotificationData GetNotificationData();
    }
}
