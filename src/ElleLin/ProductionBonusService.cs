using Teldator.Config;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// The production bonus earned by watching a video ad (or paying diamonds): while it runs,
    /// producers give ProductionBonusValue times their output. It can be granted
    /// ProductionBonusUsePerDay times a day.
    /// </summary>
    public class ProductionBonusService : TimedBonusService<ProductionBonus, double>
    {
        /// <summary>
        /// The daily use count is kept with the other daily uses under this key.
        /// </summary>
        private static readonly string _useDataKey = typeof(ProductionBonus).Name;

        private ConfigService _configService;
        private ManagerUseDatasRepository _useDatasRepository;

        [Inject]
        private void Construct(KingdomDataRepository repository, ConfigService configService, ManagerUseDatasRepository useDatasRepository)
        {
            _configService = configService;
            _useDatasRepository = useDatasRepository;
            // The bonus lives in the user data, so it is saved with the kingdom.
            Bonus = repository.Data.UserData.ProductionBonus;
            BonusTime = (float) _configService.ProductionBonusTime;
            DefaultValue = 1;
            ValueIfBonusActive = _configService.ProductionBonusValue;
        }

        /// <summary>
        /// Grants left today; never below zero.
        /// </summary>
        public int RemainingUses
        {
            get
            {
                int remaining = (int) _configService.ProductionBonusUsePerDay - getUseData().Uses;
                return remaining > 0 ? remaining : 0;
            }
        }

        public override void GrantBonus(float seconds)
        {
            getUseData().Uses++;
            base.GrantBonus(seconds);
        }

        private ManagerUseData getUseData()
        {
            ManagerUseData useData;
            if (!_useDatasRepository.Data.TryGetValue(_useDataKey, out useData))
            {
                useData = new ManagerUseData();
                _useDatasRepository.Data[_useDataKey] = useData;
            }
            return useData;
        }
    }
}
