/*
 * Manager popup that previews a multi-build simulation. The submit button shows the simulated
 * total cost. A list names each producer the simulation would upgrade, together with its level
 * gain. The list is rebuilt inside localize, so it appears once localisation is ready and is
 * redrawn in the current language each time localize runs. Start and OnDestroy broadcast
 * MaximizeEfficiencySelected as true and false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalraNex;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class TownMultiBuildPopupViewModel : UseManagerPopup
	{
		public new class Factory : PlaceholderFactory<ConstructionData, TownMultiBuildPopupViewModel>
		{
		}
		
		public new class ConstructionData : UseManagerPopup.ConstructionData
		{
			/// <summary>
			/// Public field rather than a property; the popup reads the total costs and the
			/// per-location upgrade counts from it.
			/// </summary>
			public MaximizeEfficiencyService.SimulationResult SimulationResult;

			public ConstructionData(ManagerUseData useData, Action submitAction, MaximizeEfficiencyService.SimulationResult simulationResult) : base(useData, submitAction)
			{
				SimulationResult = simulationResult;
			}
		}


		private TownMultiBuildPopupViewModel.ConstructionData _constructionData;
		private ProducerTemplateRepository _producerTemplateRepository;
		private List<string> _translatedEntries = new List<string>();
		private CurrencyFormattingService _currencyFormattingService;
		private MessagingService _messager;

		
		[SerializeField] private PopupListViewModel _list;
		[SerializeField] private TextMeshProUGUI _submitButtonText;
		
		[SerializeField, Range(3, 10)] private int _displayDigitsSimulatedCost = 3;
		

		[Inject]
		private void Construct(TownMultiBuildPopupViewModel.ConstructionData data, ProducerTemplateRepository producerTemplateRepository, 
			CurrencyFormattingService currencyFormattingService, MessagingService messager)
		{
			_constructionData = data;
			_producerTemplateRepository = producerTemplateRepository;
			_currencyFormattingService = currencyFormattingService;
			_messager = messager;
		}

		protected override void Start()
		{
			base.Start();
			setupSubmitButton();
			_messager.Broadcast<bool>(TownEvents.MaximizeEfficiencySelected.ToString(), true);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			_messager.Broadcast<bool>(TownEvents.MaximizeEfficiencySelected.ToString(), false);
		}

		private void setupSubmitButton()
		{
			// Formats the simulated costs to the inspector's digit count, which lies between 3 and
			// 10.
			CurrencyFormattingService.FormattingResult result = _currencyFormattingService.FormatCurrency(_constructionData.SimulationResult.costs, _displayDigitsSimulatedCost);
			_submitButtonText.text = result.FormattedNumberString;
		}

		protected override void localize()
		{
			base.localize();
			_translatedEntries.Clear();
			// createEntryTexts returns a new list, so the field is replaced rather than refilled.
			_translatedEntries = createEntryTexts();
			setupList();
		}

		private void setupList()
		{
			// Clearing first stops repeated localize calls from duplicating rows.
			_list.Clear();
			foreach (string entry in _translatedEntries)
			{
				_list.AddEntry(entry);
			}
		}

		protected List<string> createEntryTexts()
		{
			List<MaximizeEfficiencyService.SimulationProducerData> upgradesData = _constructionData.SimulationResult.locationIDToSimulationResult.Values.ToList();
			// Sorted ascending by upgrade count. OrderBy is stable, so producers with equal counts
			// keep the dictionary's enumeration order.
			upgradesData = upgradesData.OrderBy(simulationData => simulationData.upgradeCount).ToList();

			var entryTexts = new List<string>();
			foreach (MaximizeEfficiencyService.SimulationProducerData simulation in upgradesData)
			{
				string entry = createEntry(simulation);

				// A producer with no upgrades gives an empty string and is left out, so a
				// simulation where every count is zero gives an empty list.
				if (!string.IsNullOrEmpty(entry))
				{
					entryTexts.Add(entry);
				}
			}
			
			return entryTexts;
		}
		
		private string createEntry(MaximizeEfficiencyService.SimulationProducerData simulationEntry)
		{
			if (simulationEntry.upgradeCount > 0)
			{
				// Looks up the template by the producer type ID and shows its localized name with
				// the level gain, e.g. "Mill + 3 Lvl" for three upgrades.
				return string.Format("{0} + {1} Lvl", _localisationService.Localize(_producerTemplateRepository.GetTemplateOfLocation(simulationEntry.data.ProducerTypeID).NameLocalisationKey), 
					simulationEntry.upgradeCount);
			}

			return string.Empty;
		}
		
		protected override Action getBackAction()
		{
			return StartOutAnimation;
		}

		public override string GetIdentifier()
		{
			// Calling this always throws.
			throw new NotSupportedException();
		}
		
		protected override UseManagerPopup.ConstructionData getConstructionData()
		{
			return _constructionData;
		}

	}
}
