/*
 * List popup whose entries are localisation keys that are translated before display. When the
 * localisation service is not ready, translation waits for the language to load. The base class
 * receives the translated list through getEntryTexts. The inspector option selects the identifier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
	public class TranslatedListPopupViewModel : ListPopupViewModel
	{
		public new class Factory : Zenject.PlaceholderFactory<string, ConstructionData, TranslatedListPopupViewModel>{}
		public class ConstructionData 
		{
			public ConstructionData(List<string> entryTexts)
			{
				EntryTexts = entryTexts;
			}
			public List<string> EntryTexts { get; private set; }
		}
		public enum ConstructionOption
		{
			Unset,
			BuildProducerFirst,
			BuildTownsFirst
		}
		
		private TranslatedListPopupViewModel.ConstructionData _constructionData;
		private LocalisationService _localisationService;
		private List<string> _translatedEntries;
		
		[SerializeField] private Button _closeButton;
		[SerializeField] private TranslatedListPopupViewModel.ConstructionOption _popupType;

		[Inject]
		private void Construct(TranslatedListPopupViewModel.ConstructionData data, LocalisationService localisationService)
		{
			_constructionData = data;
			_localisationService = localisationService;
			// Created here so that getEntryTexts returns an empty list rather than null before
			// translation has run.
			_translatedEntries = new List<string>();
		}

		protected override void Start()
		{
			base.Start();
			initLocalisation();
			_closeButton.onClick.AddListener(StartOutAnimation);
		}

		protected override Action getBackAction()
		{
			return StartOutAnimation;
		}

		protected override List<string> getEntryTexts()
		{
			return _translatedEntries;
		}
		
		private void initLocalisation()
		{
			if (!_localisationService.IsReady)
			{
				_localisationService.AddOnLangageLoadedAction(onLocalizerReady);
			}
			else
			{
				localizeList();
			}
		}

		private void localizeList()
		{
			// Cleared first, so a second translation pass replaces the entries instead of
			// appending to them.
			_translatedEntries.Clear();
			foreach (string entry in _constructionData.EntryTexts)
			{
				_translatedEntries.Add(_localisationService.Localize(entry));
			}

			setupList();
		}

		private void onLocalizerReady()
		{
			// Unsubscribes itself, so one registration translates the list only once.
			_localisationService.RemoveOnLanguageLoadedAction(onLocalizerReady);
			localizeList();
		}
		
		public override string GetIdentifier()
		{
			// Returns "BuildProducerFirst", "BuildTownsFirst" or "Unset", depending on the
			// inspector setting.
			return _popupType.ToString();
		}
	}
}
