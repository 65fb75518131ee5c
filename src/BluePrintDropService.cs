/*
 * Picks one droppable missing part across all uncompleted blueprints by weighted random choice,
 * using each part's Rarity as its weight.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class BluePrintDropService
{
	private BluePrintService bluePrintService;

	[Inject]
	public void Construct(BluePrintService bluePrintService)
	{
		this.bluePrintService = bluePrintService;
	}

	public BluePrintPart RandomNewWeighted
	{
		get
		{
			IList<BluePrintPartWeight> list = new List<BluePrintPartWeight>();
			foreach (BluePrint item in bluePrintService.UnCompleted)
			{
				IEnumerable<int> missingParts = item.MissingParts;
				foreach (int item2 in missingParts)
				{
					Teldator.Config.BluePrintPartConfig bluePrintPartConfig = item.Config[item2];
					if (bluePrintPartConfig.CanDrop)
					{
						list.Add(new BluePrintPartWeight(item.Config.Id, item2, bluePrintPartConfig.Rarity));
					}
				}
			}
			// Example: weights 3 and 5 sum to 8. A roll of 3 reaches 0 on the first entry, while a
			// roll of 4 leaves 1 there and falls to -4 on the second. With no candidates the sum
			// is 0, Random.Range(1, 1) gives 1, the loop is skipped and null is returned.
			int num = list.Sum((BluePrintPartWeight w) => w.Rarity);
			int num2 = Random.Range(1, num + 1);
			foreach (BluePrintPartWeight item3 in list)
			{
				num2 -= item3.Rarity;
				if (num2 <= 0)
				{
					return new BluePrintPart(item3.Id, item3.Part);
				}
			}
			return null;
		}
	}

	private class BluePrintPartWeight
	{
		[SerializeField]
		private string id;

		[SerializeField]
		private int part;

		[SerializeField]
		private int rarity;

		public string Id => id;

		public int Part => part;

		public int Rarity => rarity;

		public BluePrintPartWeight(string id, int part, int rarity)
		{
			this.id = id;
			this.part = part;
			this.rarity = rarity;
		}
	}
}
