using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// The scene's access to the LocalisationService for code that is not injected: it is found
    /// in the scene (BaseInstaller binds it) or reached through Instance.
    /// </summary>
    public class Localizer : MonoBehaviour
    {
        private LocalisationService _localisationService;

        public static Localizer Instance { get; private set; }

        [Inject]
        public void Construct(LocalisationService localisationService)
        {
            _localisationService = localisationService;
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public string Localize(string key)
        {
            return _localisationService.Localize(key);
        }
    }
}
