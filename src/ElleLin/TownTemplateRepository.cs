/*
 * Looks up a town template by location ID in the dictionary of the injected TownTemplates. When
 * the ID has no entry it logs a message and returns null, so callers must handle null.
 */
using Teldator.Config;
using CalraNex;
using UnityEngine;

namespace ElleLin
{
    public class TownTemplateRepository
    {
        private TownTemplates _templates;
        public TownTemplateRepository(TownTemplates templates)
        {
            _templates = templates;
        }

        public TownTemplate GetTemplateOfLocation(string locationID)
        {
            if(!_templates.Templates.dictionary.TryGetValue(locationID, out TownTemplate template))
            {
                DevDebug.Log($"There is no town template data for location with ID {locationID}");
                return null;
            }

            return template;
        }

    }
}
