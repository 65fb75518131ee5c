/*
 * An asset holding a serializable dictionary that maps each ProducerType to its ProducerTemplate.
 * It is filled in the inspector and exposed read-only through Templates.
 */
using CalraNex;
using UnityEngine;

namespace ElleLin
{
    [CreateAssetMenu(fileName = "ProducerTemplates", menuName = "King's Glory/ProducerTemplates")]
    public class ProducerTemplates : ScriptableObject
    {
        [SerializeField]
        private ProducerTypeToProducerTemplateDictionary _templates = SerializableDictionary<ProducerType, ProducerTemplate>.New<ProducerTypeToProducerTemplateDictionary>();

        public ProducerTypeToProducerTemplateDictionary Templates
        {
            get { return _templates; }
        }
    }
}
