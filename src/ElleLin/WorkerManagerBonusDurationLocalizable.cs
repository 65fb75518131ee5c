/*
 * Supplies the configured bonus duration as plain text, set once in Start from the config and
 * announced through invokeOnLocalized. The value is in hours, as WorkerManagerService passes it to
 * AddHours.
 */
using Teldator.Config;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Produces the localized duration of the hourly worker bonus
    /// </summary>
	public class WorkerManagerBonusDurationLocalizable : Localizable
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
            _localizedText = _configService.WorkerManagerBonusDuration.ToString();
            invokeOnLocalized();
        }
	}
}
