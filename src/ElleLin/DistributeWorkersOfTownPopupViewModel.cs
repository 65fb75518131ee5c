/*
 * Shows the outcome of a worker-distribution simulation handed in through ConstructionData. Each
 * simulated producer with at least one upgrade becomes a localized list line giving the number of
 * workers added, and the submit button shows the simulated worker cost as formatted currency.
 * Zenject injects the data and services through Construct before Start runs. Each call to localize
 * rebuilds the entry texts and refills the list, so the lines follow the current language. The
 * nested Factory creates the popup from a ConstructionData, which adds the SimulationResult to the
 * base popup data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoozyUI;
using CalraNex;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class DistributeWorkersOfTownPopupViewModel : UseManagerPopup
    {

        [Inject]
        private void Construct(ConstructionData data, ProducerTemplateRepository producerTemplateRepository, CurrencyFormattingService currencyFormattingService)
        {
            _constructionData = data;
            _producerTemplateRepository = producerTemplateRepository;
            _currencyFormattingService = currencyFormattingService;
        }

        protected override void Start()
        {
            // The list is created before base.Start, so that localize, which clears it, always
            // finds an instance whenever it runs.
            _translatedEntries = new List<string>();
            base.Start();
            setupSubmitButton();
        }
        private void setupSubmitButton()
        {
            // The cost is shortened to _displayDigitsSimulatedCost digits, which the inspector
            // limits to 3 to 10.
            CurrencyFormattingService.FormattingResult formattedSubmitAmount = _currencyFormattingService.FormatCurrency(_constructionData.SimulationResult.workerCosts, _displayDigitsSimulatedCost);

            _submitButtonText.text = formattedSubmitAmount.FormattedNumberString;
        }

        protected override void localize()
        {
            base.localize();
            _translatedEntries.Clear();
            // The cleared list is replaced by a freshly built one, so a language change produces
            // new texts rather than appending to the old ones.
            _translatedEntries = createEntryTexts();
            setupList();
        }

        private void setupList()
        {
            // Clearing first keeps repeated localization from showing each line twice.
            _list.Clear();
            foreach (var entry in _translatedEntries)
            {
                _list.AddEntry(entry);
            }
        }

        protected List<string> createEntryTexts()
        {
            List<DistributeWorkersService.SimulationProducerData> simulatedProducers = _constructionData.SimulationResult.simulatedProducers;
            // LINQ OrderBy is stable and ascending. For example, upgrade counts 2, 0, 1 come out
            // as 0, 1, 2, and producers with equal counts keep their simulation order.
            IEnumerable<DistributeWorkersService.SimulationProducerData> orderedProducers = simulatedProducers.OrderBy(simulationData => simulationData.upgradeCount);
            List<string> entries = new List<string>();
            foreach (var simulated in orderedProducers)
            {
                var entry = createEntry(simulated);
                // Producers without upgrades come back as an empty string and are dropped here, so
                // they never reach the list.
                if (!string.IsNullOrEmpty(entry))
                    entries.Add(entry);
            }
            return entries;
        }

        private string createEntry(DistributeWorkersService.SimulationProducerData simulationEntry)
        {
            // The line shows the worker difference. For example, startWorkersSpent 5 and
            // finalWorkersSpent 12 give "<name> + 7 <sprite=3>", where the tag is a TextMeshPro
            // inline sprite.
            if (simulationEntry.upgradeCount > 0)
                return _localisationService.Localize(_producerTemplateRepository.GetTemplateOfLocation(simulationEntry.ProducerData.ProducerTypeID).NameLocalisationKey) + " + " + (simulationEntry.finalWorkersSpent - simulationEntry.startWorkersSpent) + " <sprite=3>";
                
            return string.Empty;
        }
        /// <summary>
        /// Back only plays the out animation and does not run the submit action.
        /// </summary>
        protected override Action getBackAction()
        {
            return new Action(StartOutAnimation);
        }

        public override string GetIdentifier()
        {
            throw new NotImplementedException();
        }

        protected override UseManagerPopup.ConstructionData getConstructionData()
        {
            return _constructionData;
        }

        public class Factory : PlaceholderFactory<ConstructionData, DistributeWorkersOfTownPopupViewModel>
        {
        }

        /// <summary>
        /// Carries the simulation result alongside the manager use data and the submit action that
        /// the base class stores.
        /// </summary>
        public class ConstructionData : UseManagerPopup.ConstructionData
        {
            public ConstructionData(ManagerUseData useData, DistributeWorkersService.SimulationResult simulationResult, Action submitAction) : base (useData,submitAction)
            {
                SimulationResult =simulationResult;
            }

            public DistributeWorkersService.SimulationResult SimulationResult { get; private set; }
        }

        private ConstructionData _constructionData;
        private ProducerTemplateRepository _producerTemplateRepository;
        [SerializeField, Range(3,10)] private int _displayDigitsSimulatedCost =3;
        private CurrencyFormattingService _currencyFormattingService;

        [SerializeField] private PopupListViewModel _list;
        [SerializeField] private TextMeshProUGUI _submitButtonText;
        private List<string> _translatedEntries;
    }
}
