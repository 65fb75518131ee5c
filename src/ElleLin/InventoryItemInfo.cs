/*
 * Fills a text field with the linked item's localised description, formatted with that item's
 * description parameters. If localisation is not ready at Start, it registers a one-time callback
 * that removes itself and then localises.
 */
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class InventoryItemInfo : MonoBehaviour
    {
        // other fields
        private LocalisationService _localisationService;

        // hook fields
        [SerializeField] 
        private InventoryItem _item;

        [SerializeField] 
        private TextMeshProUGUI _infoText;

        // methods
        [Inject]
        private void Construct(LocalisationService localisationService)
        {
            _localisationService = localisationService;
        }

        private void Start()
        {
            initLocalisation();
        }

        private void initLocalisation()
        {
            if (_localisationService.IsReady)
                localize();
            else
                _localisationService.AddOnLangageLoadedAction(onLocalizerReady);
        }

        private void onLocalizerReady()
        {
            _localisationService.RemoveOnLanguageLoadedAction(onLocalizerReady);
            localize();
        }

        private void localize()
        {
            // The parameter array fills the format placeholders; a text "{0}h" with parameters {
            // 1.5f } gives "1.5h" (the decimal separator depends on culture).
            _infoText.text = string.Format(_localisationService.Localize(_item.GetDescriptionTextLocaID()), _item.GetDescriptionParameters());
        }
    }
}
