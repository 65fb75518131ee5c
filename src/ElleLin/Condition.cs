using System;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// A condition asset whose fulfilled state its listeners follow. BaseHandler works on an
    /// instantiated copy of each asset; subclasses set ConditionFulfilled, and each change of the
    /// value is raised once through OnConditionFulfilledChange.
    /// </summary>
    public abstract class Condition : ScriptableObject
    {
        public event Action OnConditionFulfilledChange;

        private bool _conditionFulfilled;

        public bool ConditionFulfilled
        {
            get
            {
                return _conditionFulfilled;
            }
            protected set
            {
                if (_conditionFulfilled == value)
                {
                    return;
                }

                _conditionFulfilled = value;

                if (OnConditionFulfilledChange != null)
                {
                    OnConditionFulfilledChange.Invoke();
                }
            }
        }
    }
}
