using CalraNex;
using ElleLin.Backend;
using System;
using Teldator.Config;

namespace ElleLin
{
    /// <summary>
    /// Loads the boss towns from the save on first access and adds a fresh BossTownData for every
    /// boss town type the save does not hold yet; SaveData writes them back through the remote save
    /// service.
    /// </summary>
    public class BossTownDataRepository : GenericDataRepository<BossTownsData>
    {
        private RemoteSaveLoadService _saveLoadService;
        private ConfigService _configService;

        public BossTownDataRepository(RemoteSaveLoadService saveLoadService, ConfigService configService)
        {
            _saveLoadService = saveLoadService;
            _configService = configService;
        }

        protected override void LoadDataSpecific()
        {
            _data = _saveLoadService.Get<BossTownsData>(BossTownsData.SerializationKey);

            // Nothing stored yet gives an empty container, filled below.
            if (_data == null)
            {
                _data = new BossTownsData();
            }

            foreach (BossTownType type in Enum.GetValues(typeof(BossTownType)))
            {
                if (type == BossTownType.None || _data.GetBossTownData(type) != null)
                {
                    continue;
                }

                _data.Data.Add(createBossTownData(type));
            }
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set(_data, BossTownsData.SerializationKey);
        }

        /// <summary>
        /// The first session length and the first repeating reward level come from the config; a
        /// type the config does not list starts with 0 for both.
        /// </summary>
        private BossTownData createBossTownData(BossTownType type)
        {
            if (!_configService.Config.BossTownConfigs.BossTowns.ContainsKey(type))
            {
                return new BossTownData(type, 0, 0);
            }

            return new BossTownData(type, _configService.BossTownTimer(type), _configService.BossTownInfiniteRewardMinLevel(type));
        }
    }
}
