/*
 * Creates the notification panel for the content type currently stored in the shared repository,
 * by passing the given construction data to the matching factory. The type comes from the
 * repository, not from the data argument; the argument is only cast and handed to the factory.
 * Build-producer and output-upgrade panels share one class but use two factories bound under
 * separate injection IDs. The result is null when no current data is stored or its type has no
 * case.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class ShopNotificationContentCreationService
	{
		ShopNotificationContentRepository _shopNotificationContentRepository;

		/// <summary>
		/// Both fields hold factories for the same class, told apart only by the injection IDs in
		/// Construct.
		/// </summary>
		BuyOutputUpgradeWithDiamondsNotificationContent.Factory _upgradeWithDiamondsNotificationContentFactory;
		BuyOutputUpgradeWithDiamondsNotificationContent.Factory _buildProducerWithDiamondsNotificationContentFactory;
		BuyWorkersWithDiamondsNotificationContent.Factory _buyWorkersWithDiamondsNotificationContentFactory;
		PromoNotificationContent.Factory _starterPackageNotificationContentFactory;

		[Inject]
		void Construct([Inject(Id = "BuildProducerWithDiamondsNotificationContentPrefab")] BuyOutputUpgradeWithDiamondsNotificationContent.Factory buildProducerWithDiamondsNotificationContentFactory, [Inject(Id = "UpgradeWithDiamondsNotificationContentPrefab")] BuyOutputUpgradeWithDiamondsNotificationContent.Factory upgradeWithDiamondsNotificationContentFactory, BuyWorkersWithDiamondsNotificationContent.Factory buyWorkersWithDiamondsNotificationContentFactory, PromoNotificationContent.Factory starterPackageNotificationContentFactory, ShopNotificationContentRepository shopNotificationContentRepository)
		{
			_buildProducerWithDiamondsNotificationContentFactory = buildProducerWithDiamondsNotificationContentFactory;
			_upgradeWithDiamondsNotificationContentFactory = upgradeWithDiamondsNotificationContentFactory;
			_buyWorkersWithDiamondsNotificationContentFactory = buyWorkersWithDiamondsNotificationContentFactory;
			_starterPackageNotificationContentFactory = starterPackageNotificationContentFactory;

			_shopNotificationContentRepository = shopNotificationContentRepository;
		}

		public ShopNotificationContent CreateShopNotificationContent(ShopNotificationContent.ConstructionData constructionData)
		{
			// When no notification data is stored, the method returns null without using
			// constructionData.
			if (_shopNotificationContentRepository.Data.CurrentShopNotificationContentData != null)
			{
				// The switch uses the repository's type, so constructionData must be of the class
				// expected for that case. For example, a
				// BuyOutputUpgradeWithDiamondsNotificationContent.ConstructionData arriving while
				// the type is BuyProducerWorkerLevelWithDiamonds throws InvalidCastException.
				switch (_shopNotificationContentRepository.Data.CurrentShopNotificationContentData.Type)
				{
					case ShopNotificationContentType.BuildProducerWithDiamonds:
						// Build-producer and output-upgrade cases cast to the same data class but
						// go to different factories.
						return CreateBuildWithDiamondsShopNotificationContent((BuyOutputUpgradeWithDiamondsNotificationContent.ConstructionData)constructionData);
					case ShopNotificationContentType.BuyProducerOutputLevelWithDiamonds:
						return CreateUpgradeWithDiamondsShopNotificationContent((BuyOutputUpgradeWithDiamondsNotificationContent.ConstructionData)constructionData);
					case ShopNotificationContentType.BuyProducerWorkerLevelWithDiamonds:
						return CreateBuyWorkersForDiamondsShopNotificationContent((BuyWorkersWithDiamondsNotificationContent.ConstructionData)constructionData);
					case ShopNotificationContentType.ShopStartPackage:
						return CreateStarterPackageShopNotifiactionContent((PromoNotificationContent.ConstructionData)constructionData);
				}
			}

			// Any type value without a case falls through to here, as does a missing current
			// entry.
			return null;
		}

		BuyOutputUpgradeWithDiamondsNotificationContent CreateBuildWithDiamondsShopNotificationContent(BuyOutputUpgradeWithDiamondsNotificationContent.ConstructionData constructionData)
		{
			// PlaceholderFactory.Create passes the data as an extra injection argument, which
			// reaches the new panel's Construct methods.
			var buildProducerWithDiamondsShopNotificationContent = _buildProducerWithDiamondsNotificationContentFactory.Create(constructionData);

			return buildProducerWithDiamondsShopNotificationContent;
		}

		BuyOutputUpgradeWithDiamondsNotificationContent CreateUpgradeWithDiamondsShopNotificationContent(BuyOutputUpgradeWithDiamondsNotificationContent.ConstructionData constructionData)
		{
			var upgradeWithDiamondsShopNotificationContent = _upgradeWithDiamondsNotificationContentFactory.Create(constructionData);
			return upgradeWithDiamondsShopNotificationContent;
		}

		BuyWorkersWithDiamondsNotificationContent CreateBuyWorkersForDiamondsShopNotificationContent(BuyWorkersWithDiamondsNotificationContent.ConstructionData constructionData)
		{
			var buyWorkersWithDiamondsNotificationContent = _buyWorkersWithDiamondsNotificationContentFactory.Create(constructionData);
			return buyWorkersWithDiamondsNotificationContent;
		}

		PromoNotificationContent CreateStarterPackageShopNotifiactionContent(PromoNotificationContent.ConstructionData constructionData)
		{
			var starterPackageShopNotificationContent = _starterPackageNotificationContentFactory.Create(constructionData);
			return starterPackageShopNotificationContent;
		}
	}
}
