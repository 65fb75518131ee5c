using System;
using CalraNex;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Lookup asset from BossTownType to BossTownTemplate; the keys are set in the inspector.
    /// </summary>
    [CreateAssetMenu(fileName = "BossTownTemplates", menuName = "BossTownTemplates")]
    public class BossTownTemplates : ScriptableObject
    {
        [SerializeField] private BossTownTypeToBossTownTemplateDictionary _templates = SerializableDictionary<BossTownType, BossTownTemplate>.New<BossTownTypeToBossTownTemplateDictionary>();

        /// <summary>
        /// Every boss town type in play needs a template; a missing one throws.
        /// </summary>
        public BossTownTemplate GetTemplateOf(BossTownType type)
        {
            BossTownTemplate template;
            if (!_templates.dictionary.TryGetValue(type, out template))
            {
                throw new ArgumentException("There is no boss town template for boss town type " + type);
            }

            return template;
        }
    }

    /// <summary>
    /// Concrete non-generic subclass, so Unity can serialize the dictionary.
    /// </summary>
    [Serializable]
    public class BossTownTypeToBossTownTemplateDictionary : SerializableDictionary<BossTownType, BossTownTemplate>
    {
    }
}
