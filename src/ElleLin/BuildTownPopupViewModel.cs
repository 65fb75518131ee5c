/*
 * Asks whether to build a given town. The submit button starts building it through the region town
 * service and then closes the popup. The close button, the no button and the back action only
 * close it. Zenject injects the town's ConstructionData before Start adds the listeners.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
	public class BuildTownPopupViewModel : DoozyUIPopupViewModel
	{
		public class ConstructionData
		{
			public ConstructionData(TownData townData)
			{
				this.TownData = townData;
			}

			public TownData TownData { get; private set; }
		}

		public class Factory : PlaceholderFactory<ConstructionData, BuildTownPopupViewModel> { }

		private BuildTownPopupViewModel.ConstructionData _constructionData;
		private RegionTownsService _regionTownService;

		[SerializeField] AnimatedButton _closeButton;
		[SerializeField] AnimatedButton _submitButton;
		[SerializeField] AnimatedButton _noButton;

		[Inject]
		private void Construct(BuildTownPopupViewModel.ConstructionData constructionData, RegionTownsService regionTownService)
		{
			_constructionData = constructionData;
			_regionTownService = regionTownService;
		}

		protected override void Start()
		{
			base.Start();
			_closeButton.Button.onClick.AddListener(StartOutAnimation);
			_submitButton.Button.onClick.AddListener(buildTown);
			_noButton.Button.onClick.AddListener(StartOutAnimation);
		}

		private void buildTown()
		{
			// The build request is made before the out animation starts.
			_regionTownService.StartBuildingTown(_constructionData.TownData);
			StartOutAnimation();
		}

		protected override Action getBackAction()
		{
			return StartOutAnimation;
		}
	}
}
