/*
 * A ScriptableObject asset holding a serialized list of conditions; ConditionList returns that
 * same list, so changes made through it change the asset's list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
    [CreateAssetMenu(fileName = "Conditions", menuName = "King's Glory/Conditions/Conditions")]
    public class Conditions : ScriptableObject
    {
        [SerializeField]
        private List<Condition> _activeConditions;

        public List<Condition> ConditionList
        {
            get
            {
                return _activeConditions;
            }
        }
    }
}
