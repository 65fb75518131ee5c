/*
 * An asset describing one product: its icon sprite, which code may replace at runtime, and an
 * inspector-set localisation key for its name, defaulting to "_product".
 */
using CalraNex;
using UnityEngine;

namespace ElleLin
{
    [CreateAssetMenu(fileName = "ProductTemplate", menuName = "King's Glory/ProductTemplate")]
    public class ProductTemplate : ScriptableObject
    {
        [SerializeField]
        private Sprite _productIcon;
		
        [SerializeField]
        private string _nameLocalisationKey = "_product";

        public Sprite ProductIcon
        {
            get { return _productIcon; }
            set { _productIcon = value; }
        }

        public string NameLocalisationKey
        {
            get { return _nameLocalisationKey; }
        }
    }
}
