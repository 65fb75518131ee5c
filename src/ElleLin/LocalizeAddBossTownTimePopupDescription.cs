/*
 * Sets the popup description's localization key from the boss town template for the popup's data.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class LocalizeAddBossTownTimePopupDescription : LocalizeWithParameters
    {
        private BossTownTemplates _tempaltes;

        [SerializeField]
        private AddBossTownTimePopup _popup;

        [Inject]
        private void Construct(BossTownTemplates tempaltes)
        {
            _tempaltes = tempaltes;
        }

        protected override void Start()
        {
            var template = _tempaltes.GetTemplateOf(_popup.BossTownData.BossTownType);
            // The key must be set before base.Start so the base localizes the template-specific
            // text.
            _localizationID = template.AddBossTownTimePopupDescriptionLocalisationKey;
            base.Start();
        }
    }
}
