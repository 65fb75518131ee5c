using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Fulfilled while at least one condition of the set is fulfilled (an empty set never is).
    /// The serialized members are the assets; BaseHandler hands the live copies over through
    /// SetSet, and only those are followed.
    /// </summary>
    [CreateAssetMenu(fileName = "OrConditionSet", menuName = "Conditions/OrConditionSet")]
    public class OrConditionSet : Condition
    {
        [SerializeField]
        private List<Condition> _set = new List<Condition>();

        public IEnumerable<Condition> Set
        {
            get
            {
                return _set;
            }
        }

        public void SetSet(List<Condition> liveConditions)
        {
            unsubscribe();
            _set = liveConditions;

            foreach (var condition in _set)
            {
                condition.OnConditionFulfilledChange += updateConditionFulfilled;
            }

            updateConditionFulfilled();
        }

        protected virtual void OnDestroy()
        {
            unsubscribe();
        }

        private void updateConditionFulfilled()
        {
            bool fulfilled = false;

            foreach (var condition in _set)
            {
                if (condition.ConditionFulfilled)
                {
                    fulfilled = true;
                    break;
                }
            }

            ConditionFulfilled = fulfilled;
        }

        private void unsubscribe()
        {
            foreach (var condition in _set)
            {
                if (condition != null)
                {
                    condition.OnConditionFulfilledChange -= updateConditionFulfilled;
                }
            }
        }
    }
}
