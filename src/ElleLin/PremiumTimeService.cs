using ElleLin.Backend;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Premium time, granted in seconds by rewards, coupons and purchases. It is saved under its own
    /// key whenever it is granted, so the next save sends it.
    /// </summary>
    public class PremiumTimeService : TimedBonusService<PremiumTime, bool>
    {
        private RemoteSaveLoadService _saveLoadService;

        [Inject]
        private void Construct(RemoteSaveLoadService saveLoadService)
        {
            _saveLoadService = saveLoadService;

            var premiumTime = _saveLoadService.Get<PremiumTime>(PremiumTime.SerializationKey);
            // Nothing stored yet means no premium time so far.
            Bonus = premiumTime != null ? premiumTime : new PremiumTime();
            DefaultValue = false;
            ValueIfBonusActive = true;
        }

        public override void GrantBonus(float seconds)
        {
            base.GrantBonus(seconds);
            _saveLoadService.Set(Bonus, PremiumTime.SerializationKey);
        }
    }
}
