/*
 * Offers buying the producer's next worker upgrade with diamonds. The observers added on enable
 * listen to the buy button and to the town's worker-added and worker-spent notifications. Each
 * worker change closes the panel once the town has enough workers for the upgrade at the current
 * worker level, then reprices the diamond button. There is no countdown here: updateView only sets
 * the price.
 */
using Teldator.Config;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class BuyWorkersWithDiamondsNotificationContent : BuyProducerUpgradeWithDiamondsNotificationContent
	{
		CurrencyExchangeService _currencyExchangeService;
		BuyProducerUpgradeService _buyProducerUpgradeService;

		ConfigService configService;

		[Inject]
		void Construct(CurrencyExchangeService currencyExchangeService, BuyProducerUpgradeService buyProducerUpgradeService, ConfigService configService)
		{
			_currencyExchangeService = currencyExchangeService;
			_buyProducerUpgradeService = buyProducerUpgradeService;
			this.configService = configService;
		}

		protected override void initObserver()
		{
			base.initObserver();
			// The base class calls initObserver from OnEnable after updateView, and removeObserver
			// from OnDisable, so button presses reach this panel only while it is enabled.
			_buyButton.OnBuySucessful += handleButtonClick;
			_constructionData.ProducerData.DataParent.addObserver(TownData.ObservableOptions.WorkerAdded, onTownWorkersChanged);
			_constructionData.ProducerData.DataParent.addObserver(TownData.ObservableOptions.WorkerSpent, onTownWorkersChanged);
		}

		protected override void removeObserver()
		{
			base.removeObserver();
			_buyButton.OnBuySucessful -= handleButtonClick;
			_constructionData.ProducerData.DataParent.removeObserver(TownData.ObservableOptions.WorkerAdded, onTownWorkersChanged);
			_constructionData.ProducerData.DataParent.removeObserver(TownData.ObservableOptions.WorkerSpent, onTownWorkersChanged);
		}

		protected void handleButtonClick()
		{
			// The panel closes only when the service reports success; if the service returns
			// false, the panel stays open.
			if (_buyProducerUpgradeService.BuyWorkerUpgradeWithDiamonds(_constructionData.ProducerData))
			{
				CloseContent.Invoke();
			}
		}

		private void onTownWorkersChanged()
		{
			// With 12 workers against a cost of 10 for the current level, the panel closes.
			if (_constructionData.ProducerData.DataParent.GetCurrency(SoftCurrency.Worker) >= configService.ProducerWorkerCost(_constructionData.ProducerData, _constructionData.ProducerData.WorkerLevel))
			{
				CloseContent.Invoke();
			}

			// The price is updated even after CloseContent has been invoked.
			updateDiamondCostsButton();
		}

		protected void updateDiamondCostsButton()
		{
			_buyButton.Costs = _currencyExchangeService.GetDiamondCostsForNextWorkerUpgrade(_constructionData.ProducerData);
		}

		protected override void updateView()
		{
			updateDiamondCostsButton();
		}

		public class Factory : PlaceholderFactory<ConstructionData, BuyWorkersWithDiamondsNotificationContent>
		{
		}

		public class ConstructionData : BuyProducerUpgradeWithDiamondsNotificationContent.ConstructionData
		{
		}
	}
}
