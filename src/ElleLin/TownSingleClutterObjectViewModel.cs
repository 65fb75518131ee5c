/*
 * Drives one serialized TownClutterObject by town level: it is set instantly at start and on a
 * reset to level 0, and animated in with Toggle(true) when the level reaches exactly its required
 * level.
 */
using System;
using UnityEngine;

namespace ElleLin
{
	[Serializable]
	public class TownSingleClutterObjectViewModel : TownClutterObjectViewModel
	{
		[SerializeField] protected TownClutterObject _townClutterObject;

		public override void InitViewModelForTownLevel(int townLevel)
		{
			if (this.gameObject == null)
			{
				return;
			}

			// Compares against _townData.Level rather than the townLevel argument; at start the
			// base passes that same value.
			_townClutterObject.ToggleInstant(_townData.Level >= _townClutterObject.GetRequiredTownLevel());
		}

		public override void OnTownLevelChange(int townLevel)
		{
			if (townLevel == 0)
			{
				//Respawn all clutter
				InitViewModelForTownLevel(townLevel);
				return;
			}

			// Only the exact level triggers the animation; nothing here hides the object at other
			// levels above 0.
			if (_townData.Level == _townClutterObject.GetRequiredTownLevel())
			{
				_townClutterObject.Toggle(true);
			}
		}
	}
}
