/*
 * Each parameter's OnLocalized is subscribed before base Start localizes, so a parameter that
 * localizes later triggers a fresh format. LocalizeBase waits for the LocalisationService, then
 * calls doLocalization and raises this component's own OnLocalized, so this component can itself
 * be another one's parameter.
 */
using System.Linq;
using TMPro;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Shows the text of _localizationID with {0}, {1}, ... filled by the texts of its parameter
    /// components, and shows it again whenever one of them changes.
    /// </summary>
    public class LocalizeWithParameters : LocalizeBase
    {
        [SerializeField]
        protected string _localizationID;
        [SerializeField]
        private TextMeshProUGUI _text;
        [SerializeField]
        private Localizable[] _parameters = new Localizable[0];

        private string _localizedText = string.Empty;

        public override string LocalizedText
        {
            get { return _localizedText; }
        }

        protected override void Start()
        {
            foreach (var parameter in _parameters)
            {
                parameter.OnLocalized += onParameterLocalized;
            }
            base.Start();
        }

        protected virtual void OnDestroy()
        {
            foreach (var parameter in _parameters)
            {
                // A destroyed parameter compares equal to null here and is skipped.
                if (parameter != null)
                    parameter.OnLocalized -= onParameterLocalized;
            }
        }

        private void onParameterLocalized(Localizable parameter)
        {
            localize();
        }

        protected override void doLocalization()
        {
            // With the localized text "Level {0} of {1}" and parameters "3" and "5", this gives
            // "Level 3 of 5"; a placeholder with no matching parameter makes string.Format throw.
            var parameterTexts = _parameters.Select(p => (object)p.LocalizedText).ToArray();
            _localizedText = string.Format(_localisationService.Localize(_localizationID), parameterTexts);
            _text.text = _localizedText;
        }
    }
}
