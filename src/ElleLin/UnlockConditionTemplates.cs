/*
 * A ScriptableObject asset mapping each UnlockConditionType to a template Condition in a
 * serialized dictionary that is created empty through SerializableDictionary.New and exposed
 * read-only through Templates.
 */
using CalraNex;
using UnityEngine;

namespace ElleLin
{
    [CreateAssetMenu(fileName = "UnlockConditionTemplates", menuName = "King's Glory/UnlockableConditions")]
    public class UnlockConditionTemplates : ScriptableObject
    {
        [SerializeField]
        private UnlockConditionTypeToConditionTemplateDictionary _templates = SerializableDictionary<UnlockConditionType, Condition>.New<UnlockConditionTypeToConditionTemplateDictionary>(); 

        public UnlockConditionTypeToConditionTemplateDictionary Templates
        {
            get
            {
                return _templates;
            }
        }
    }
}
