using System.Linq;
using Teldator.Config;

namespace ElleLin
{
    /// <summary>
    /// The level-up bonus of a town covers every level above LevelOfLastBonus up to the town's
    /// level; buying it adds its money and workers, and resetting marks those levels as done.
    /// </summary>
    public class LevelUpBonusService
    {
        private ConfigService _configService;
        private SoftCurrencyService _softCurrencyService;
        private NotificationsDataRepository _notificationsDataRepository;

        public LevelUpBonusService(ConfigService configService, SoftCurrencyService softCurrencyService, NotificationsDataRepository notificationsDataRepository)
        {
            _configService = configService;
            _softCurrencyService = softCurrencyService;
            _notificationsDataRepository = notificationsDataRepository;
        }

        /// <summary>
        /// Adds the bonus but leaves LevelOfLastBonus alone, so the amounts can still be read
        /// until ResetLevelUpBoniData is called.
        /// </summary>
        public void ApplyLevelUpBoni(TownData town)
        {
            _softCurrencyService.AddCurrency(town, SoftCurrency.Money, CalculateMoneyBonus(town));
            _softCurrencyService.AddCurrency(town, SoftCurrency.Worker, CalculateWorkerBonus(town));
        }

        /// <summary>
        /// Marks every level up to the town's level as done, whether the bonus was bought or not.
        /// </summary>
        public void ResetLevelUpBoniData(TownData town)
        {
            town.LevelUpBonusData.LevelOfLastBonus = town.Level;
        }

        public double CalculateMoneyBonus(TownData town)
        {
            return _configService.TownLayoutMoneyGainedFromBonus(town, town.LevelUpBonusData.LevelOfLastBonus, town.Level);
        }

        public double CalculateWorkerBonus(TownData town)
        {
            return _configService.TownLayoutWorkersGainedFromBonus(town, town.LevelUpBonusData.LevelOfLastBonus, town.Level);
        }

        public double CalculateDiamondCostsForBonus(TownData town)
        {
            return _configService.TownLayoutDiamondsRequired(town, town.LevelUpBonusData.LevelOfLastBonus, town.Level);
        }

        /// <summary>
        /// The level-up notification waiting for this town, or null when there is none.
        /// </summary>
        public LevelUpNotificationData GetNotificationOfTown(TownData town)
        {
            return _notificationsDataRepository.Data.RequestedDisplayNotifications
                .OfType<LevelUpNotificationData>()
                .FirstOrDefault(notification => notification.TownData == town);
        }
    }
}
