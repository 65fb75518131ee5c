/*
 * Builds one BluePrint per configured blueprint, in config order, and pairs each with its saved
 * data from the kingdom user data.
 */
using System.Collections.Generic;
using System.Linq;
using Zenject;
using Teldator.Config;
using ElleLin;

public class BluePrintRepository
{
	private BluePrintsData bluePrintsData;

	private List<BluePrint> bluePrints = new List<BluePrint>();

	[Inject]
	public void Construct(ConfigService configService, KingdomDataRepository kdRepository)
	{
		this.bluePrintsData = kdRepository.Data.UserData.BluePrints;
		foreach (BluePrintConfig config in configService.Config.BluePrintsConfig.BluePrintConfigs)
		{
			// Records are matched by id. When none exists, a fresh record is added to the saved
			// list so that it becomes part of the saved data. Saved records with no matching
			// config get no BluePrint.
			BluePrintData bluePrintData = this.bluePrintsData.bluePrints.FirstOrDefault((BluePrintData bbd) => bbd.id == config.Id);
			if (bluePrintData == null)
			{
				bluePrintData = new BluePrintData(config.Id);
				this.bluePrintsData.bluePrints.Add(bluePrintData);
			}
			BluePrint item = new BluePrint(config, bluePrintData);
			this.bluePrints.Add(item);
		}
	}

	public IEnumerable<BluePrint> BluePrints
	{
		get
		{
			return this.bluePrints;
		}
	}
}
