/*
 * Base for diamond-purchase panels tied to a producer. It holds the producer data and the button
 * that triggered the panel. UpdateData swaps in new data and refreshes the view. The panel closes
 * when a pointer-down lands outside both the panel and that trigger button.
 */
using TMPro;
using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace ElleLin
{
	public abstract class BuyProducerUpgradeWithDiamondsNotificationContent : ShopNotificationContent
	{
		protected BuyProducerUpgradeWithDiamondsNotificationContent.ConstructionData _constructionData;

		[SerializeField] protected DiamondCostsButton _buyButton;
		[SerializeField] protected TextMeshProUGUI _buttonDiamondCostsText;
		/// <summary>
		/// Limited to 3 to 10 in the Inspector.
		/// </summary>
		[SerializeField][Range(3, 10)] protected int _displayDigitsDiamondCost = 3;

		[Inject]
		void Construct(BuyProducerUpgradeWithDiamondsNotificationContent.ConstructionData data)
		{
			_constructionData = data;
		}

		protected override void initObserver()
		{
			base.initObserver();
		}

		protected override void removeObserver()
		{
			base.removeObserver();
		}

		protected override void handleSelectionChange()
		{
			// Presses on the trigger button are not treated as outside, so pressing the button
			// that opened the panel does not close it through this check.
			if (!RectTransformUtility.RectangleContainsScreenPoint(_base, _inputHandler.SelectionPointerDownPosition) && !RectTransformUtility.RectangleContainsScreenPoint(_constructionData.TriggerButton.Button.image.rectTransform, _inputHandler.SelectionPointerDownPosition))
			{
				CloseContent.Invoke();
			}
		}

		public override ShopNotificationContentType GetDataType()
		{
			return _constructionData.Type;
		}

		public override void UpdateData(ShopNotificationContent.ConstructionData data)
		{
			// The cast throws InvalidCastException if the data is a different
			// ShopNotificationContent.ConstructionData type, for example promo data.
			_constructionData = (BuyProducerUpgradeWithDiamondsNotificationContent.ConstructionData)data;
			updateView();
		}

		public class ConstructionData : ShopNotificationContent.ConstructionData
		{
			public ProducerData ProducerData;
			public AnimatedButton TriggerButton;
		}
	}
}
