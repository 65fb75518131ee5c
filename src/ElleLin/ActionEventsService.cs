/*
 * Gives the handler and UI the operations on the single action event stored in the repository. It
 * creates and clears the event through the factory, decides from the loaded town and the event's
 * IsActive flag whether to show a notification or drop the event, and starts the event by removing
 * its notification, counting the play and recording the best-producer bonuses. It also draws the
 * random delays that the handler counts down, and moves the camera and selection to the event's
 * producer. Every member that reads the event needs HasEvent to be true first.
 */
using System;
using System.Linq;
using Teldator.Config;
using UnityEngine;
using DG.Tweening;

namespace ElleLin
{
    public class ActionEventsService
    {
        ActionEventsRepository _actionEventsRepository;
        TownActionEventsFactory _factory;
        ProducerTemplateRepository _producerTemplateRepository;
        BuildingViewModelHandler _producerViewModelHandler;
        KingdomDataRepository _repository;
        NotificationsDataRepository _notificationsDataRepository;
        NotificationDataCreationService _notificationDataCreationService;
        ObjectSelectionService _selectionService;
        EventfulDaysService _eventfulDaysService;
        ConfigService _configService;

        public ActionEventsService(TownActionEventsFactory factory, ProducerTemplateRepository producerTemplateRepository, BuildingViewModelHandler producerViewModelhandler, KingdomDataRepository repository, ObjectSelectionService selectionService, NotificationsDataRepository notificationsDataRepository, NotificationDataCreationService notificationCreationService, ActionEventsRepository actionEventsRepository, EventfulDaysService eventfulDaysService, ConfigService configService)
        {
            _factory = factory;
            _producerTemplateRepository = producerTemplateRepository;
            _producerViewModelHandler = producerViewModelhandler;
            _repository = repository;
            _selectionService = selectionService;
            _notificationsDataRepository = notificationsDataRepository;
            _notificationDataCreationService = notificationCreationService;
            _actionEventsRepository = actionEventsRepository;
            _eventfulDaysService = eventfulDaysService;
            _configService = configService;
        }

        /// <summary>
        /// Looks up the producer template of the event's target, builds a notification for the
        /// target's town, stores it on the event so it can be removed later, and queues it for
        /// display.
        /// </summary>
        public void CreateNotificationData()
        {
            if (!_actionEventsRepository.HasData) { return; }
            ActionEvent data = _actionEventsRepository.Data;
            ProducerTemplate template = _producerTemplateRepository.GetTemplateOfLocation(data.Target.ProducerTypeID);
            NotificationData notification = _notificationDataCreationService.CreateActionEventNotificationData(data.Target.DataParent, template);
            data.CurrentNotificationData = notification;
            _notificationsDataRepository.Data.AddDisplayRequestedNotification(notification);
        }

        public void RemoveNotificationData()
        {
            if (!_actionEventsRepository.HasData) { return; }
            ActionEvent data = _actionEventsRepository.Data;
            NotificationData notification = data.CurrentNotificationData;
            // Removes every notification of the same runtime type as the stored one, not only this
            // event's instance.
            _notificationsDataRepository.Data.RemoveAllNotifications(notification.GetType());
        }


        public bool HasEvent { get { return _actionEventsRepository.HasData; } }
        public bool IsEventTimeout { get { return HasEvent && _actionEventsRepository.Data.IsTimeOut(); } }
        public bool IsEventActive { get { return HasEvent && _actionEventsRepository.Data.IsActive; } }
        /// <summary>
        /// Reads the event's target, so callers must check HasEvent first.
        /// </summary>
        public bool IsEventInCurrentTown { get { return (_repository.Data.LoadedScenesData.CurrentTown == _actionEventsRepository.Data.Target.DataParent); } }

        public bool ShouldCreateNotification
        {
            get
            {
                return IsEventInCurrentTown && !_actionEventsRepository.Data.IsActive;
            }
        }
        public bool ShouldClearEvent
        {
            get
            {
                // Drops the event only when some town is loaded, it is not the event's town, and
                // the event has not been started.
                return (!IsEventInCurrentTown && _repository.Data.LoadedScenesData.CurrentTown != null && !_actionEventsRepository.Data.IsActive);
            }
        }
        /// <summary>
        /// True when a town is loaded and at least one of its producers has an OutputLevel above
        /// zero.
        /// </summary>
        public bool CanCreateEvent { get { return _repository.Data.LoadedScenesData.CurrentTown != null && _repository.Data.LoadedScenesData.CurrentTown.GetProducerDatas().Where((p) => { return p.OutputLevel > 0; }).ToArray().Length > 0; } }

