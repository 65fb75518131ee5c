/*
 * Records which shop notification panel should be shown next by writing a ConstructionData into
 * the shared repository. ShopNotificationContentCreationService later switches on that entry's
 * Type. Each Handle method fills in the producer and trigger button for one diamond-purchase type;
 * ShowDefaultContent sets the promo type with no producer. Nothing is created here, and each call
 * replaces the previous entry.
 */
using Zenject;

namespace ElleLin
{
	public class ShopNotificationService
	{
		ShopNotificationContentRepository _shopNotificationContentRepository;

		[Inject]
		void Construct(ShopNotificationContentRepository shopNotificationContentRepository)
		{
			_shopNotificationContentRepository = shopNotificationContentRepository;
		}

		public void HandleNotEnoughMoneyForBuildingProducer(ProducerData producerData, AnimatedButton button)
		{
			// The build type uses the output-upgrade data class, which is the class the creation
			// service casts to for this type.
			var data = new BuyOutputUpgradeWithDiamondsNotificationContent.ConstructionData();
			data.Type = ShopNotificationContentType.BuildProducerWithDiamonds;
			data.ProducerData = producerData;
			data.TriggerButton = button;
			SetCurrentShopNotificationContentData(data);
		}

		public void HandleNotEnoughMoneyForOutputUpgrade(ProducerData producerData, AnimatedButton button)
		{
			var data = new BuyOutputUpgradeWithDiamondsNotificationContent.ConstructionData();
			data.Type = ShopNotificationContentType.BuyProducerOutputLevelWithDiamonds;
			data.ProducerData = producerData;
			data.TriggerButton = button;
			SetCurrentShopNotificationContentData(data);
		}

		public void HandleNotEnoughWorkersForWorkerUpgrade(ProducerData producerData, AnimatedButton button)
		{
			// The worker type needs this data class; data for the output panel would fail the cast
			// in the creation service.
			var data = new BuyWorkersWithDiamondsNotificationContent.ConstructionData();
			data.Type = ShopNotificationContentType.BuyProducerWorkerLevelWithDiamonds;
			data.ProducerData = producerData;
			data.TriggerButton = button;
			SetCurrentShopNotificationContentData(data);
		}

		public void ShowDefaultContent()
		{
			// Promo data only carries the type; PromoNotificationContent reads its product choice
			// from user data.
			var data = new PromoNotificationContent.ConstructionData();
			data.Type = ShopNotificationContentType.ShopStartPackage;
			SetCurrentShopNotificationContentData(data);
		}

		public void SetCurrentShopNotificationContentData(ShopNotificationContent.ConstructionData data)
		{
			// Only this latest value is read by the creation service; earlier entries are
			// overwritten.
			_shopNotificationContentRepository.Data.CurrentShopNotificationContentData = data;
		}
	}
}
