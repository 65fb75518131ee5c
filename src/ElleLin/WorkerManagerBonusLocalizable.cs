/*
 * Supplies the worker bonus as a percentage increase, computed once in Start as the factor times
 * 100 minus 100. A configured factor of 1.5 shows 50, and a factor of 1 shows 0.
 */
using Teldator.Config;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Produces the localized percentage of the hourly worker bonus
    /// </summary>
	public class WorkerManagerBonusLocalizable : Localizable
	{
        private ConfigService _configService;

        private string _localizedText;

        [Inject]
        private void Construct(ConfigService configService)
        {
            _configService = configService;
        }

        public override string LocalizedText => _localizedText;

        protected virtual void Start()
        {
            _localizedText = ((_configService.WorkerManagerBonusFactor * 100) - 100).ToString();
            invokeOnLocalized();
        }
	}
}
