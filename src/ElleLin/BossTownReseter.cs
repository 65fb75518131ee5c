/*
 * Base class for components that reset a boss town once its time is up. At Start it gets the town
 * from the subclass and looks up the town's template by location. If the template has no boss
 * type, or the repository returns no data, the component does nothing. Otherwise it subscribes to
 * PropertyChanged and checks at once. When the boss town is both Active and ReadyForReset, it
 * hands startReset a closure that calls BossTownService.ResetBossTown, and the subclass decides
 * when that closure runs.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public abstract class BossTownReseter : MonoBehaviour
    {
        private BossTownDataRepository _bossTownDataRepository;
        private TownTemplateRepository _townTemplateRepository;
        private BossTownService _bossTownService;

        /// <summary>
        /// This stays null when init finds no boss town, and it is protected so subclasses can read
        /// the boss town type.
        /// </summary>
        protected BossTownData _bossTownData;

        [Inject]
        private void Construct(BossTownDataRepository bossTownDataRepository, TownTemplateRepository townTemplateRepository, BossTownService bossTownService)
        {
            _bossTownDataRepository = bossTownDataRepository;
            _townTemplateRepository = townTemplateRepository;
            _bossTownService = bossTownService;
        }

        protected virtual void Start()
        {
            init();
        }

        protected virtual void OnDestroy()
        {
            // The null check covers components whose init returned early and so never subscribed.
            if (_bossTownData != null)
            {
                _bossTownData.PropertyChanged -= onBossTownChange;
            }
        }

        private void init()
        {
            var town = GetTownData();
            var template = _townTemplateRepository.GetTemplateOfLocation(town.LocationID);
            if (template.BossTownType == BossTownType.None)
            {
                return;
            }

            _bossTownData = _bossTownDataRepository.Data.GetBossTownData(template.BossTownType);
            if (_bossTownData == null)
            {
                return;
            }

            _bossTownData.PropertyChanged += onBossTownChange;
            // The check runs once right after subscribing because the flag may already be set
            // before this component started.
            checkReset();
        }

        private void onBossTownChange(object obj, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Only ReadyForReset changes trigger a check, so a change in Active alone does not
            // start a reset.
            if (args.PropertyName != BossTownData.ObservableOptions.ReadyForReset)
            {
                return;
            }
            checkReset();
        }

        private void checkReset()
        {
            if(!(_bossTownData.Active && _bossTownData.ReadyForReset))
            {
                return;
            }

            startReset(() =>
            {
                // GetTownData is called when the closure runs, not when it is created, so the
                // reset uses the town returned at that moment.
                _bossTownService.ResetBossTown(GetTownData());
            });            
        }

        protected abstract TownData GetTownData();
        protected abstract void startReset(Action resetAction);
    }

}
