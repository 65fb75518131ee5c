/*
 * Shows the boss town's localized name in the rewards popup. Construct starts the cached name as
 * empty. Start resolves the template from the popup's BossTownData before the base Start runs.
 * doLocalization localizes the template's name key, stores it as LocalizedText and writes it to
 * the label.
 */
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class LocalizeRewardPopupBossTownName : LocalizeBase
    {
        private BossTownTemplates _templates;
        [SerializeField]
        private BossTownRewardsPopup _popup;
        [SerializeField]
        private TextMeshProUGUI _text;

        private BossTownTemplate _bossTownTemplate;

        [Inject]
        private void Construct(BossTownTemplates bossTownTemplates)
        {
            _templates = bossTownTemplates;
            // LocalizedText returns this empty string until doLocalization has run once.
            _localizedTownName = string.Empty;
        }

        protected override void Start()
        {
            // The template is resolved before base.Start, so it is in place for doLocalization.
            _bossTownTemplate = _templates.GetTemplateOf(_popup.BossTownData.BossTownType);
            base.Start();
        }

        private string _localizedTownName;

        public override string LocalizedText
        {
            get
            {
                return _localizedTownName;
            }
        }

        protected override void doLocalization()
        {
            _localizedTownName = _localisationService.Localize(_bossTownTemplate.NameLocalisationKey);
            _text.text = LocalizedText;
        }
    }
}
