using System;
using System.Collections.Generic;
using Alvario.Modules.Core;
using Alvario.Modules.Translation;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Gives the texts of the device language by key. They come from the Alvario TranslationModule,
    /// which reads its cached or bundled texts at once and then asks the translation server for
    /// newer ones; each time a language is loaded the listeners added here are called.
    /// </summary>
    public class LocalisationService : IInitializable
    {
        private readonly AlvarioConfig _alvarioConfig;
        private readonly List<Action> _onLanguageLoadedActions = new List<Action>();
        private ITranslationModule _translationModule;

        public LocalisationService(AlvarioConfig alvarioConfig)
        {
            _alvarioConfig = alvarioConfig;
        }

        /// <summary>
        /// True once a language has been loaded; before that Localize gives the key back.
        /// </summary>
        public bool IsReady { get; private set; }

        /// <summary>
        /// A fresh module is registered for each scene that installs this service, so a restarted
        /// game reads its texts anew. The module loads the local texts while it registers, so
        /// IsReady is usually true when this returns.
        /// </summary>
        public void Initialize()
        {
            TranslationModule.LanguageLoaded += onLanguageLoaded;
            ModuleManager.UnregisterModule<ITranslationModule>();
            _translationModule = new TranslationModule(_alvarioConfig.ApiKey, _alvarioConfig.Version);
            ModuleManager.RegisterModule<ITranslationModule>(_translationModule);
        }

        public string Localize(string key)
        {
            if (!IsReady)
            {
                return key;
            }
            return _translationModule.GetTranslation(key);
        }

        /// <summary>
        /// The action is called on every language load until it is removed; adding it twice adds it
        /// once.
        /// </summary>
        public void AddOnLangageLoadedAction(Action action)
        {
            if (!_onLanguageLoadedActions.Contains(action))
            {
                _onLanguageLoadedActions.Add(action);
            }
        }

        public void RemoveOnLanguageLoadedAction(Action action)
        {
            _onLanguageLoadedActions.Remove(action);
        }

        private void onLanguageLoaded()
        {
            // The event is static: a service whose module was replaced by a later scene's stops
            // following it.
            if (ModuleManager.GetModule<ITranslationModule>() != _translationModule)
            {
                TranslationModule.LanguageLoaded -= onLanguageLoaded;
                return;
            }

            IsReady = true;
            // Listeners usually remove themselves when called, so a copy is walked.
            foreach (var action in _onLanguageLoadedActions.ToArray())
            {
                action();
            }
        }
    }
}
