/*
 * Implements the retrain-workers inventory item. The use condition needs a town and otherwise asks
 * for a popup. The item action counts the workers assigned to the town's layout producers. With
 * none, it shows a popup; otherwise it shows a confirmation popup priced from config when no item
 * is owned. Confirming pulls the workers from every producer back into the town's worker currency,
 * counts the use, consumes an owned item, plays an effect and clears the item-in-use marker.
 */
using System;
using System.Linq;
using UnityEngine;
using Teldator.Config;
using Zenject;

namespace ElleLin
{
	public class RetrainWorkers
	{
		private PopupCreationService _popupCreationService;
		private PopupHandler _popupService;
		private TownTemplateRepository _townTemplateRepository;
		private InventoryService _inventoryService;
		private OneTimeUIAnimation.Factory _effectFactory;

		private ConfigService configService;


		public RetrainWorkers(PopupCreationService popupCreationService,
							  PopupHandler popupService,
							  TownTemplateRepository townTemplateRepository,
							  InventoryService inventoryService, 
							  OneTimeUIAnimation.Factory effectFactory,
							Teldator.Config.ConfigService configService)
		{
			_popupCreationService = popupCreationService;
			_popupService = popupService;
			_townTemplateRepository = townTemplateRepository;
			this._inventoryService = inventoryService;
			this._effectFactory = effectFactory;
			this.configService = configService;
		}

		public void Retrain(TownData town)
		{
			// Each producer's RemoveWorkers result is summed as the number of workers it freed.
			int freedWorkers = town.GetProducerDatas().Sum(p => p.RemoveWorkers());

			// For example, producers freeing 3 and 5 workers while the town holds 2 free ones
			// leave the worker currency at 10. The cast drops any fraction of the held amount.
			int totalWorkerEarned = (int)town.GetCurrency(SoftCurrency.Worker);
			// The spent total is reset because every spent worker is now back in the pool.
			town.TotalSpentCurrencies[SoftCurrency.Worker] = 0.0f;
			town.SetCurrency(SoftCurrency.Worker, freedWorkers + totalWorkerEarned);

			Debug.Log(string.Format("Total Workers spent in {0}: {1}", town.LocationID, town.TotalSpentCurrencies[SoftCurrency.Worker]));
			Debug.Log(string.Format("Total Workers gained in {0}: {1}", town.LocationID, town.TotalEarnedCurrencies[SoftCurrency.Worker]));
		}

		public Action CreateInventoryItemAction(TownData townData)
		{
			// The town is captured when the action is created, and the retrain check runs only
			// when the action is invoked.
			return () => onRetrainUse (townData);
		}

		public Func<bool> CreateUseCondition(TownData town)
		{
			return () => checkCanUseRetrain(town);
		}

		private bool checkCanUseRetrain(TownData town)
		{
			// A null town means the item is used outside a town; a popup is requested and use is
			// refused.
			if (town == null)
			{
				_popupService.RequestDisplayPopup(_popupCreationService.CreateUseInTownHallPopup());
				return false;
			}
			return true;
		}

		private void onRetrainUse(TownData townData)
		{
			double assignedWorkers = 0;

			TownTemplate townTemplate = _townTemplateRepository.GetTemplateOfLocation(townData.LocationID);
			// Only producers listed in the town's layout template are counted here, while Retrain
			// frees workers from every producer the town data returns.
			foreach (ProducerType producerType in townTemplate.LayoutTemplate.ProducerTypes)
			{
				assignedWorkers += townData.GetProducerDataOfLocation(producerType).WorkersSpent;
			}

			if (assignedWorkers <= 0)
			{
				_popupService.RequestDisplayPopup(_popupCreationService.CreateNotEnoughWorkersForRetrainingPopup());
				return;
			}

			createRetrieveAllWorkersOfTownPopup(townData, assignedWorkers);
		}

		private void createRetrieveAllWorkersOfTownPopup(TownData townData, double assingedWorkers)
		{
			ManagerUseData useData = _inventoryService.GetUseDataOf(InventoryItemType.RetrainWorkers);
			InventoryItemData inventoryItemData = _inventoryService.GetDataOf(InventoryItemType.RetrainWorkers);
			Action onRetrainExecute = () => onRetrain(townData, useData, inventoryItemData);

			// The configured price applies only when no item is held; with 0 held the config cost
			// is shown, and with 2 held the cost is 0.
			double itemCost = inventoryItemData.Amount <= 0 ? configService.Config.PowerUps.ItemCost[InventoryItemType.RetrainWorkers] : 0;
			var popup = _popupCreationService.CreateRetrieveAllWorkersOfTownPopup(useData,
																			onRetrainExecute,
																			itemCost,
																			assingedWorkers);
          
              // Cancelling the popup clears the item-in-use marker that is set just below.
              popup.OnCancel += _inventoryService.SetNoItemCurrentlyUsed;

			_popupService.RequestDisplayPopup(popup);
			_inventoryService.SetItemCurrentlyUsed(InventoryItemType.RetrainWorkers);
		}

		private void onRetrain(TownData townData, ManagerUseData useData, InventoryItemData data)
		{
			this.Retrain(townData);
			useData.Uses++;
			// An owned item is consumed only when one exists, so a paid use leaves the amount at
			// 0.
			if (data.Amount > 0)
				data.Amount--;
			_effectFactory.Create(OneTimeUIAnimation.ConstructionOption.RetrainEfffect.ToString());
			_inventoryService.SetNoItemCurrentlyUsed();
		}


	}
}
