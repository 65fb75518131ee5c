/*
 * Asset that holds every reward template; lookup is a linear search.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleLin
{
    [CreateAssetMenu(fileName = "RewardTemplates", menuName = "King's Glory/RewardTemplates", order = 0)]
    public class RewardTemplates : ScriptableObject
    {
        [SerializeField] List<RewardTemplate> _Templates = new List<RewardTemplate>();
        public List<RewardTemplate> Templates => _Templates;

        public RewardTemplate GetTemplateOf(RewardType type)
        {
            // Returns the first template with the type, or null when none matches, so any later
            // template with a duplicate type is never used.
            return Templates.FirstOrDefault(t => t.RewardType == type);
        }
    }
}
