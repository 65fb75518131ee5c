using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Alvario.Modules.Payment
{
	/// <summary>
	/// Sells the payment items through Unity IAP: Initialize registers them with the store, Purchase
	/// asks the store for one, and each answer of the store is passed on as one of the events.
	/// Nothing is credited here; the listeners of the events do that.
	/// </summary>
	public class PaymentModule : MonoBehaviour, IPaymentModule, IStoreListener
	{
		public event PaymentErrorCallback OnError;
		public event PaymentPurchaseCallback OnPurchase;
		public event PaymentCallback OnPaymentInitialized;
		public event PaymentPurchaseCallback OnPaymentSuccessfully;
		public event PaymentPurchaseCallback OnProductRestored;
		public event PaymentCallback OnUserCanceled;

		private readonly List<PaymentItem> _paymentItems = new List<PaymentItem>();
		private IStoreController _storeController;
		private IExtensionProvider _extensionProvider;
		private bool _isInitializing;
		private bool _isRestoring;

		private long _playerId;
		private int _gameId;
		private int _serverId;
		private string _paymentUrl;
		private AndroidStore _androidStore = AndroidStore.GooglePlay;

		public bool IsInitialized
		{
			get { return _storeController != null; }
		}

		public void OnRegister()
		{
			// The items and ids are set before registration; the store is reached only in Initialize.
		}

		public void OnGameInitialized()
		{
		}

		/// <summary>
		/// Forgets the store and every listener; the module has to be initialized again to sell.
		/// </summary>
		public void Dispose()
		{
			_storeController = null;
			_extensionProvider = null;
			_isInitializing = false;
			OnError = null;
			OnPurchase = null;
			OnPaymentInitialized = null;
			OnPaymentSuccessfully = null;
			OnProductRestored = null;
			OnUserCanceled = null;
		}

		/// <summary>
		/// Every item is a consumable: diamond packs, premium time and daily bonus cards can all be
		/// bought again. OnPaymentInitialized or OnError follows once the store has answered.
		/// </summary>
		public void Initialize()
		{
			if (IsInitialized || _isInitializing)
				return;

			Debug.Log(string.Format("Payment: game {0}, server {1}, player {2}, store {3}, payment url {4}", _gameId, _serverId, _playerId, _androidStore, _paymentUrl));
			var purchasingModule = StandardPurchasingModule.Instance();
			purchasingModule.androidStore = _androidStore;
			var builder = ConfigurationBuilder.Instance(purchasingModule);
			foreach (var item in _paymentItems)
			{
				builder.AddProduct(item.PackageId, ProductType.Consumable);
			}
			_isInitializing = true;
			UnityPurchasing.Initialize(this, builder);
		}

		public void SetPaymentItems(ICollection<PaymentItem> items)
		{
			_paymentItems.Clear();
			_paymentItems.AddRange(items);
		}

		public List<PaymentItem> GetPaymentItems()
		{
			return new List<PaymentItem>(_paymentItems);
		}

		/// <summary>
		/// Null while the store is not initialized or does not know the package.
		/// </summary>
		public Product GetProduct(string packageId)
		{
			if (!IsInitialized)
				return null;
			return _storeController.products.WithID(packageId);
		}

		/// <summary>
		/// The lowest price of one diamond over the diamond packs the store knows (a pack's bonus
		/// value is its diamonds); 0 when there is none.
		/// </summary>
		public float GetPricePerCoin()
		{
			var prices = _paymentItems
				.Where(item => item.PaymentType == PaymentType.DiamondPack && item.BonusValue > 0)
				.Select(item => new { item, product = GetProduct(item.PackageId) })
				.Where(p => p.product != null)
				.Select(p => (float)p.product.metadata.localizedPrice / p.item.BonusValue)
				.ToList();
			return prices.Count > 0 ? prices.Min() : 0f;
		}

		public void Purchase(string packageId)
		{
			if (!IsInitialized)
			{
				raiseError("The store is not initialized, " + packageId + " cannot be bought.");
				return;
			}

			var product = _storeController.products.WithID(packageId);
			if (product == null || !product.availableToPurchase)
			{
				raiseError("The store does not sell " + packageId + ".");
				return;
			}
			_storeController.InitiatePurchase(product);
		}

		/// <summary>
		/// Products the store hands back while restoring are reported through OnProductRestored.
		/// </summary>
		public void RestorePurchases()
		{
			if (!IsInitialized)
			{
				raiseError("The store is not initialized, nothing can be restored.");
				return;
			}

			_isRestoring = true;
			_extensionProvider.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(success =>
			{
				_isRestoring = false;
				if (!success)
					raiseError("Restoring the purchases failed.");
			});
		}

		public void SetPlayerId(long playerId)
		{
			_playerId = playerId;
		}

		public void SetPaymentUrl(string url)
		{
			_paymentUrl = url;
		}

		public void SetAndroidStore(AndroidStore store)
		{
			_androidStore = store;
		}

		public void SetGameId(int id)
		{
			_gameId = id;
		}

		public void SetServerId(int id)
		{
			_serverId = id;
		}

		/// <summary>
		/// The ISO code of the store's currency, e.g. "EUR"; empty while no product is known.
		/// </summary>
		public string GetLocalizedCurrencySymbol()
		{
			if (!IsInitialized)
				return string.Empty;
			var product = _storeController.products.all.FirstOrDefault();
			return product != null ? product.metadata.isoCurrencyCode : string.Empty;
		}

		public void SetTransactionAsFinished(Product e)
		{
			if (IsInitialized)
				_storeController.ConfirmPendingPurchase(e);
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			_isInitializing = false;
			_storeController = controller;
			_extensionProvider = extensions;
			if (OnPaymentInitialized != null)
				OnPaymentInitialized();
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			_isInitializing = false;
			raiseError("The store could not be initialized: " + error);
		}

		/// <summary>
		/// A bought product is announced by OnPurchase and then OnPaymentSuccessfully; the purchase
		/// is complete for the store at once.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			var product = e.purchasedProduct;
			if (_isRestoring)
			{
				if (OnProductRestored != null)
					OnProductRestored(product);
				return PurchaseProcessingResult.Complete;
			}

			if (OnPurchase != null)
				OnPurchase(product);
			if (OnPaymentSuccessfully != null)
				OnPaymentSuccessfully(product);
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			if (reason == PurchaseFailureReason.UserCancelled)
			{
				if (OnUserCanceled != null)
					OnUserCanceled();
				return;
			}
			raiseError(string.Format("The purchase of {0} failed: {1}", product != null ? product.definition.id : "an unknown product", reason));
		}

		private void raiseError(string message)
		{
			if (OnError != null)
				OnError(message);
		}
	}
}
