using System;
using Teldator.Config;

namespace ElleLin
{
    /// <summary>
    /// The player's VIP level, worked out from the VIP points in the user data and the level
    /// thresholds of the VIP config; each level allows a number of daily uses per UsageType.
    /// </summary>
    public class VIPService
    {
        public event Action OnPointsChange;

        private KingdomDataRepository _repository;
        private ConfigService _configService;

        public VIPService(KingdomDataRepository repository, ConfigService configService)
        {
            _repository = repository;
            _configService = configService;
        }

        private VIPConfig vipConfig
        {
            get { return _configService.Config.VipConfig; }
        }

        public int Points
        {
            get { return _repository.Data.UserData.VIP.Points; }
            set
            {
                if (_repository.Data.UserData.VIP.Points == value) return;
                _repository.Data.UserData.VIP.Points = value;
                OnPointsChange?.Invoke();
            }
        }

        public int Level
        {
            get { return GetLevelForPoints(Points); }
        }

        public int MaxLevel
        {
            get { return vipConfig.Levels.Count - 1; }
        }

        /// <summary>
        /// The points the next level needs; at the maximum level, the points of that level.
        /// </summary>
        public int PointsForNextLevel
        {
            get
            {
                int level = Level;
                return vipConfig[level < MaxLevel ? level + 1 : MaxLevel].Points;
            }
        }

        /// <summary>
        /// The highest level whose points the given points reach; level 0 when they reach none.
        /// </summary>
        public int GetLevelForPoints(int points)
        {
            int level = 0;
            for (int i = 1; i <= MaxLevel; i++)
            {
                if (vipConfig[i].Points > points) break;
                level = i;
            }
            return level;
        }

        /// <summary>
        /// Daily uses the current level allows for the usage type.
        /// </summary>
        public int GetUses(UsageType usageType)
        {
            return vipConfig[Level][usageType];
        }
    }
}
