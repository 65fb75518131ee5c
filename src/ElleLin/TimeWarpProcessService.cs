/*
 * Runs a time warp inventory item for one town or for a whole region. The Create methods return
 * callbacks that capture the target. When a callback runs, it computes the money and glory gain,
 * refuses with a popup when both are zero, and otherwise shows a start popup with the item's cost.
 * Submitting that popup counts the use, spends stock and plays the warp effect; when the effect
 * finishes, an after popup appears, and submitting it adds the currency and clears the item marked
 * as in use. DoShopNotificationTimeWarp joins the same chain at the effect, with no start popup
 * and no item use.
 */
using Teldator.Config;
using System;

namespace ElleLin
{
    public class TimeWarpProcessService
    {
        public TimeWarpService _timeWarpService;
        private InventoryService _inventoryService;
        private PopupHandler _popupService;
        private PopupCreationService _popupCreationService;
        private LocalisationService _localisationService;
        private OneTimeUIAnimation.Factory _effectFactory;
        private SoftCurrencyService _softCurrencyService;
        private TownTemplateRepository _townTemplateRepository;
        private RegionTemplateRepository _regionTemplateRepository;
        private ConfigService configService;

        /// <summary>
        /// Localisation keys. The description texts are formatted with the duration in hours and
        /// the target's display name, and the region earnings texts with the region's town count.
        /// </summary>
        private readonly string _townTimeWarpDescriptionTextLocalisationID = "popup.timewarp.01";
        private readonly string _townTimeWarpEarningsTextLocalistionID = "popup.timewarp.02";
        private readonly string _regionTimeWarpDescriptionTextLocalisationID = "popup.timewarp.region.description";
        private readonly string _regionTimeWarpEarningsTextLocalistionID = "popup.timewarp.region.earnings";
        private readonly string _townAfterTimeWarpDescriptionTextLocalisationID = "popup.aftertimewarp.town.description";
        private readonly string _townAfterTimeWarpEarningsTextLocalistionID = "popup.aftertimewarp.town.earnings";
        private readonly string _regionAfterTimeWarpDescriptionTextLocalisationID = "popup.aftertimewarp.region.description";
        private readonly string _regionAfterTimeWarpEarningsTextLocalistionID = "popup.aftertimewarp.region.earnings";

        public TimeWarpProcessService(TimeWarpService timeWarpService, PopupHandler popupService, PopupCreationService popupCreationService,
            InventoryService inventoryService, OneTimeUIAnimation.Factory effectFactory, LocalisationService localisationService, SoftCurrencyService softCurrencyService,
            TownTemplateRepository townTemplateRepository, RegionTemplateRepository regionTemplateRepository, ConfigService configService)
        {
            _timeWarpService = timeWarpService;
            _popupService = popupService;
            _popupCreationService = popupCreationService;
            _inventoryService = inventoryService;
            _effectFactory = effectFactory;
            _localisationService = localisationService;
            _softCurrencyService = softCurrencyService;
            _townTemplateRepository = townTemplateRepository;
            _regionTemplateRepository = regionTemplateRepository;
            this.configService = configService;
        }

        /// <summary>
        /// Earnings are computed only when the returned action runs, so they reflect the town's
        /// state at use, not at creation.
        /// </summary>
        public Action CreateTownTimeWarpInventoryItemAction(TownData town)
        {
            return () =>
            {
                onTownTimeWarpUse(town);
            };
        }

        public Action CreateRegionTimeWarpInventoryItemAction(RegionData region)
        {
            return () =>
            {
                onRegionTimeWarpUse(region);
            };
        }

        /// <summary>
        /// The predicate answers false for a null town and shows the use-in-town-hall popup at the
        /// same moment, so every evaluation of it can open that popup.
        /// </summary>
        public Func<bool> CreateTownTimeWarpUseCondition(TownData town)
        {
            return () =>
            {
                return checkCanUseTownTimeWarp(town);
            };
        }

        private bool checkCanUseTownTimeWarp(TownData town)
        {
            if (town == null)
            {
                _popupService.RequestDisplayPopup(_popupCreationService.CreateUseInTownHallPopup());
                return false;
            }
            return true;
        }

        private void onTownTimeWarpUse(TownData town)
        {
            // Both gains come from the same town; in onTimeWarpUse, these two values decide
            // whether the warp may start.
            double earnedMoney = _timeWarpService.CalculateTownTimeWarpCurrencyGain(SoftCurrency.Money, town);
            double earnedGlory = _timeWarpService.CalculateTownTimeWarpCurrencyGain(SoftCurrency.Glory, town);

            onTimeWarpUse(earnedMoney, earnedGlory, () => createStartTownTimeWarpPopup(earnedMoney, earnedGlory, town));
        }

