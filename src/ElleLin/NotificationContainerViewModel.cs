/*
 * Shows a capped set of notification views inside _container. It picks them from the repository's
 * requested-display list, filtered by allowed type and by a virtual validity check. Start sets the
 * cap and subscribes to repository changes. After that, every change to the requested list or to
 * MaximalDisplayedNotifications reruns checkDisplayNotifications. That method either trims the
 * excess or creates missing views through NotificationCreationService. A view that raises
 * OnDeconstructing is removed from the list and from the repository, then destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public abstract class NotificationContainerViewModel : MonoBehaviour
	{
		protected NotificationsDataRepository _notificationsDataRepository;
		private NotificationCreationService _notificationCreationService;

		[SerializeField] private RectTransform _container;
		[SerializeField] private int _initialMaximalDisplayedNotifications = 3;
		[SerializeField] private List<NotificationType> _notificationTypesAllowed = new List<NotificationType>();

		/// <summary>
		/// -1 means "not set yet"; Start replaces it with _initialMaximalDisplayedNotifications
		/// only if nothing set a value earlier.
		/// </summary>
		private int _maximalDisplayedNotifications = -1;

		private List<Notification> _currentlyDisplayedNotifications = new List<Notification>();

		public int MaximalDisplayedNotifications
		{
			get
			{
				return _maximalDisplayedNotifications;
			}
			set
			{
				if (_maximalDisplayedNotifications == value)
					return;

				_maximalDisplayedNotifications = value;

				checkDisplayNotifications();
			}
		}

		[Inject]
		public void Construct(NotificationCreationService notificationCreationService, NotificationsDataRepository notificationsDataRepository)
		{
			_currentlyDisplayedNotifications = new List<Notification>();

			_notificationCreationService = notificationCreationService;
			_notificationsDataRepository = notificationsDataRepository;
		}

		protected virtual void Start()
		{
			if (MaximalDisplayedNotifications < 0)
				_maximalDisplayedNotifications = _initialMaximalDisplayedNotifications;

			_notificationsDataRepository.Data.PropertyChanged += onRequestedDisplayNotificationsChange;

			checkDisplayNotifications();
		}

		private void OnDestroy()
		{
			_notificationsDataRepository.Data.PropertyChanged -= onRequestedDisplayNotificationsChange;
		}

		private void onRequestedDisplayNotificationsChange(object data, PropertyChangedEventArgs propertyName)
		{
			// Ignores every property change except the requested-notifications list.
			if (propertyName.PropertyName != NotificationsData.ObservableOptions.DisplayRequestedNotificationsChange)
				return;

			checkDisplayNotifications();
		}

		private void checkDisplayNotifications()
		{
			// Trimming removes from the end. For example, with a cap of 3 and 5 shown, indices 4
			// and 3 are destroyed. The trimmed data stays in the repository, so raising the cap
			// later recreates those views. This branch returns before reordering or repositioning.
			if (_currentlyDisplayedNotifications.Count > _maximalDisplayedNotifications)
			{
				while (_currentlyDisplayedNotifications.Count > _maximalDisplayedNotifications)
				{
					Notification toDestroy = _currentlyDisplayedNotifications[_currentlyDisplayedNotifications.Count - 1];
					_currentlyDisplayedNotifications.Remove(toDestroy);

					Destroy(toDestroy.gameObject);
				}

				return;
			}
			else
			{
				// Fills free slots in repository order. For example, with a cap of 3, 1 shown and
				// 4 valid requests, it creates 2 views and then breaks.
				foreach (NotificationData data in _notificationsDataRepository.Data.RequestedDisplayNotifications)
				{
					if (_currentlyDisplayedNotifications.Count >= _maximalDisplayedNotifications)
						break;

					if (!isNotificationDataValid(data))
						continue;

					initNotification(_notificationCreationService.CreateNotification(data));
				}
			}

			StartCoroutine(updateNotificationPositions());
			updateNotificationOrder();
		}

		private void updateNotificationOrder ()
		{
			foreach (Notification a in _currentlyDisplayedNotifications)
			{
				// The sibling index is the type's position in _notificationTypesAllowed. For
				// example, with the list [LevelUp, Tutorial], a Tutorial notification gets index
				// 1, so the inspector list order sets the stacking order.
				a.Base.SetSiblingIndex(_notificationTypesAllowed.IndexOf(a.GetNotificationData().Type));
			}
		}

		protected virtual bool isNotificationDataValid(NotificationData data)
		{
			if (!isCorrectTypeToDisplay(data))
				return false;

			if (isNotificationAlreadyDisplayed(data))
				return false;

			return true;
		}

		private bool isCorrectTypeToDisplay(NotificationData data)
		{
			return _notificationTypesAllowed.Contains(data.Type);
		}

		private bool isNotificationAlreadyDisplayed(NotificationData data)
		{
			// A data object that already has a view is skipped, which keeps repeated checks from
			// creating duplicates.
			return _currentlyDisplayedNotifications.FirstOrDefault(n => n.GetNotificationData() == data) != null;
		}

		private void removeNotification(Notification notification)
		{
			_currentlyDisplayedNotifications.Remove(notification);
			_notificationsDataRepository.Data.RemoveDisplayRequestedNotification(notification.GetNotificationData());
			Destroy(notification.Base.gameObject);
		}

		private void initNotification(Notification notification)
		{
			// The lambda captures this notification, so its own deconstruction removes exactly it.
			notification.OnDeconstructing += () => removeNotification (notification);
			_currentlyDisplayedNotifications.Add (notification);
			notification.Base.SetParent (_container);
			// SetParent keeps world space by default and can change the local scale, so the scale
			// is reset to 1 afterwards.
			notification.Base.localScale = new Vector3 (1, 1, 1);
		}

		private IEnumerator updateNotificationPositions()
		{
			// Yields once, so SetScreenPosition runs on a later frame than the parenting done in
			// initNotification.
			yield return new WaitForSeconds(0f);

			foreach (var notification in _currentlyDisplayedNotifications)
			{
				notification.SetScreenPosition();
			}
		}
	}
}
