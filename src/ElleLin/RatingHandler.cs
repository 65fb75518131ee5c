/*
 * Shows a rating popup the first time a configured condition becomes fulfilled. It skips
 * everything if popups are switched off or the player has already rated. Each condition gets a
 * callback, removed once the condition fires, and its ID goes into HandledShowConditions.
 * Submitting a rating stores it and opens the store page or the feedback page. Rating data is
 * saved in both Start and OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using System.Linq;

namespace ElleLin
{

    public class RatingHandler : MonoBehaviour
    {
        private const string _feedbackLocaID = "url.feedback";

        private RatingSettings _settings;
        private RatingData _ratingData;
        private RatingDataRepository _ratingDataRepository;
        private RatingPopup.Factory _popupFactory;
        private PopupHandler _popupHandler;
        private ConditionsData _conditionsData;

        private PopupViewModel _currentPopup;

        private bool _isDisabled;

        private Dictionary<Condition, Action> _checkShowRatingActions = new Dictionary<Condition, Action>();

        [Inject]
        public void Construct(RatingSettings settings, RatingDataRepository ratingDataRepository, RatingPopup.Factory popupFactory, PopupHandler popupHandler,
                             ConditionsData conditionsData)
        {
            _settings = settings;
            _ratingData = ratingDataRepository.Data;
            _ratingDataRepository = ratingDataRepository;
            _popupFactory = popupFactory;
            _popupHandler = popupHandler;
            _conditionsData = conditionsData;
        }

        protected virtual void Start()
        {
            initShowRatingPopupCheck();
            _ratingDataRepository.SaveData();
        }

        protected virtual void OnDestroy()
        {
            removeShowCallbacks();
            _ratingDataRepository.SaveData();
        }

        /// <summary>
        /// As <see cref="RatingPopup.Factory"/>'s Create() has other parameters, you can manipulate the creation of your own methods.
        /// This method guarantees the creation of a <see cref="RatingPopup"/> with the supplied actions.
        /// </summary>
        /// <param name="laterAction">Action to invoke, when player chosses to submit later</param>
        /// <param name="submitAction">Action to invoke when player submits their rating</param>
        /// <returns>The created popup view model</returns>
        public PopupViewModel createPopup(UnityAction laterAction, UnityAction<int> submitAction)
        {
            RatingPopup popup = _popupFactory.Create();
            popup.SetLaterAction(laterAction);
            popup.SetSubmitAction(submitAction);
            return popup;
        }

        private void initShowRatingPopupCheck()
        {
            if (_settings.NeverShowRatingPopup || _ratingData.AlreadyRated) return;
            
            foreach (var showCondition in _settings.RatingShowConditions)
            {
                initShowRatingPopupCheck(showCondition);
            }

        }

        /// <summary>
        /// The runtime condition is looked up by the name of the configured asset. A condition that
        /// is already fulfilled gets no callback and never shows a popup.
        /// </summary>
        private void initShowRatingPopupCheck(Condition showCondition)
        {

            if (showCondition == null) throw new ArgumentNullException();

            var condition = _conditionsData.Conditions[showCondition.name];
            if (condition.ConditionFulfilled) return;

            // A new delegate is created for each condition and stored in the map, so the exact
            // same instance can be unsubscribed later.
            var action = new Action(() => { checkShowRatingPopup(condition); });
            condition.OnConditionFulfilledChange += action;
            _checkShowRatingActions[condition] = action;
            if (condition.ConditionFulfilled)
            {
                checkShowRatingPopup(condition);
            }
        }

        private void checkShowRatingPopup(Condition showCondition)
        {
            if (_isDisabled) return;
            if (!showCondition.ConditionFulfilled) return;
            // The callback is removed on the first fulfilled notification, so each condition
            // triggers at most once per handler.
            removeShowCallback(showCondition);
            if (_ratingData.HandledShowConditions.Contains(showCondition.GetInstanceID().ToString())) return;
            // The condition is marked as handled even when the popup is then skipped because the
            // player has rated or a popup is already open.
            _ratingData.HandledShowConditions.Add(showCondition.GetInstanceID().ToString());

            if (_ratingData.AlreadyRated) return;
            // Only one popup is shown at a time; _currentPopup is cleared by either button.
            if (_currentPopup != null) return;

            showRatingPopup();

        }

        private void showRatingPopup()
        {
            if (_isDisabled) return;

            _currentPopup = createPopup(onLaterButtonTapped, onRateButtonTapped);
            _popupHandler.RequestDisplayPopup(_currentPopup);
        }

        private void onLaterButtonTapped()
        {
            _popupHandler.RemovePopup(_currentPopup);
            _currentPopup = null;
        }

        private void onRateButtonTapped(int rating)
        {
            _ratingData.Rating = rating;
            _ratingData.AlreadyRated = true;
            _popupHandler.RemovePopup(_currentPopup);
            _currentPopup = null;

            // Ratings above BadRating open the market page and the rest open the feedback page.
            // With BadRating 3, ratings 4 and 5 go to the market and ratings 1 to 3 go to
            // feedback.
            if (rating > _settings.BadRating)
            {
                Application.OpenURL(_settings.MarketUrl);
            }
            else
            {
                Application.OpenURL(_settings.FeedBackUrl);
            }
        }

        private void removeShowCallbacks()
        {
            // The keys are copied first because removeShowCallback removes entries from the
            // dictionary during the loop.
            var conditions = _checkShowRatingActions.Keys.ToArray();
            foreach (var condition in conditions)
            {
                removeShowCallback(condition);
            }
        }

        private void removeShowCallback(Condition showCondition)
        {
            if (showCondition == null) throw new ArgumentNullException();

            // Removing a condition that has no registered callback throws, so each condition may
            // be removed only once.
            if (!_checkShowRatingActions.ContainsKey(showCondition)) throw new ArgumentException("There is no show callback on this condition");
            showCondition.OnConditionFulfilledChange -= _checkShowRatingActions[showCondition];
            _checkShowRatingActions.Remove(showCondition);
        }
    }
}
