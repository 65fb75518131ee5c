using ElleLin;
using UnityEngine;
using UnityEngine.Purchasing;
using Alvario.Modules.Payment;

/// <summary>
/// A shop item paired with the store's product for it; the product is null while the store does
/// not know it, and then the item's own values stand in.
/// </summary>
public class ProductInfo : Pair<PaymentItem, Product>
{
    public ProductInfo(PaymentItem item, Product product) : base(item, product)
    {
    }

    public string ID
    {
        get { return First.PackageId; }
    }

    /// <summary>
    /// The store's localized title.
    /// </summary>
    public string Name
    {
        get { return Second != null ? Second.metadata.localizedTitle : First.PackageId; }
    }

    /// <summary>
    /// The store's localized price with its currency, e.g. "€0.99".
    /// </summary>
    public string Price
    {
        get { return Second != null ? Second.metadata.localizedPriceString : string.Empty; }
    }

    public Sprite Icon
    {
        get { return First.Icon; }
    }
}
