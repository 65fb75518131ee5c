/*
 * Popup that offers to finish a town's construction for diamonds. On Start it prices the remaining
 * build time through the exchange service. A successful purchase on the costs button finishes the
 * town through RegionTownsService and then closes the popup. Closing by button or by back action
 * runs the inherited out animation.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class ReduceBuildTimePopupViewModel : DoozyUIPopupViewModel
	{
		public new class Factory : Zenject.PlaceholderFactory<ReduceBuildTimePopupViewModel.ConstructionData, ReduceBuildTimePopupViewModel>
		{
		}
		
		public class ConstructionData
		{
			public ConstructionData(TownData townData)
			{
				TownData = townData;
			}
			
			public TownData TownData { get; private set; }
		}


		private ReduceBuildTimePopupViewModel.ConstructionData _constructionData;
		private CurrencyExchangeService _exchangeService;
		private RegionTownsService _regionTownService;

		
		[SerializeField] private AnimatedButton _closeButton;
		[SerializeField] private DiamondCostsButton _costsButton;


		public TownData TownData
		{
			get { return _constructionData.TownData; }
		}


		[Inject]
		private void Construct(ReduceBuildTimePopupViewModel.ConstructionData data, CurrencyExchangeService exchangeService, 
			RegionTownsService regionTownService)
		{
			_constructionData = data;
			_exchangeService = exchangeService;
			_regionTownService = regionTownService;
		}

		protected override void Start()
		{
			base.Start();
			_closeButton.Button.onClick.AddListener(StartOutAnimation);
			// The cost is rounded up to whole diamonds, so a computed 12.3 is shown as 13.
			_costsButton.Costs = Math.Ceiling(_exchangeService.CalculateDiamondCostsForTownBuildTime(_constructionData.TownData));
			_costsButton.OnBuySucessful += onBuy;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Removes the purchase handler added in Start, so the button stops calling into this
			// destroyed popup.
			_costsButton.OnBuySucessful -= onBuy;
		}

		private void onBuy()
		{
			_regionTownService.FinishBuildingTownWithDiamonds(_constructionData.TownData);
			StartOutAnimation();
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
	}
}
