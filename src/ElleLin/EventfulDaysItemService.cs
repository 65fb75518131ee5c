using System;
using Teldator.Config;

namespace ElleLin
{
    /// <summary>
    /// Use of the eventful days power-up: asks in a popup, then grants the eventful days bonus and
    /// puts up its notification. Owned items are free; with none left the configured price applies.
    /// </summary>
    public class EventfulDaysItemService
    {
        private readonly string _descriptionTextLocalisationID = "popup.eventfuldays.description";

        private PopupCreationService _popupCreationService;
        private PopupHandler _popupService;
        private InventoryService _inventoryService;
        private EventfulDaysService _eventfulDaysService;
        private LocalisationService _localisationService;
        private NotificationsDataRepository _notificationsDataRepository;
        private NotificationDataCreationService _notificationDataCreationService;
        private ConfigService _configService;

        public EventfulDaysItemService(PopupCreationService popupCreationService,
                                       PopupHandler popupService,
                                       InventoryService inventoryService,
                                       EventfulDaysService eventfulDaysService,
                                       LocalisationService localisationService,
                                       NotificationsDataRepository notificationsDataRepository,
                                       NotificationDataCreationService notificationDataCreationService,
                                       ConfigService configService)
        {
            _popupCreationService = popupCreationService;
            _popupService = popupService;
            _inventoryService = inventoryService;
            _eventfulDaysService = eventfulDaysService;
            _localisationService = localisationService;
            _notificationsDataRepository = notificationsDataRepository;
            _notificationDataCreationService = notificationDataCreationService;
            _configService = configService;
        }

        /// <summary>
        /// The flag tells the popup whether it was opened in a town or in the shop.
        /// </summary>
        public Action CreateInventoryItemAction(bool usingInTown)
        {
            return () => onEventfulDaysUse(usingInTown);
        }

        private void onEventfulDaysUse(bool usingInTown)
        {
            ManagerUseData useData = _inventoryService.GetUseDataOf(InventoryItemType.EventfulDays);
            InventoryItemData inventoryItemData = _inventoryService.GetDataOf(InventoryItemType.EventfulDays);

            double cost = inventoryItemData.Amount <= 0 ? _configService.Config.PowerUps.ItemCost[InventoryItemType.EventfulDays] : 0;
            // The bonus time is in seconds and is shown in hours, e.g. 7200 becomes 2.
            string descriptionText = String.Format(_localisationService.Localize(_descriptionTextLocalisationID), _eventfulDaysService.BonusTime / 3600f);

            Action onSubmit = () => onEventfulDays(useData, inventoryItemData);

            PopupViewModel popup = _popupCreationService.CreateUseEventfulDaysPopup(useData, onSubmit, cost, descriptionText, usingInTown);
            // Cancelling clears the current-item flag that is set below.
            popup.OnCancel += _inventoryService.SetNoItemCurrentlyUsed;
            _popupService.RequestDisplayPopup(popup);
            _inventoryService.SetItemCurrentlyUsed(InventoryItemType.EventfulDays);
        }

        /// <summary>
        /// Uses are counted every time; stock goes down only when there is some, matching the paid
        /// path where Amount is zero.
        /// </summary>
        private void onEventfulDays(ManagerUseData useData, InventoryItemData inventoryItemData)
        {
            useData.Uses++;
            if (inventoryItemData.Amount > 0)
            {
                inventoryItemData.Amount--;
            }
            _eventfulDaysService.GrantBonus();

            // One notification shows a running bonus; a second grant only extends it.
            if (!_notificationsDataRepository.ContainsNotificationOfType<EventfulDaysNotificationData>())
            {
                _notificationsDataRepository.Data.AddDisplayRequestedNotification(_notificationDataCreationService.CreateEventfulDaysNotificationData());
            }
            _inventoryService.SetNoItemCurrentlyUsed();
        }
    }
}
