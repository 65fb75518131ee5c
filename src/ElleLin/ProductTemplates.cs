/*
 * Editor-created Unity asset holding a serialized dictionary from each ProductType to its
 * ProductTemplate; Templates returns that dictionary instance rather than a copy.
 */
using UnityEngine;

namespace ElleLin
{
	[CreateAssetMenu(fileName = "ProductTemplates", menuName = "King's Glory/ProductTemplates")]
	public class ProductTemplates : ScriptableObject
	{
		[SerializeField]
		private ProductTypeToProductTemplateDictionary _templates = CalraNex.SerializableDictionary<ProductType, ProductTemplate>.New<ProductTypeToProductTemplateDictionary>();

		public ProductTypeToProductTemplateDictionary Templates => _templates;
	}
}