        private void onRegionTimeWarpUse(RegionData region)
        {
            double earnedMoney = _timeWarpService.CalculateRegionTimeWarpCurrencyGain(SoftCurrency.Money, region);
            double earnedGlory = _timeWarpService.CalculateRegionTimeWarpCurrencyGain(SoftCurrency.Glory, region);

            onTimeWarpUse(earnedMoney, earnedGlory, () => createStartRegionTimeWarpPopup(earnedMoney, earnedGlory, region));
        }

        private void onTimeWarpUse(double earnedMoney, double earnedGlory, Action onValid)
        {
            // Either currency is enough: money 0 with glory 12 proceeds. With both at 0, the
            // distribute-workers popup shows, and nothing is used or marked as in use.
            if (earnedMoney > 0 || earnedGlory > 0)
            {
                onValid.Invoke();
                return;
            }
            _popupService.RequestDisplayPopup(_popupCreationService.CreateDistributeWorkersBeforeTimeWarpPopup());
        }

        private void createStartRegionTimeWarpPopup(double earnedMoney, double earnedGlory, RegionData region)
        {
            // The texts show duration / 3600f, so a duration of 7200 appears as 2.
            float duration = _timeWarpService.GetRegionTimeWarpDuration();

            ManagerUseData useData = _inventoryService.GetUseDataOf(InventoryItemType.RegionTimeWarp);
            InventoryItemData inventoryItemData = _inventoryService.GetDataOf(InventoryItemType.RegionTimeWarp);

            string regionDisplayName = _localisationService.Localize(_regionTemplateRepository.GetTemplateOfType(region.RegionID).DisplayNameLocaKey);
            int amountOfTownsWithinRegion = region.CurrentNumberOfTowns;
            string descriptionText = String.Format(_localisationService.Localize(_regionTimeWarpDescriptionTextLocalisationID), duration / 3600f, regionDisplayName);
            string earningsText = String.Format(_localisationService.Localize(_regionTimeWarpEarningsTextLocalistionID), amountOfTownsWithinRegion);
            string afterTimeWarpDescriptionText = String.Format(_localisationService.Localize(_regionAfterTimeWarpDescriptionTextLocalisationID), regionDisplayName);
            string afterTimeWarpEarningsText = String.Format(_localisationService.Localize(_regionAfterTimeWarpEarningsTextLocalistionID), amountOfTownsWithinRegion);
            // The item is free while stock remains and is charged only once Amount is zero or
            // less. For example, Amount 2 costs 0, while Amount 0 costs the configured ItemCost
            // entry for RegionTimeWarp.
            double cost = inventoryItemData.Amount <= 0 ? configService.Config.PowerUps.ItemCost[InventoryItemType.RegionTimeWarp] : 0;

            // Runs on the after popup's submit. Each town of the region gets money and glory
            // recalculated from its own data for the full duration, and then the item is unmarked.
            Action afterTimeWarpSubmitAction = () =>
            {
                foreach (TownData townData in region.GetTownDatas())
                {
                    _softCurrencyService.AddCurrency(townData, SoftCurrency.Money, _timeWarpService.CalculateCurrency(SoftCurrency.Money, townData, duration));
                    _softCurrencyService.AddCurrency(townData, SoftCurrency.Glory, _timeWarpService.CalculateCurrency(SoftCurrency.Glory, townData, duration));
                }
                _inventoryService.SetNoItemCurrentlyUsed();
            };
            
            // Deferred so that the after popup appears only when the warp effect has finished.
            Action afterTimeWarpAction = () => _popupService.RequestDisplayPopup
                                                (_popupCreationService.CreateRegionAfterTimeWarpPopup(afterTimeWarpSubmitAction, 
                                                earnedMoney, earnedGlory, afterTimeWarpDescriptionText, afterTimeWarpEarningsText));
            
            // The use is counted and stock is spent before the effect starts; currency is added
            // only later, through afterTimeWarpSubmitAction.
            Action onSubmit = () =>
            {
                handleItemUsed(useData, inventoryItemData);
                DoTimeWarpEffect(afterTimeWarpAction);
            };

            PopupViewModel popup = _popupCreationService.CreateRegionTimeWarpPopup(useData, onSubmit, cost, earnedMoney,
                                                   earnedGlory, duration, descriptionText, earningsText);

            // Cancelling the start popup clears the in-use mark set two lines below. On submit,
            // the mark stays until afterTimeWarpSubmitAction clears it.
            popup.OnCancel += _inventoryService.SetNoItemCurrentlyUsed;
            _popupService.RequestDisplayPopup(popup);
            _inventoryService.SetItemCurrentlyUsed(InventoryItemType.RegionTimeWarp);
        }

