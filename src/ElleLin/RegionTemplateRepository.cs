/*
 * Looks up region templates in a RegionTemplates asset by RegionName, or by an int cast to
 * RegionName; a missing entry logs in debug builds and returns null.
 */
using CalraNex;

namespace ElleLin
{
	public class RegionTemplateRepository
	{
		private RegionTemplates _templates;

		public RegionTemplateRepository(RegionTemplates templates)
		{
			_templates = templates;
		}

		public RegionTemplate GetTemplateOfType(RegionName regionContent)
		{
			RegionTemplate requestedTemplate;
			if (!_templates.Templates.dictionary.TryGetValue(regionContent, out requestedTemplate))
			{
				DevDebug.Log($"There is no region template data for region type {regionContent}");
				return null;
			}

			return requestedTemplate;
		}

		public RegionTemplate GetTemplateOfType(int regionID)
		{
			// The cast never fails: an int with no matching enum member still becomes a RegionName
			// and simply finds no template.
			return GetTemplateOfType((RegionName) regionID);
		}
	}
}
