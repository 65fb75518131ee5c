/*
 * Holds conditions keyed by string in one dictionary created together with the object.
 */
using System.Collections.Generic;

namespace ElleLin
{
    public class ConditionsData
    {
        public Dictionary<string, Condition> Conditions { get; } = new Dictionary<string, Condition>();
    }
}
