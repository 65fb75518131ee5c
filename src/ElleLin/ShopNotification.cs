/*
 * Shop notification panel that shows one content view at a time and reacts to the content
 * repository. When the repository reports a change to the current content data, it hides on null
 * data. Otherwise it builds a new content view when there is none or the type differs, or else
 * updates the existing view, and then shows the panel for a limited time. The toggle button
 * requests the default content when the panel is hidden and hides it when shown; the close button,
 * the content's own close event and the timer also hide it.
 */
using System.ComponentModel;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class ShopNotification : MonoBehaviour
	{
        private ShopNotificationContentRepository _shopNotificationContentRepository;
        private ShopNotificationService _shopNotificationService;
        private ShopNotificationContentCreationService _shopNotificationContentCreationService;

        [SerializeField]
        private RectTransform _contentContainer;
		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private AnimatedButton _toggleButton;
		[SerializeField]
		private AnimatedButton _closeButton;
		[SerializeField]
		private float _displayTime = 1.33f;

		private ShopNotificationContent _currentContent;

		/// <summary>
		/// Tracks whether the panel is open; the toggle button reads it, and after Start only show
		/// and hide write it.
		/// </summary>
		private bool _displayed;
        private float _timer;

        [Inject]
        private void Construct(ShopNotificationContentRepository shopNotificationContentRepository,
            ShopNotificationService shopNotificationService,
            ShopNotificationContentCreationService shopNotificationContentCreationService)
        {
            _shopNotificationContentRepository = shopNotificationContentRepository;
            _shopNotificationService = shopNotificationService;
            _shopNotificationContentCreationService = shopNotificationContentCreationService;
        }

        protected virtual void Start()
        {
            _shopNotificationContentRepository.Data.PropertyChanged += onShopNotificationContentDataChange;
            _toggleButton.OnClick += handleClick;
            _closeButton.OnClick += hide;

            _displayed = false;
        }

        private void OnDestroy()
        {
            _shopNotificationContentRepository.Data.PropertyChanged -= onShopNotificationContentDataChange;
            _toggleButton.OnClick -= handleClick;
            _closeButton.OnClick -= hide;
        }

        private void Update()
        {
            updateTimer();
        }

        private void updateTimer()
        {
            // A non-positive timer means no countdown is running, so the panel closes once, when
            // the remaining time crosses zero.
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

        protected void resetTimer()
        {
            _timer = _displayTime;
        }

        private void onTimeUp()
        {
            hide();
        }

        protected void handleClick()
        {
            if (!_displayed)
            {
                // Opening does not call show() directly; the panel only becomes visible through
                // the repository change handler.
                _shopNotificationService.ShowDefaultContent();
            }
            else
            {
                hide();
            }
        }

        private void hide()
        {
            _timer = 0;
            _displayed = false;

            if (_animator != null)
            {
                _animator.SetBool("Display", _displayed);
            }

            if (_currentContent != null)
            {
                _currentContent.gameObject.SetActive(false);
            }
        }

        private void show()
        {
            _displayed = true;

            if (_animator != null)
            {
                _animator.SetBool("Display", _displayed);
            }

            resetTimer();

            if (_currentContent != null)
            {
                _currentContent.gameObject.SetActive(true);
            }
        }

        private void onShopNotificationContentDataChange(object data, PropertyChangedEventArgs propertyName)
        {
            if (propertyName.PropertyName != ShopNotificationContentsData.ObservableOptions.CurrentShopNotificationContentDataChanged)
            {
                return;
            }

            checkShopNotificationContentData();
        }

        private void checkShopNotificationContentData()
        {
            // Without current content data there is nothing to display, so the panel closes and
            // its last content view stays hidden.
            if (_shopNotificationContentRepository.Data.CurrentShopNotificationContentData == null)
            {
                hide();
                return;
            }

            // A new view is built only when none exists or the data type changed; two updates of
            // the same type reuse one view and just pass it the new data.
            if (_currentContent == null || _shopNotificationContentRepository.Data.CurrentShopNotificationContentData.Type != _currentContent.GetDataType())
            {
                createNotificationContent();
                show();
            }
            else
            {
                _currentContent.UpdateData(_shopNotificationContentRepository.Data.CurrentShopNotificationContentData);
                show();
            }
        }

        private void createNotificationContent()
        {
            ShopNotificationContent newContent = _shopNotificationContentCreationService.CreateShopNotificationContent(_shopNotificationContentRepository.Data.CurrentShopNotificationContentData);
            // Parented without keeping its world position, then reset to unit scale and the
            // container's origin so that every content view sits the same way.
            newContent.transform.SetParent(_contentContainer, false);
            newContent.transform.localScale = Vector3.one;
            newContent.transform.localPosition = Vector3.zero;
            // Lets the content close the whole panel itself through this event.
            newContent.CloseContent += hide;

            SetCurrentContent(newContent);
        }

        private void SetCurrentContent(ShopNotificationContent newContent)
        {
            if (_currentContent != null)
            {
                // The previous view is destroyed so that only one content view exists under the
                // container.
                Destroy(_currentContent.gameObject);
            }

            _currentContent = newContent;
        }
	}
}
