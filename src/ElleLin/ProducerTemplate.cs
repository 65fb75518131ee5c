/*
 * An asset, created from the editor's Create menu, that describes one kind of producer. It holds
 * the products the producer takes in, the product it puts out, a blueprint id and type, and the
 * localisation key for its name. All values are set in the inspector and read through get-only
 * properties.
 */
using System.Collections.Generic;
using CalraNex;
using UnityEngine;

namespace ElleLin
{
    [CreateAssetMenu(fileName = "ProducerTemplate", menuName = "King's Glory/ProducerTemplate")]
    public class ProducerTemplate : ScriptableObject
	{
        #region ConsumerInput
        [SerializeField]
        private ProductType _outputProduct;

        [SerializeField]
        private string bluePrintId;

        [SerializeField]
        private ProducerType bluePrintType;
        #endregion
		
        [SerializeField]
        private string _nameLocalisationKey = "_producer";
        [SerializeField]
        private List<ProductType> _inputProducts = new List<ProductType>();

        public string NameLocalisationKey
        {
            get { return _nameLocalisationKey; }
        }

        /// <summary>
        /// Returns the stored list itself, so changing it alters the asset's data.
        /// </summary>
        public List<ProductType> InputProducts
        {
            get { return _inputProducts;}
        }
        
        public ProductType OutputProduct
        {
            get { return _outputProduct; }
        }

        public string BluePrintId
        {
            get { return bluePrintId; }
        }

        public ProducerType BluePrintType
        {
            get { return bluePrintType; }
        }
    }
}
