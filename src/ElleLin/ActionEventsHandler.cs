/*
 * Runs the life cycle of a single timed action event. Once the unlock condition holds, a countdown
 * ticks down every late frame; at zero it asks the service to create an event, relays that event's
 * property changes as a broadcast, and posts a notification. While an event exists, it waits for
 * the event to be both active and timed out, then deactivates, unhooks and clears it and draws a
 * new delay. Each town load rebuilds the notification and may drop an unstarted event that belongs
 * to another town. Initialize must run first, because it sets the condition LateTick depends on.
 */
using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class ActionEventsHandler : ILateTickable, IInitializable
    {
        private KingdomDataRepository _repository;
        private ActionEventsService service;
        private UnlockConditionsTemplateRepository _unlockConditionsTemplateRepository;
        public Condition _unlockCondition;
        private MessagingService _messager;
        /// <summary>
        /// Seconds left before the next event may be created; at zero or below, creation is retried
        /// every frame.
        /// </summary>
        private float nextEventTime;
        private EventfulDaysService _eventfulDaysService;

        public ActionEventsHandler(KingdomDataRepository repository, ActionEventsService actionEventsService, UnlockConditionsTemplateRepository unlockConditionsTemplateRepository, EventfulDaysService eventfulDaysService, MessagingService messager)
        {
            _repository = repository;
            service = actionEventsService;
            _unlockConditionsTemplateRepository = unlockConditionsTemplateRepository;
            _eventfulDaysService = eventfulDaysService;
            _messager = messager;
        }

        void onSceneChanged()
        {
            // Removing before possibly recreating keeps a single event notification; it is
            // recreated only for an unstarted event in the loaded town, and an unstarted event
            // elsewhere is dropped.
            if (!service.HasEvent) { return; }
            service.RemoveNotificationData();
            if (service.ShouldCreateNotification)
            {
                service.CreateNotificationData();
            }
            if (service.ShouldClearEvent)
            {
                service.ClearEvent();
            }
        }

        public void Initialize()
        {
            // When no event is pending, an extended eventful-days bonus zeroes the countdown, so
            // the next LateTick can create an event at once.
            _eventfulDaysService.OnBonusTimeExtended += (TimedBonusService<EventfulDays, Vector2> s, EventfulDays b) =>
            {
                if (service.HasEvent) { return; }
                clearEventTime();
            };
            _repository.Data.LoadedScenesData.addObserver(LoadedScenesData.ObservableOptions.TownLoaded,
                () =>
                {
                    onSceneChanged();
                });
            _unlockCondition = _unlockConditionsTemplateRepository.GetUnlockConditionByUnlockConditionType(UnlockConditionType.ActionEventsCondition);
            if (_unlockCondition == null) { return; }
            // Already fulfilled on load draws a regular delay; otherwise the first, separately
            // configured delay is drawn when the condition changes.
            if (_unlockCondition.ConditionFulfilled)
            {
                setNextEventTime();
                return;
            }
            _unlockCondition.OnConditionFulfilledChange += setFirstEventTime;
        }

        public void LateTick()
        {
            if (_unlockCondition == null || (_unlockCondition != null && !_unlockCondition.ConditionFulfilled)) { return; }
            if (!service.HasEvent)
            {
                waitForNextEvent();
                return;
            }
            waitForEventFinish();
        }

        void waitForNextEvent()
        {
            nextEventTime -= Time.deltaTime;
            if (nextEventTime > 0) { return; }
            // If no producing town is loaded, the countdown stays at or below zero and creation is
            // retried each frame until it succeeds.
            if (!service.CanCreateEvent) { return; }
            service.CreateEvent();
            service.Event.PropertyChanged += onEventActivityChange;
            service.CreateNotificationData();
        }

        void onEventActivityChange(object obj, System.ComponentModel.PropertyChangedEventArgs args)
        {
            ActionEvent ae = (ActionEvent) obj;
            _messager.Broadcast(GeneralEvents.ActionEventActive.ToString(), ae.IsActive);
        }

        void waitForEventFinish()
        {
            // An event that was never started is not ended here; only a scene change through
            // ShouldClearEvent can remove it.
            if (!service.IsEventActive || !service.IsEventTimeout) { return; }
            service.Event.IsActive = false;
            service.Event.PropertyChanged -= onEventActivityChange;
            service.ClearEvent();
            setNextEventTime();
        }
        void setFirstEventTime()
        {
            nextEventTime = service.FirstEventTime;
            // Unsubscribes itself so the first-event delay is drawn only once.
            _unlockCondition.OnConditionFulfilledChange -= setFirstEventTime;
        }
        void setNextEventTime()
        {
            nextEventTime = service.NextEventTime;
        }
        void clearEventTime()
        {
            nextEventTime = 0;
        }
    }
}
