/*
 * Shows the localised name of the town's location. If localisation is not loaded yet, it waits for
 * the language-loaded callback, which removes itself after one call so the name is set only once.
 */
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class TownSceneViewHandler : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _townName;

        private TownData _data;
        private TownTemplateRepository _townRepository;
        private LocalisationService _localisationService;

        [Inject]
        public void Construct(TownData data, TownTemplateRepository townRepository, LocalisationService localisationService)
        {
            _data = data;
            _townRepository = townRepository;
            _localisationService = localisationService;
        }

        // Start is called before the first frame update
        void Start()
        {
            initLocalisation();
        }

        private void initLocalisation()
        {
            if (_localisationService.IsReady)
            {
                localizeName();
            }
            else
            {
                // The name stays unset until the language has loaded.
                _localisationService.AddOnLangageLoadedAction(onLocalizerReady);
            }
        }

        private void onLocalizerReady()
        {
            _localisationService.RemoveOnLanguageLoadedAction(onLocalizerReady);
            localizeName();
        }

        private void localizeName()
        {
            // Location ID to town template to localisation key to displayed text.
            _townName.text = _localisationService.Localize(_townRepository.GetTemplateOfLocation(_data.LocationID).NameLocalisationKey);
        }
    }
}
