/*
 * Defines VIP tiers: an array of VIPLevel, each with a points value and per-UsageType use counts,
 * and a table mapping purchase package ids to the points they grant. Levels are found by array
 * position through the int indexer, and each level's UsageType indexer returns its use count. By
 * default there is one level, with all six counts at 1.
 */
using ElleLin;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Teldator.Config
{
	[Serializable]
	[JsonObject(MemberSerialization.OptIn)]
	public class VIPConfig
	{
		[Serializable]
		[JsonObject(MemberSerialization.OptIn)]
		public class VIPLevel
		{
			[SerializeField]
			[JsonProperty]
			private int points;

			[SerializeField]
			[JsonProperty]
			private Dictionary<UsageType, int> uses = new Dictionary<UsageType, int>()
			{
				{ UsageType.Distribute, 1 },
				{ UsageType.EventfulDays, 1 },
				{ UsageType.Maximize, 1 },
				{ UsageType.RegionTimeWarp, 1 },
				{ UsageType.RetrainWorkers , 1 },
				{ UsageType.TownTimeWarp  , 1 },
			};

			public int Points
			{
				get
				{
					return points;
				}
			}

			/// <summary>
			/// Returns 0 rather than throwing for a UsageType missing from uses, so an unlisted
			/// usage counts as no uses at this level.
			/// </summary>
			public int this[UsageType index]
			{
				get
				{
					int value = 0;
					if (uses.TryGetValue(index, out value))
					{
						return value;
					}
					return 0;
				}
			}
		}

		[JsonProperty]
		[SerializeField]
		private VIPLevel[] levels = new VIPLevel[]
		{
			new VIPLevel()
		};

		[JsonProperty]
		[SerializeField]
		private Dictionary<string, int> vIPPointsForPackages = new Dictionary<string, int>()
		{
			{"com.alvario.idlekingdombuilder.premium.t1", 360},
			{"com.alvario.idlekingdombuilder.premium.t2", 1080},
			{"com.alvario.idlekingdombuilder.premium.t3", 3200},
			{"com.alvario.idlekingdombuilder.dailybonuscard.t1", 360},
			{"com.alvario.idlekingdombuilder.dailybonuscard.t2", 720},
			{"com.alvario.idlekingdombuilder.dailybonuscard.t3", 1600},
			{"com.alvario.idlekingdombuilder.t5", 800},
			{"com.alvario.idlekingdombuilder.t10", 1600},
			{"com.alvario.idlekingdombuilder.t20", 3840},
			{"com.alvario.idlekingdombuilder.t50", 11200},
			{"com.alvario.idlekingdombuilder.t60", 25600},
		};

		/// <summary>
		/// The array is returned as ICollection, so Count and enumeration work, but Add or Remove
		/// throw NotSupportedException.
		/// </summary>
		public ICollection<VIPLevel> Levels
		{
			get
			{
				return levels;
			}
		}

		/// <summary>
		/// An index below 0, or at or past the array length, throws IndexOutOfRangeException.
		/// </summary>
		public VIPLevel this[int index]
		{
			get
			{
				return levels[index];
			}
		}

		public Dictionary<string, int> VIPPointsForPackages
		{
			get
			{
				return vIPPointsForPackages;
			}
		}
	}
}
