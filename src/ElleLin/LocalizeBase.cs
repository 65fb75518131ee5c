using Zenject;

namespace ElleLin
{
    /// <summary>
    /// A Localizable whose text comes from the LocalisationService: it is localized on Start, or
    /// as soon as the language is loaded when it is not yet.
    /// </summary>
    public abstract class LocalizeBase : Localizable
    {
        protected LocalisationService _localisationService;

        [Inject]
        public void Construct(LocalisationService localisationService)
        {
            _localisationService = localisationService;
        }

        protected virtual void Start()
        {
            localize();
        }

        /// <summary>
        /// Sets the text from the loaded language; called only when the service is ready.
        /// </summary>
        protected abstract void doLocalization();

        protected void localize()
        {
            if (_localisationService.IsReady)
            {
                doLocalization();
                invokeOnLocalized();
            }
            else
            {
                _localisationService.AddOnLangageLoadedAction(onLocalizerReady);
            }
        }

        private void onLocalizerReady()
        {
            _localisationService.RemoveOnLanguageLoadedAction(onLocalizerReady);
            // The component may have been destroyed while the language was loading.
            if (this == null)
                return;
            localize();
        }
    }
}
