/*
 * Builds the shop list once the injected Shop has initialized. Show clears the existing elements,
 * keeps the products whose payment type is in the configured list, and passes them to the onShow
 * hook. The per-product Show overload creates an element from the prefab under content, sets its
 * front, and sets its back text from the VIP level the purchase would reach.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLin;
using UnityEngine;
using UnityEngine.UI;
using Alvario.Modules.Payment;
using Zenject;

public class UIShop : MonoBehaviour
{
    private PrefabFactory _factory;
    private List<ShopElement> _shopElements = new List<ShopElement>();
    
    [SerializeField]
    private ShopElement shopElementPrefab;

    [SerializeField]
    private Transform content;

    [SerializeField]
    private PaymentType[] paymentTypes;

    protected KingdomDataRepository repository;
    
    private VIPService vipService;
    private List<ProductInfo> _productInfos = new List<ProductInfo>();

    private Shop shop;

    public Shop Shop
    {
        get { return shop;  }
    }

    [Inject]
    private void Construct(PrefabFactory factory)
    {
        _factory = factory;
    }

    /// <summary>
    /// Awake reads shop, so this injection must complete before Awake runs.
    /// </summary>
    [Inject]
    public void Construct(KingdomDataRepository repository, VIPService vipService, Shop shop)
    {
        this.repository = repository;
        this.vipService = vipService;
        this.shop = shop;
    }

    /// <summary>
    /// If the shop is not ready yet, Show runs later from its OnInitialized event.
    /// </summary>
    private void Awake()
    {
        if (this.Shop.IsInitialized)
        {
            Show();
        }
        else
        {
            this.Shop.OnInitialized += () =>
            {
                Show();
            };
        }
    }

    /// <summary>
    /// Destroys the element objects and empties the list, so repeated Show calls do not stack
    /// duplicates.
    /// </summary>
    public void Clear()
    {
        foreach (var se in _shopElements)
        {
            Destroy(se.gameObject);
        }
        _shopElements.Clear();
    }

    /// <summary>
    /// Empty by default; an override decides which products get elements.
    /// </summary>
    protected virtual void onShow(List<ProductInfo> productInfos)
    {
        
    }
    
    public void Show()
    {
        Clear();
        _productInfos = this.Shop.ProductInfos.Where(pi => paymentTypes.Contains(pi.First.PaymentType)).ToList();
        onShow(_productInfos);
    }

    public void Show(ProductInfo pi, bool isBestOffer, int index)
    {
        var se = _factory.Create<ShopElement, ProductInfo>(shopElementPrefab, pi);
        se.transform.SetParent(content, false);
        _shopElements.Add(se);

        se.Index = index;
        se.SetFront(Shop, pi, isBestOffer);
        // The level is computed for current VIP points plus the product's VipValue, e.g. 90 points
        // and a 20-point product ask for the level at 110.
        se.SetBack(getInfoText(pi, vipService.GetLevelForPoints(repository.Data.UserData.VIP.Points+pi.First.VipValue)));
    }

    /// <summary>
    /// The default text ignores its inputs; overrides produce the real back-face text.
    /// </summary>
    protected virtual string getInfoText(ProductInfo productInfo, int vipLevelReached)
    {
        return "Info";
    }

}
