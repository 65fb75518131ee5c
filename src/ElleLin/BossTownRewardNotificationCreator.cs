/*
 * Keeps one boss-town reward notification in the notification repository for each town whose
 * template has a boss-town type, present exactly while that boss town has rewards to claim. On
 * Start it walks every town of every region, checks each boss town once and subscribes to its
 * property changes. Later changes of RewardsToClaim repeat the same check for the mapped town.
 * OnDestroy detaches from every subscribed BossTownData.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class BossTownRewardNotificationCreator : MonoBehaviour
    {
        private NotificationDataCreationService _notificationDataCreationService;
        private NotificationsDataRepository _notificationDataRepository;
        private TownTemplateRepository _townTemplates;
        private KingdomData _kingdomData;
        private BossTownDataRepository _bossTownDataRepository;

        /// <summary>
        /// Maps each subscribed boss town back to its town, because a property change carries only
        /// the BossTownData and the notification is looked up by town.
        /// </summary>
        private Dictionary<BossTownData, TownData> _bossTownToTown = new Dictionary<BossTownData, TownData>();

        [Inject]
        private void Construct(NotificationDataCreationService notificationDataCreationService ,NotificationsDataRepository notificationDataRepository, TownTemplateRepository townTemplates,KingdomDataRepository kingdomDataRepository, BossTownDataRepository bossTownDataRepository)
        {
            _notificationDataCreationService = notificationDataCreationService;
            _notificationDataRepository = notificationDataRepository;
            _townTemplates = townTemplates;
            _kingdomData = kingdomDataRepository.Data;
            _bossTownDataRepository = bossTownDataRepository;
        }

        protected virtual void Start()
        {
            foreach (var region in _kingdomData.GetRegionDatas())
            {
                foreach (var town in region.GetTownDatas())
                {
                    initTown(town);
                }
            }
        }

        private void initTown(TownData town)
        {
            TownTemplate townTemplate = _townTemplates.GetTemplateOfLocation(town.LocationID);
            // Towns whose template has BossTownType.None get no check and no subscription.
            if (townTemplate.BossTownType == BossTownType.None)
            {
                return;
            }

            BossTownData bossTownData = _bossTownDataRepository.Data.GetBossTownData(townTemplate.BossTownType);
            checkCreateNotificationData(bossTownData, town);
            bossTownData.PropertyChanged += onBossTownDataChange;

            // Dictionary.Add throws if two towns resolve to the same BossTownData, so each
            // boss-town type may back at most one town.
            _bossTownToTown.Add(bossTownData, town);
        }

        protected virtual void OnDestroy()
        {
            foreach (BossTownData bossTownData in _bossTownToTown.Keys)
            {
                bossTownData.PropertyChanged -= onBossTownDataChange;
            }
        }

        private void onBossTownDataChange(object obj ,PropertyChangedEventArgs args)
        {
            if (args.PropertyName != BossTownData.ObservableOptions.RewardsToClaim)
            {
                return;
            }

            // Only BossTownData objects added in initTown are subscribed, so the sender is always
            // a key of the map.
            checkCreateNotificationData((BossTownData)obj, _bossTownToTown[(BossTownData)obj]);
        }

        private void checkCreateNotificationData(BossTownData bossTownData, TownData town)
        {
            // Looks for an existing reward notification for this town; the predicate accepts only
            // BossTownRewardNotificationData, so the cast yields either that notification or null.
            BossTownRewardNotificationData bossTownRewardNotification = (BossTownRewardNotificationData) _notificationDataRepository.Data.RequestedDisplayNotifications.FirstOrDefault(notification =>
            {
                if (!(notification is BossTownRewardNotificationData))
                {
                    return false;
                }

                return ((BossTownRewardNotificationData) notification).TownData == town;
            });

            // Example: RewardsToClaim going from 0 to 2 creates a notification, from 2 to 1 finds
            // the existing one and does nothing, and from 1 to 0 removes it, so this code requests
            // at most one per town.
            if (bossTownData.RewardsToClaim <= 0)
            {
                if (bossTownRewardNotification != null)
                {
                    _notificationDataRepository.Data.RemoveDisplayRequestedNotification(bossTownRewardNotification);
                }
            }
            else
            {
                if (bossTownRewardNotification == null)
                {
                    createNotificationData(bossTownData.BossTownType, town);
                }
            }
        }

        private void createNotificationData(BossTownType bossTownType, TownData town)
        {
            BossTownRewardNotificationData bossTownRewardNotificationData = _notificationDataCreationService.CreateBossTownRewardNotificationData(bossTownType, town);
            _notificationDataRepository.Data.AddDisplayRequestedNotification(bossTownRewardNotificationData);
        }
    }
}
