/*
 * Shows a slide-in notification for the current action event. Once injected, it sets its icon and
 * localized text, watches the target producer's output level and slides itself away when that
 * level drops to zero or below. Clicking it, through the base class's activation event, replaces
 * any popup already open for the event with a newly created one. Subscriptions made in Start are
 * undone in OnDestroy, and localization waits for the language to load if it is not ready yet.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;

namespace ElleLin
{
	public class ActionEventNotification : TweenAnimatedNotification
	{
        private const string _textLocalisationKey = "notifications.actionEvent";

		private ConstructionData _constructionData;
		private LocalisationService _localisationService;
		private PopupHandler _pupupService;
		private PopupCreationService _popupCreationService;
		private ActionEventsRepository _actionEventsRepository;

		[SerializeField]
        private Image _icon;
        [SerializeField] 
        protected TextMeshProUGUI _text;

        [Inject]
        private void Construct(ConstructionData data,
            LocalisationService localisationService,
            PopupHandler pupupService,
            PopupCreationService popupCreationService,
            ActionEventsRepository actionEventsRepository)
        {
            _constructionData = data;
            _localisationService = localisationService;
            _pupupService = pupupService;
            _popupCreationService = popupCreationService;
            _actionEventsRepository = actionEventsRepository;
        }

        protected override void Start()
        {
            base.Start();

			_icon.sprite = _constructionData.ImageSprite;

			OnNotificationActivated += createActionEventsPopup;
			// Re-checks the view each time the target's output level changes; OnDestroy removes it
			// with the same option and handler.
			_actionEventsRepository.Data.Target.addObserver(ProducerData.ObservableOptions.OutputLevel, updateView);

			initLocalisation();
			// Also checked once at start, so a target whose output is already zero or below
			// dismisses the notification at once.
			updateView();
        }

		protected void OnDestroy()
		{
			OnNotificationActivated -= createActionEventsPopup;
			_actionEventsRepository.Data.Target.removeObserver(ProducerData.ObservableOptions.OutputLevel, updateView);
		}

		private void updateView()
		{
			// Zero counts as finished: an OutputLevel of 0 or -1 plays the destruct slide, while
			// any positive level leaves the notification as it is.
			if (_actionEventsRepository.Data.Target.OutputLevel <= 0)
			{
                doDestructAnimation();
			}
		}

		public override NotificationData GetNotificationData()
        {
            return _constructionData.NotificationData;
        }

        protected override ScreenPositionKey getScreenPositionKey()
        {
            return ScreenPositionKey.ActionEventNotification;
        }

        private void initLocalisation()
        {
            if (_localisationService.IsReady)
            {
                localize();
            }
            else
            {
                _localisationService.AddOnLangageLoadedAction(onLocalizerReady);
            }
        }

        private void onLocalizerReady()
		{
            // Unsubscribes itself so that a later language load does not call localize again
            // through this handler.
            _localisationService.RemoveOnLanguageLoadedAction(onLocalizerReady);
            localize();
        }

        private void localize()
        {
            // The key's text is a format string whose first placeholder receives the localized
            // name of the notification's target.
            _text.text = string.Format(_localisationService.Localize(_textLocalisationKey), _localisationService.Localize(_constructionData.NotificationData.Target.NameLocalisationKey));
        }

        private void createActionEventsPopup()
        {
            ActionEvent actionEvent = _actionEventsRepository.Data;

            // Only one popup per event is kept: an existing one is removed before the new one is
            // created and stored on the event.
            if (actionEvent.CurrentPopup != null)
            {                
                _pupupService.RemovePopup(actionEvent.CurrentPopup);
            }


            actionEvent.CurrentPopup = _popupCreationService.CreateActionEventPopup(actionEvent);
            _pupupService.RequestDisplayPopup(actionEvent.CurrentPopup);
        }

		public class Factory : PlaceholderFactory<ConstructionData, ActionEventNotification> { }

		public class ConstructionData
        {
            public ConstructionData(Sprite imageSprite, ActionEventNotificationData notificationData)
            {
                ImageSprite = imageSprite;
                NotificationData = notificationData;
            }

            public Sprite ImageSprite { get; private set; }
            public ActionEventNotificationData NotificationData { get; private set; }
        }
	}
}
