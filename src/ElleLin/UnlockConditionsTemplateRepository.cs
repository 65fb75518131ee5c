using System.Collections.Generic;
using CalraNex;

namespace ElleLin
{
    /// <summary>
    /// Gives the live copy (from ConditionsData) of the condition asset that unlocks a feature.
    /// </summary>
    public class UnlockConditionsTemplateRepository
    {
        private UnlockConditionTemplates _templates;
        private ConditionsData _conditionsData;

        public UnlockConditionsTemplateRepository(UnlockConditionTemplates templates, ConditionsData conditionsData)
        {
            _templates = templates;
            _conditionsData = conditionsData;
        }

        /// <summary>
        /// Returns null when the type has no condition; callers count that as unlocked. A condition
        /// asset that is not among the active conditions throws KeyNotFoundException, as the
        /// rating and promo conditions do.
        /// </summary>
        public Condition GetUnlockConditionByUnlockConditionType(UnlockConditionType type)
        {
            Condition template;
            if (!_templates.Templates.dictionary.TryGetValue(type, out template) || template == null)
            {
                DevDebug.Log($"There is no unlock condition for type {type}");
                return null;
            }

            Condition condition;
            if (!_conditionsData.Conditions.TryGetValue(template.name, out condition))
            {
                throw new KeyNotFoundException(string.Format("The unlock condition {0} of {1} is not an active condition", template.name, type));
            }

            return condition;
        }
    }
}
