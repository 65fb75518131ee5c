/*
 * Localizable that shows the configured extra boss town time as whole hours.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class LocalizeAdditionalBossTownTime : Localizable
    {
        private Teldator.Config.ConfigService _configService;

        [SerializeField]
        private AddBossTownTimePopup _popup;

        public override string LocalizedText
        {
            get
            {
                // Seconds are divided by 3600 and rounded down; for example, 9000 seconds gives
                // 2.5, which shows as "2".
                return Math.Floor(_configService.BossTownAdditionalTimeInSeconds/3600).ToString();
            }
        }

        [Inject]
        private void Construct(Teldator.Config.ConfigService configService)
        {
            _configService = configService;
        }

        private void Start()
        {
            // Signals once at Start that the text is ready, since the config value does not change
            // afterwards.
            invokeOnLocalized();
        }

    }
}
