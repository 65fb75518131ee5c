/*
 * Shows the town's NPC objects by town level: each entry appears once the level reaches its
 * RequiredTownLevel, preset to levels 1 through 10.
 */
using UnityEngine;

namespace ElleLin
{
	[RequireComponent(typeof(Zenject.ZenjectBinding))]
	public class TownNPCsViewModel : TownClutterObjectViewModel
	{
		private const int _standardNPCCount = 10;

		[SerializeField] private EnableableClutterObject[] npcObjects =
		{
			new EnableableClutterObject(1),
			new EnableableClutterObject(2),
			new EnableableClutterObject(3),
			new EnableableClutterObject(4),
			new EnableableClutterObject(5),
			new EnableableClutterObject(6),
			new EnableableClutterObject(7),
			new EnableableClutterObject(8),
			new EnableableClutterObject(9),
			new EnableableClutterObject(10)
		};

		/// <summary>
		/// Instant setup pass; entries with no assigned GameObject are skipped, so their IsActive
		/// stays false.
		/// </summary>
		public override void InitViewModelForTownLevel(int townLevel)
		{
			for (int i = 0; i < npcObjects.Length; i++)
			{
				var npcObject = npcObjects[i];
				if (npcObject.ClutterObject == null)
				{
					continue;
				}

				npcObject.ToggleInstant(npcObject.RequiredTownLevel <= townLevel);
			}
		}

		public override void OnTownLevelChange(int townLevel)
		{
			// Level 0 takes the instant pass; with the default required levels 1 to 10, that hides
			// every NPC.
			if (townLevel == 0)
			{
				//Respawn all npcs
				InitViewModelForTownLevel(townLevel);
				return;
			}

			for (int i = 0; i < npcObjects.Length; i++)
			{
				var npcObject = npcObjects[i];
				// Unlike the setup pass, entries without a GameObject are still toggled, always
				// with false.
				npcObject.Toggle(npcObject.ClutterObject != null && npcObject.RequiredTownLevel <= townLevel);
			}
		}
	}
}