        private void createStartTownTimeWarpPopup(double earnedMoney, double earnedGlory, TownData town)
        {
            float duration = _timeWarpService.GetTownTimeWarpDuration();

            ManagerUseData useData = _inventoryService.GetUseDataOf(InventoryItemType.TownTimeWarp);
            InventoryItemData inventoryItemData = _inventoryService.GetDataOf(InventoryItemType.TownTimeWarp);

            string townDisplayName = _localisationService.Localize(_townTemplateRepository.GetTemplateOfLocation(town.LocationID).NameLocalisationKey);
            string descriptionText = String.Format(_localisationService.Localize(_townTimeWarpDescriptionTextLocalisationID), duration / 3600f, townDisplayName);
            string earningsText = _localisationService.Localize(_townTimeWarpEarningsTextLocalistionID);

            string afterTimeWarpDescriptionText = String.Format(_localisationService.Localize(_townAfterTimeWarpDescriptionTextLocalisationID), townDisplayName);
            string afterTimeWarpEarningsText = _localisationService.Localize(_townAfterTimeWarpEarningsTextLocalistionID);

            // Same pricing rule as the region warp, using the TownTimeWarp cost entry.
            double cost = inventoryItemData.Amount <= 0 ? configService.Config.PowerUps.ItemCost[InventoryItemType.TownTimeWarp] : 0;

            Action onSubmit = () => {
                handleItemUsed(useData, inventoryItemData);
                // Unlike the region path, the town's effect and after popup go through
                // doTownTimeWarp, which DoShopNotificationTimeWarp shares.
                doTownTimeWarp(earnedMoney, earnedGlory, town, duration, afterTimeWarpDescriptionText, afterTimeWarpEarningsText);
            };

            PopupViewModel popup = _popupCreationService.CreateTownTimeWarpPopup(useData, onSubmit, cost, earnedMoney,
                                                   earnedGlory, duration, descriptionText, earningsText);

            popup.OnCancel += _inventoryService.SetNoItemCurrentlyUsed;
            _popupService.RequestDisplayPopup(popup);
            _inventoryService.SetItemCurrentlyUsed(InventoryItemType.TownTimeWarp);
        }

        /// <summary>
        /// Grants a town warp of the given duration directly: no start popup, no cost, no use
        /// counted and no zero-earnings check. The shown earnings come from CalculateCurrency for
        /// that duration.
        /// </summary>
        public void DoShopNotificationTimeWarp(TownData town, float duration)
        {
            double earnedMoney = _timeWarpService.CalculateCurrency(SoftCurrency.Money, town, duration);
            double earnedGlory = _timeWarpService.CalculateCurrency(SoftCurrency.Glory, town, duration);
            string townDisplayName = _localisationService.Localize(_townTemplateRepository.GetTemplateOfLocation(town.LocationID).NameLocalisationKey);
            string afterTimeWarpDescriptionText = String.Format(_localisationService.Localize(_townAfterTimeWarpDescriptionTextLocalisationID), townDisplayName);
            string afterTimeWarpEarningsText = _localisationService.Localize(_townAfterTimeWarpEarningsTextLocalistionID);

            doTownTimeWarp(earnedMoney, earnedGlory, town, duration, afterTimeWarpDescriptionText, afterTimeWarpEarningsText);
        }

        private void doTownTimeWarp(double earnedMoney, double earnedGlory, TownData town, float duration, string afterTimeWarpDescriptionText, string afterTimeWarpearningsText)
        {
            // Currency is calculated again at submit time from the town's data, not taken from the
            // earnedMoney and earnedGlory shown in the popup.
            Action afterTimeWarpSubmitAction = () => {
                _softCurrencyService.AddCurrency(town, SoftCurrency.Money, _timeWarpService.CalculateCurrency(SoftCurrency.Money, town, duration));
                _softCurrencyService.AddCurrency(town, SoftCurrency.Glory, _timeWarpService.CalculateCurrency(SoftCurrency.Glory, town, duration));
                _inventoryService.SetNoItemCurrentlyUsed();
            };

            Action afterTimeWarpAction = () => _popupService.RequestDisplayPopup(_popupCreationService.CreateTownAfterTimeWarpPopup(afterTimeWarpSubmitAction, 
                                                                                earnedMoney, earnedGlory, afterTimeWarpDescriptionText, afterTimeWarpearningsText));

            DoTimeWarpEffect(afterTimeWarpAction);
        }

        private void handleItemUsed(ManagerUseData useData, InventoryItemData inventoryItemData)
        {
            // Uses always grows, but Amount drops only while positive. A warp bought at cost with
            // Amount 0 stays at 0 instead of going negative, and Amount 1 becomes 0 so that the
            // next use is charged.
            useData.Uses++;
            if (inventoryItemData.Amount > 0)
            {
                inventoryItemData.Amount--;
            }
        }

        private void DoTimeWarpEffect(Action callback)
        {
            // The effect is requested by the enum member's name string. The callback fires only
            // through OnFinished, so the after popup depends on the effect finishing.
            OneTimeUIAnimation effect = _effectFactory.Create(OneTimeUIAnimation.ConstructionOption.TimeWarpEffect.ToString());
            effect.OnFinished += callback;
        }
    }

}
