using System.Collections.Generic;
using UnityEngine.Purchasing;
using Alvario.Modules.Core;

namespace Alvario.Modules.Payment
{
	/// <summary>
	/// Callback with no data, used for initialization and user cancellation.
	/// </summary>
	public delegate void PaymentCallback();
	/// <summary>
	/// Callback that receives an error message; OnError uses it.
	/// </summary>
	public delegate void PaymentErrorCallback(string msg);
	/// <summary>
	/// Callback that receives the Unity IAP product involved in a purchase or restore.
	/// </summary>
	public delegate void PaymentPurchaseCallback(Product product);

	/// <summary>
	/// Kinds of purchasable items. The numeric values are explicit, so keep them fixed when adding
	/// new members.
	/// </summary>
	public enum PaymentType
	{
		DiamondPack = 0,
		PremiumTime = 1,
		DailyBonusCard = 2
	}

	/// <inheritdoc cref="IModule" />
	public interface IPaymentModule : IModule
	{
		/// <summary>
		/// Is called if an error occurs.
		/// </summary>
		event PaymentErrorCallback OnError;

		/// <summary>
		/// Will be called if an purchase is successfully made. Will be called before OnPaymentSuccessfully!
		/// </summary>
		event PaymentPurchaseCallback OnPurchase;


		/// <summary>
		/// Is called if the Payment system is initialized.
		/// </summary>
		event PaymentCallback OnPaymentInitialized;

		/// <summary>
		/// Is called if a purchase is successfully made.
		/// </summary>
		event PaymentPurchaseCallback OnPaymentSuccessfully;
		/// <summary>
		/// Is called if a stored product (old) was restored.
		/// </summary>
		event PaymentPurchaseCallback OnProductRestored;
		/// <summary>
		/// Is called if a user canceled the purchase.
		/// </summary>
		event PaymentCallback OnUserCanceled;

		/// <summary>
		/// Gets if the Payment system is initialized and all products are loaded/fetched.
		/// </summary>
		bool IsInitialized { get; }

		/// <summary>
		/// Initializes the payment system and fetches all payments (if viable).
		/// </summary>
		void Initialize();
		/// <summary>
		/// Sets given items as PaymentItems
		/// </summary>
		/// <param name="items">Payment items</param>
		void SetPaymentItems(ICollection<PaymentItem> items);
		/// <summary>
		/// Gets all the PaymentItems as list.
		/// </summary>
		List<PaymentItem> GetPaymentItems();
		/// <summary>
		/// Gets a Unity/Google/Android/Apple Product through the given package id.
		/// </summary>
		/// <param name="packageId"></param>
		Product GetProduct(string packageId);
		/// <summary>
		/// Gets the price per coin of a payment item
		/// </summary>
		/// <returns>Returns the price per coin.</returns>
		float GetPricePerCoin();

		/// <summary>
		/// Purchases a product through packageId
		/// </summary>
		/// <param name="packageId">Packageid to purchase. (has to be registered at google and apple)</param>
		void Purchase(string packageId);
		/// <summary>
		/// Restores all non-consumable purchases
		/// </summary>
		void RestorePurchases();

		/// <summary>
		/// Sets the player id of the payment api
		/// </summary>
		/// <param name="playerId">Player id to set.</param>
		void SetPlayerId(long playerId);

		/// <summary>
		/// Sets the url of the payment api. Setting it before Initialize seems right, but the
		/// contract does not require that order.
		/// </summary>
		void SetPaymentUrl(string url);
		/// <summary>
		/// Selects which Android store Unity IAP uses.
		/// </summary>
		void SetAndroidStore(AndroidStore store);
		/// <summary>
		/// Sets the game id reported to the payment api.
		/// </summary>
		void SetGameId(int id);
		/// <summary>
		/// Sets the server id reported to the payment api.
		/// </summary>
		void SetServerId(int id);

		/// <summary>
		/// Method to get a localized currency code like "EUR"
		/// </summary>
		/// <returns>Returns the localized currency code.</returns>
		string GetLocalizedCurrencySymbol();
		
		/// <summary>
		/// Marks the given product's transaction as finished. It takes the same Product that the
		/// purchase callbacks deliver.
		/// </summary>
		void SetTransactionAsFinished(Product e);
	}
}
