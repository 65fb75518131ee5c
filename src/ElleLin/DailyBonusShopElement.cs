/*
 * Fills a shop tile with a product's name, price and icon, and wires its purchase button to buy
 * that product by ID; the back face shows the given text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Teldator.Config;

namespace ElleLin
{
    public class DailyBonusShopElement : ShopElement
    {
        [SerializeField] private Image icon;
        [SerializeField] private TMPro.TextMeshProUGUI frontText;
        [SerializeField] private TMPro.TextMeshProUGUI priceText;
        [SerializeField] private TMPro.TextMeshProUGUI backText;
        [SerializeField] private Button purchaseButton;

        protected override void onSetFront(ProductInfo pi, bool isBestOffer)
        {
            base.onSetFront(pi, isBestOffer);
            frontText.text = pi.Name;
            priceText.text = pi.Price;
            icon.sprite = pi.Icon;
            // Clearing old listeners keeps a reused tile from also buying a previously shown
            // product on the same click.
            purchaseButton.onClick.RemoveAllListeners();
            purchaseButton.onClick.AddListener(() => { Shop.Purchase(pi.ID); });
        }

        protected override void onSetBack(string s)
        {
            base.onSetBack(s);
            backText.text = s;
        }

    }
}
