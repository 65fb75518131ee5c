/*
 * Serializable record of a town's location ID and its trade partners' location IDs.
 */
using System;
using System.Collections.Generic;

namespace ElleLin
{
	[Serializable]
	public class TownTradeData
	{
		public string			LocationID;
    	public List<string>		PartnerIDs;
	}
}
