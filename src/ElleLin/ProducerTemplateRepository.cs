/*
 * Looks up producer templates by producer type in the ProducerTemplates dictionary; the int
 * overload casts the ID to ProducerType first.
 */
using CalraNex;

namespace ElleLin
{
    public class ProducerTemplateRepository
    {
        private ProducerTemplates _templates;

        public ProducerTemplateRepository(ProducerTemplates templates)
        { 
            _templates = templates;
        }

        public ProducerTemplate GetTemplateOfLocation(int producerTypeID)
        {
            return GetTemplateOfLocation((ProducerType)producerTypeID);
        }

        public ProducerTemplate GetTemplateOfLocation(ProducerType producerType)
        {
            // A missing type logs a message and returns null. The shown callers read InputProducts
            // from the result without a null check.
            if (!_templates.Templates.dictionary.TryGetValue(producerType, out ProducerTemplate template))
            {
                DevDebug.Log($"There is no producer template data for location with ID {producerType}");
                return null;
            }
            return template;
        }
    }
}
