/*
 * Wraps the PaymentModule on the same GameObject. Awake caches the module; Start gives it the
 * serialized items, game, player and server ids, the payment URL and the GooglePlay store,
 * registers it with ModuleManager, attaches logging handlers, then initializes it. The public
 * events forward subscriptions straight to the module's events, so they work only after Awake.
 * ProductInfos pairs each configured item with the store product of the same package id, and
 * OnDestroy unregisters the module.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Alvario.Modules.Core;
using Alvario.Modules.Payment;

/// <summary>
/// This guarantees that GetComponent in Awake finds a PaymentModule.
/// </summary>
[RequireComponent(typeof(PaymentModule))]
public class Shop : MonoBehaviour
{
    private PaymentModule paymentModule;
    [SerializeField]
    private PaymentItem[] availableItems = new PaymentItem[0];

    [SerializeField] private AlvarioConfig config;
    [Header("Debug")] [SerializeField]
    private bool isTestMode;
    /// <summary>
    /// Handlers are stored on the module itself, so removing one must also go through this accessor
    /// or the module.
    /// </summary>
    public event PaymentCallback OnInitialized
    {
        add { paymentModule.OnPaymentInitialized += value; }
        remove { paymentModule.OnPaymentInitialized -= value; }
    }

    public event PaymentErrorCallback OnError
    {
        add { paymentModule.OnError += value; }
        remove { paymentModule.OnError -= value; }
    }

    public event PaymentCallback OnCanceled
    {
        add { paymentModule.OnUserCanceled += value; }
        remove { paymentModule.OnUserCanceled -= value; }
    }

    public event PaymentPurchaseCallback OnPurchase
    {
        add { paymentModule.OnPurchase += value; }
        remove { paymentModule.OnPurchase -= value; }
    }


    public event PaymentPurchaseCallback OnPayment
    {
        add { paymentModule.OnPaymentSuccessfully += value; }
        remove { paymentModule.OnPaymentSuccessfully -= value; }
    }

    public event PaymentPurchaseCallback OnRestore
    {
        add { paymentModule.OnProductRestored += value; }
        remove { paymentModule.OnProductRestored -= value; }
    }

    private void Awake()
    {
        this.paymentModule = GetComponent<PaymentModule>();
    }

    private void Start()
    {
        paymentModule.SetPaymentItems(availableItems);
        paymentModule.SetGameId(this.config.GameID);
        paymentModule.SetPlayerId(this.config.UserID);
        paymentModule.SetServerId(this.config.ServerID);
        Debug.LogError(string.Format("Setting Payment URL: {0}",config.PaymentUrl(isTestMode)));
        paymentModule.SetPaymentUrl(this.config.PaymentUrl(isTestMode));
        Debug.LogError("Setting payment module to google.");
        paymentModule.SetAndroidStore(AndroidStore.GooglePlay);
        // Registration must come before Purchase(string), which fetches the module from
        // ModuleManager instead of using the cached field.
        ModuleManager.RegisterModule(paymentModule);

        // Handlers are attached before Initialize so events raised during initialization are not
        // missed.
        OnError+=(m)=>
        {
            Debug.LogError("Shop Error " + m);
        };
        OnRestore += (m) =>
        {
            Debug.LogError("Shop Restore " + m.definition.id);
        };
        OnPurchase += (m) =>
        {
            Debug.LogError("Shop Purchase " + m.definition.id);
        };
        OnPayment += (m) =>
        {
            Debug.LogError("Shop Payment " + m.definition.id);

        };
        paymentModule.Initialize();
    }

    public bool IsInitialized
    {
        get { return paymentModule.IsInitialized; }
    }

    public IEnumerable<ProductInfo> ProductInfos
    {
        // Deferred LINQ: each enumeration builds new ProductInfo objects and queries the module
        // again.
        get { return availableItems.Select(pi => new ProductInfo(pi, paymentModule.GetProduct(pi.PackageId))); }
    }

    public void Purchase(int package)
    {
        // Out-of-range indices are ignored; with 3 items, both -1 and 3 do nothing.
        if (package < 0 || package >= availableItems.Length) return;
        Purchase(availableItems[package].PackageId);
    }

    public void Purchase(string packageId)
    {
        Debug.LogError("Starting Purchase for Package "+packageId);
        var module = ModuleManager.GetModule<PaymentModule>();
        module.Purchase(packageId);
    }

    private void OnDestroy()
    {
        ModuleManager.UnregisterModule<PaymentModule>();
    }
}
