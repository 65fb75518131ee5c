/*
 * Configures the generic timed-bonus service for eventful days at injection. The bonus object
 * comes from the persisted user data, and the duration, default value and active value come from
 * ConfigService.
 */
using Teldator.Config;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class EventfulDaysService : TimedBonusService<EventfulDays, Vector2>
    {
        private ConfigService _configService;

        [Inject]
        private void Construct(KingdomDataRepository repository, ConfigService configService)
        {
            _configService = configService;
            Bonus = repository.Data.UserData.EventfulDays;
            BonusTime = (float) _configService.EventfulDaysBonusTime;
            // The x and y components are copied into new Vector2 values.
            DefaultValue = new Vector2(_configService.EventfulDaysDefaultValue.x,
                _configService.EventfulDaysDefaultValue.y);
            ValueIfBonusActive =
                new Vector2(_configService.EventfulDaysBonusValue.x, _configService.EventfulDaysBonusValue.y);
        }
    }
}
