/*
 * Shows a randomly chosen promotional popup once one of the configured show conditions becomes
 * fulfilled. Initialize resolves each configured condition by name to its instance in
 * ConditionsData and, if that condition is not yet fulfilled, subscribes a callback that is kept
 * in _checkShowPromoActions for later removal. A callback that finds its condition fulfilled
 * unsubscribes itself, then shows a popup unless one is already held in _currentPopup; both popup
 * buttons clear that field. Dispose unsubscribes whatever callbacks remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Alvario.Languages;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace ElleLin
{
    public class PromoHandler : IInitializable, IDisposable
    {
        private PromoSettings settings;
        private PromoPopup.Factory popupFactory;
        private PopupHandler popupHandler;
        private PopupViewModel _currentPopup;
        private ConditionsData _conditionsData;
        /// <summary>
        /// Keeps the exact delegate subscribed on each condition, because removing an event handler
        /// needs that same delegate instance.
        /// </summary>
        private Dictionary<Condition, Action> _checkShowPromoActions = new Dictionary<Condition, Action>();

        public PromoHandler(PromoSettings settings, PromoPopup.Factory popupFactory, PopupHandler popupHandler,
            ConditionsData conditionsData)
        {
            this.settings = settings;
            this.popupFactory = popupFactory;
            this.popupHandler = popupHandler;
            _conditionsData = conditionsData;
        }

        public void Initialize()
        {
            initShowPromoPopupCheck();
        }

        public void Dispose()
        {
            removeShowCallbacks();
        }

        private Sprite loadLocalizedImage(string imageName)
        {
            // The sprite is loaded from Resources at Promo/<lowercase language code>/<imageName>;
            // for example code "de" and image "banner" give "Promo/de/banner".
            var language = LanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower();
            var imagePath = string.Format("Promo/{0}/{1}", language, imageName);
            var localizedImage = Resources.Load<Sprite>(imagePath);

            return localizedImage;
        }

        private string makeMarketUrl(string storeURL)
        {
            return settings.Config.MakeMarketUrl(storeURL);
        }

        public PopupViewModel createPopup(PromoData promoData)
        {
            var popup = popupFactory.Create();
            popup.SetColor(promoData.BackgroundColor);
            popup.SetImage(loadLocalizedImage(promoData.ImageName));
            // The open action clears the popup first, then opens the store URL built by the
            // settings config.
            popup.SetOpenAction(() =>
            {
                removeCurrentPopup();
                Application.OpenURL(makeMarketUrl(promoData.StoreURL));
            });
            popup.SetCloseAction(removeCurrentPopup);
            return popup;
        }

        private void removeCurrentPopup()
        {
            popupHandler.RemovePopup(_currentPopup);
            _currentPopup = null;
        }

        private void initShowPromoPopupCheck()
        {
            foreach (var showCondition in settings.ShowConditions)
            {
                initShowPromoPopupCheck(showCondition);
            }
        }

        private void initShowPromoPopupCheck(Condition showCondition)
        {
            if (showCondition == null)
            {
                throw new ArgumentNullException();
            }

            // The condition is looked up by the asset's name, so the callback attaches to the
            // ConditionsData instance rather than the settings reference. A condition already
            // fulfilled at startup gets no callback and never triggers a promo.
            var condition = _conditionsData.Conditions[showCondition.name];

            if (condition.ConditionFulfilled)
            {
               return; 
            }

            Action checkShowPromoPopupAction = () => { checkShowPromoPopup(condition); };
            _checkShowPromoActions[condition] = checkShowPromoPopupAction;
            condition.OnConditionFulfilledChange += checkShowPromoPopupAction;
        }

        private void checkShowPromoPopup(Condition showCondition)
        {
            if (!showCondition.ConditionFulfilled)
            {
                return;
            }

            // The callback is removed before the popup check, so each condition triggers at most
            // one attempt; if a popup is already showing, this condition is dropped without
            // showing another.
            removeShowCallback(showCondition);

            if (_currentPopup != null)
            {
                return;
            }

            showPromoPopup();
        }

        private void showPromoPopup()
        {
            // Scales Random.value by the entry count and floors it; with 3 entries and a value of
            // 0.5 this gives 1.5, so index 1.
            var randomIndex = Mathf.FloorToInt(Random.value * settings.PromoData.Count);
            _currentPopup = createPopup(settings.PromoData[randomIndex]);
            popupHandler.RequestDisplayPopup(_currentPopup);
        }

        private void removeShowCallbacks()
        {
            // The keys are copied to an array because removeShowCallback removes entries from the
            // dictionary during the loop.
            var showConditions = _checkShowPromoActions.Keys.ToArray();
            foreach (var showCondition in showConditions)
            {
                removeShowCallback(showCondition);
            }
        }

        private void removeShowCallback(Condition showCondition)
        {
            if (showCondition == null)
            {
                throw new ArgumentNullException();
            }

            // Throws for a condition with no registered callback.
            if (!_checkShowPromoActions.ContainsKey(showCondition))
            {
                throw new ArgumentException("There is no show callback on this condition");
            }

            showCondition.OnConditionFulfilledChange -= _checkShowPromoActions[showCondition];
            _checkShowPromoActions.Remove(showCondition);
        }
    }
}