        public void CreateEvent()
        {
            _actionEventsRepository.Data = _factory.GenerateActionEvent(_repository.Data.LoadedScenesData.CurrentTown);
        }

        public void ClearEvent()
        {
            _actionEventsRepository.Data = null;
        }

        /// <summary>
        /// The bonuses are worked out before IsActive is set, so listeners to the activity change
        /// already see current values.
        /// </summary>
        public void StartEvent()
        {
            if (!_actionEventsRepository.HasData) { return; }
            ActionEvent data = _actionEventsRepository.Data;
            RemoveNotificationData();
            _repository.Data.ActionEventsPlayed++;
            updateBestProducers();
            data.IsActive = true;
        }

        /// <summary>
        /// Removes and rebuilds the notification so that it is queued for display again.
        /// </summary>
        public void RequeueEvent()
        {
            if (!_actionEventsRepository.HasData) { return; }
            RemoveNotificationData();
            CreateNotificationData();
        }

        public void GoToEventProducer()
        {
            if (!_actionEventsRepository.HasData) { return; }
            ActionEvent data = _actionEventsRepository.Data;
            var producerViewModel = _producerViewModelHandler.GetViewModelForLocationID(data.Target.ProducerTypeID);
            var selectionData = data.Target.DataParent.ObjectSelectionData;
            // A producer that is not yet selected is selected with sound and building focus; one
            // that is already selected only gets the camera moved to it. Both paths then zoom with
            // a duration argument of 1 and an OutSine ease.
            if (selectionData.SelectedObject == null || selectionData.SelectedObject.GetSelectableID() != producerViewModel.GetSelectableID())
            {
                data.Target.DataParent.ObjectSelectionData.PlaySelectionSound = true;
                data.Target.DataParent.ObjectSelectionData.FocusBuilding = true;
                _selectionService.Select(producerViewModel, data.Target.DataParent.ObjectSelectionData, true);
            }
            else
            {
                producerViewModel.MoveCameraToViewModel();
            }

            producerViewModel.ZoomCameraToViewModel(1, Ease.OutSine);
        }

        public float NextEventTime
        {
            get
            {
                // While the eventful-days bonus runs, its Vector2 value gives the delay range, for
                // example 5 and 20 seconds.
                if (_eventfulDaysService.IsBonusActive)
                {
                    return UnityEngine.Random.Range(_eventfulDaysService.BonusValue.x, _eventfulDaysService.BonusValue.y);
                }
                // An x greater than y is a fixed delay: (60, 30) always gives 60, while (30, 90)
                // gives a random value between 30 and 90.
                return _configService.EventsNextStart.x > _configService.EventsNextStart.y ? _configService.EventsNextStart.x : UnityEngine.Random.Range(_configService.EventsNextStart.x, _configService.EventsNextStart.y);
            }
        }
        public float FirstEventTime { get { return UnityEngine.Random.Range(_configService.EventsFirstStart.x, _configService.EventsFirstStart.y); } }

        public ActionEvent Event { get { return _actionEventsRepository.Data; } }

        public double BestProducerMoneyBonus { get; private set; }
        public double BestProducerGloryBonus { get; private set; }

        void updateBestProducers()
        {
            BestProducerMoneyBonus = getBestProducerMoney();
            BestProducerGloryBonus = getBestProducerGlory();
        }

        double getBestProducerMoney()
        {
            // Picks the event town's producer with the highest ConstantMoneyPerTick; the town must
            // have at least one producer for First to return.
            ProducerData bestProducer = Event.Target.DataParent.GetProducerDatas().OrderByDescending((pd) => { return pd.ConstantMoneyPerTick; }).First();
            // Adds the tap bonus levels, cut to an int, to the producer's level: OutputLevel 10
            // with an addition of 3.7 gives level 13, whose money output is returned.
            var addOnLevels = (int)_configService.TapMaxOutputLevelAddition(bestProducer.OutputLevel);
            int fullOutputLevel = addOnLevels + bestProducer.OutputLevel;
            return _configService.ProducerMoneyOutput(bestProducer, fullOutputLevel);
        }
        double getBestProducerGlory()
        {
            // Same as the money case, but ranks producers by ConstantGloryPerTick and returns
            // glory output.
            ProducerData bestProducer = Event.Target.DataParent.GetProducerDatas().OrderByDescending((pd) => { return pd.ConstantGloryPerTick; }).First();
            var addOnLevels = (int)_configService.TapMaxOutputLevelAddition(bestProducer.OutputLevel);
            int fullOutputLevel = addOnLevels + bestProducer.OutputLevel;
            return _configService.ProducerGloryOutput(bestProducer, fullOutputLevel);
        }
    }
}
