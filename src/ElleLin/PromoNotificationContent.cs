/*
 * Shows one shop product as a promotion. It shows the starter pack until the user has bought it,
 * and the default package after that, each with its own text block. The view refreshes on enable
 * and whenever UpdateData is called. UpdateData ignores the data passed in; GetDataType reports
 * the type of the injected ConstructionData.
 */
using System.Linq;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class PromoNotificationContent : ShopNotificationContent
	{
		ConstructionData _constructionData;
		Shop _shop;
		UserData _user;

		[SerializeField] ShopElement _shopElement;
		/// <summary>
		/// These IDs must match IDs in the shop's product list, or the lookup in updateView fails.
		/// </summary>
		[SerializeField] string _defaultPackageID = "com.alvario.idlekingdombuilder.t10";
		[SerializeField] string _starterPackageID = "com.alvario.idlekingdombuilder.starterpack";
		[SerializeField] Sprite _defaultPackageSprite;
		[SerializeField] Sprite _starterPackageSprite;

		[SerializeField] RectTransform _textDefault;
		[SerializeField] RectTransform _textStarterPackage;

		[Inject]
		void Construct(ConstructionData data, Shop shop, KingdomDataRepository kingdomDataRepository)
		{
			_constructionData = data;
			_shop = shop;
			_user = kingdomDataRepository.Data.UserData;
		}

		protected override void updateView()
		{
			// StarterPackPurchased selects the package ID, the sprite and the visible text block,
			// so all three switch together.
			var targetID = _user.StarterPackPurchased ? _defaultPackageID : _starterPackageID;
			var targetSprite = _user.StarterPackPurchased ? _defaultPackageSprite : _starterPackageSprite;
			// First throws InvalidOperationException when no product in the shop's list has the
			// target ID.
			var targetProduct = _shop.ProductInfos.Where((i) => i.ID == targetID).First();
			updateView(targetProduct, targetSprite);
			_textDefault.gameObject.SetActive(_user.StarterPackPurchased);
			_textStarterPackage.gameObject.SetActive(!_user.StarterPackPurchased);
		}

		private void updateView(ProductInfo pi, Sprite packSprite)
		{
			_shopElement.SetFront(_shop, pi, false);
		}

		public override ShopNotificationContentType GetDataType()
		{
			return _constructionData.Type;
		}

		public override void UpdateData(ShopNotificationContent.ConstructionData data)
		{
			updateView();
		}

		public class Factory : PlaceholderFactory<ConstructionData, PromoNotificationContent>
		{
		}

		public class ConstructionData : ShopNotificationContent.ConstructionData
		{
		}
	}
}
