/*
 * Indexes trade roads three ways: by start and end location ID pair, and per town as lists of
 * outgoing and incoming roads. Each index is filled by its own call, so a caller registering a
 * road must call AddRoad, AddOutputRoadTo and AddInputRoadTo itself for the indexes to agree.
 * Lookups return null, not an empty list, when nothing is registered.
 */
using System;
using System.Collections.Generic;
using CalraNex;

namespace ElleLin
{
	public class TradeNetworkData
	{
		private Dictionary<string, List<TradeRoadData>> _inputRoads = new Dictionary<string, List<TradeRoadData>>();
		private Dictionary<string, List<TradeRoadData>> _outputRoads = new Dictionary<string, List<TradeRoadData>>();
		private Dictionary<StringPair, TradeRoadData> _roads = new Dictionary<StringPair, TradeRoadData>();

		public List<TradeRoadData> GetOutputRoads(string townLocationID)
		{
			List<TradeRoadData> roads;
			_outputRoads.TryGetValue(townLocationID, out roads);
			// Returns the stored list itself, so a caller that adds to it changes the index
			// without the duplicate check.
			return roads;
		}

		public List<TradeRoadData> GetInputRoads(string townLocationID)
		{
			List<TradeRoadData> roads;
			_inputRoads.TryGetValue(townLocationID, out roads);
			return roads;
		}

		public TradeRoadData GetRoad(string startTownLocationID, string endTownLocationID)
		{
			// Direction matters: the key (A, B) does not find a road registered from B to A.
			StringPair key = new StringPair(startTownLocationID, endTownLocationID);
			TradeRoadData road;
			_roads.TryGetValue(key, out road);
			return road;
		}

		public void AddOutputRoadTo(string townLocationID, TradeRoadData road)
		{
			List<TradeRoadData> roads;
			if (!_outputRoads.TryGetValue(townLocationID, out roads))
			{
				roads = new List<TradeRoadData>();
				_outputRoads[townLocationID] = roads;
			}

			// A duplicate is logged in debug builds and ignored rather than thrown.
			if (roads.Contains(road))
			{
				DevDebug.LogError($"The town with location id {townLocationID} already contains the given output road");
				return;
			}

			roads.Add(road);
		}

		public void AddInputRoadTo(string townLocationID, TradeRoadData road)
		{
			List<TradeRoadData> roads;
			if (!_inputRoads.TryGetValue(townLocationID, out roads))
			{
				roads = new List<TradeRoadData>();
				_inputRoads[townLocationID] = roads;
			}

			if (roads.Contains(road))
			{
				DevDebug.LogError($"The town with location id {townLocationID} already contains the given input road");
				return;
			}

			roads.Add(road);
		}

		public void AddRoad(TradeRoadData road)
		{
			// Unlike the per-town adders, a malformed road throws; a duplicate pair key is only
			// logged, and the first road for that pair is kept.
			if (road == null || road.StartTown == null || road.EndTown == null)
			{
				throw new ArgumentException("Invalid trade road");
			}

			// Keyed by the towns' location IDs, so two different road objects between the same
			// towns in the same direction collide.
			StringPair key = new StringPair(road.StartTown.LocationID, road.EndTown.LocationID);
			if (_roads.ContainsKey(key))
			{
				DevDebug.LogError($"There already is a Trade road with the string pair key '{road.StartTown.LocationID}|{road.EndTown.LocationID}'");
				return;
			}

			_roads.Add(key, road);
		}
	}
}
