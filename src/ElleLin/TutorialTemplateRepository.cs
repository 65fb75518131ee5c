using System.Collections.Generic;
using CalraNex;

namespace ElleLin
{
    public class TutorialTemplateRepository
    {
        private TutorialTemplates _templates;

        public TutorialTemplateRepository(TutorialTemplates templates)
        {
            _templates = templates;
        }

        /// <summary>
        /// The IDs of all tutorial steps, in the order of the templates asset.
        /// </summary>
        public IEnumerable<string> TemplateIDs => _templates.Templates.dictionary.Keys;

        /// <summary>
        /// Returns null and logs when the ID has no template, so callers must handle null.
        /// </summary>
        public TutorialTemplate GetTemplate(string templateID)
        {
            if (!_templates.Templates.dictionary.TryGetValue(templateID, out TutorialTemplate template))
            {
                DevDebug.Log($"There is no tutorial template for ID {templateID}");
                return null;
            }

            return template;
        }
    }
}
