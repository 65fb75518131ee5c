/*
 * Shop card that remembers its Shop and product, hands front and back content to overridable
 * hooks, and flips faces through an animator bool.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class ShopElement : MonoBehaviour, IIndexedElement
    {
        public Shop Shop { get; private set; }

        [SerializeField]
        private Animator animator;

        public int Index { get; set; }

        [InjectOptional]
        public ProductInfo ProductInfo { get; private set; }

        protected virtual void onSetFront(ProductInfo productInfo, bool isBestOffer)
        {
            
        }

        protected virtual void onSetBack(string s)
        {
            
        }

        public void Attach(Shop shop)
        {
            this.Shop = shop;
        }

        /// <summary>
        /// Shop and ProductInfo are set before the hook runs, so onSetFront overrides can read
        /// both.
        /// </summary>
        public void SetFront(Shop shop, ProductInfo productInfo, bool isBestOffer)
        {
            Attach(shop);
            ProductInfo = productInfo;
            onSetFront(productInfo, isBestOffer);
        }

        public void SetBack(string s)
        {
            onSetBack(s);
        }

        /// <summary>
        /// Inverts the current ShowBack value, so two calls return the card to the face it started
        /// on.
        /// </summary>
        public void Turn()
        {
            this.animator.SetBool("ShowBack", !animator.GetBool("ShowBack"));
        }
    }
}
