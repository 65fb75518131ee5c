/*
 * Holds kingdom-wide save state: hard currency, level, counters, user data and the regions with
 * their towns. Four properties raise observer notifications through ObservableObject, but only
 * when the assigned value differs from the current one. Region and town lookups go through the
 * Regions dictionary, which is keyed by the integer region ID. Data saved under KingdomData_v1 is
 * upgraded through the constructor that takes the older model.
 */
using FullSerializer;
using ElleLin.TownData_v1;
using CalraNex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleLin
{
	/// <summary>
	/// FullSerializer reads the previous model type named here and builds this version by calling
	/// the constructor that accepts a KingdomData_v1.KingdomData.
	/// </summary>
	[fsObject("KingdomData_v2", typeof(ElleLin.KingdomData_v1.KingdomData))]
	public class KingdomData : ObservableObject
	{
		public static readonly string SerializationKey = nameof(KingdomData);

		public class ObservableOptions
		{
			public static readonly string HardCurrency = "HardCurrency";
			public static readonly string Level = "Level";
			public static readonly string ActionEventsPlayed = "ActionEventsPlayed";
			public static readonly string TownBuildCurrencyAmount = "TownBuildCurrencyAmount";
		}

		[SerializeField]
		public DateTime DateSinceLastSave { get; set; }

		private double _hardCurrencyStock = 0.0;
		/// <summary>
		/// Notifies under HardCurrency only on a real change, so setting 5 twice fires once.
		/// </summary>
		[SerializeField]
		public double HardCurrencyStock { get { return _hardCurrencyStock; } set { if (_hardCurrencyStock != value) { _hardCurrencyStock = value; notifyObservers(ObservableOptions.HardCurrency); } } }

		[fsIgnore]
		public bool SideMenuOpen { get; set; }

		[SerializeField]
		public double TapButtonTapped { get; set; }

		[SerializeField]
		private int _actionEventsPlayed;
		public int ActionEventsPlayed { get { return _actionEventsPlayed; } set { if (_actionEventsPlayed != value) { _actionEventsPlayed = value; notifyObservers(ObservableOptions.ActionEventsPlayed); } } }

		[fsIgnore]
		public Dictionary<int, RegionData> Regions { get; set; }
		[fsIgnore]
		public TutorialsData TutorialsData { get; set; }
		[fsIgnore]
		public LoadedScenesData LoadedScenesData { get; set; }

		[fsIgnore]
		private int _level;
		public int Level { get { return _level; } set { if (_level != value) { _level = value; notifyObservers(ObservableOptions.Level); } } }

		private double _townBuildCurrencyAmount;
		[SerializeField]
		public double TownBuildCurrencyAmount { get { return _townBuildCurrencyAmount; } set { if (_townBuildCurrencyAmount != value) { _townBuildCurrencyAmount = value; notifyObservers(ObservableOptions.TownBuildCurrencyAmount); } } }
		[fsIgnore]
		public ObjectSelectionData ObjectSelectionData { get; set; }
		[fsIgnore]
		public CameraSaveData CameraSaveData { get; set; }
		
		[fsIgnore]
		public TradeNetworkData TradeNetwork { get; set; }

		/// <summary>
		/// Starts from UserData.New; the migration constructor replaces it with the old save's user
		/// data, and the property exposes no setter.
		/// </summary>
		[SerializeField]
		private UserData _userData = ElleLin.UserData.New;
		/// <summary>
		/// Assignments that equal the field defaults, such as Level = 0 or HardCurrencyStock = 0 on
		/// a fresh object, send no notification because the setters skip unchanged values;
		/// _actionEventsPlayed is set directly on its field.
		/// </summary>
		public KingdomData()
		{
			TownBuildCurrencyAmount = 0;
			SideMenuOpen = false;
			HardCurrencyStock = 0;
			DateSinceLastSave = TimeSyncService.Instance.Now;
			TutorialsData = new TutorialsData();
			LoadedScenesData = new LoadedScenesData();
			Regions = new Dictionary<int, RegionData>();
			Level = 0;
			_actionEventsPlayed = 0;
			ObjectSelectionData = new ObjectSelectionData();
			CameraSaveData = new CameraSaveData();
			TradeNetwork = null;
			TapButtonTapped = 0;
		}

		/// <summary>
		/// Carries over the old save's values, then starts object selection and camera data fresh
		/// and leaves the trade network null.
		/// </summary>
		public KingdomData(ElleLin.KingdomData_v1.KingdomData formerData)
		{
			_userData = formerData.UserData;
			TownBuildCurrencyAmount = formerData.TownBuildCurrencyAmount;
			SideMenuOpen = formerData.SideMenuOpen;
			HardCurrencyStock = formerData.HardCurrencyStock;
			DateSinceLastSave = formerData.DateSinceLastSave;
			TutorialsData = formerData.TutorialsData;
			LoadedScenesData = formerData.LoadedScenesData;
			Regions = formerData.Regions;
			Level = formerData.Level;
			ActionEventsPlayed = formerData.ActionEventsPlayed;
			TapButtonTapped = formerData.TapButtonTapped;

			ObjectSelectionData = new ObjectSelectionData();
			CameraSaveData = new CameraSaveData();
			TradeNetwork = null;
		}

		/// <summary>
		/// Registers the four option names that the setters above notify under.
		/// </summary>
		protected override void initObserverOptions()
		{
			AddObservableOption(ObservableOptions.HardCurrency);
			AddObservableOption(ObservableOptions.Level);
			AddObservableOption(ObservableOptions.ActionEventsPlayed);
			AddObservableOption(ObservableOptions.TownBuildCurrencyAmount);
		}

		/// <summary>
		/// Dictionary.Add throws if a region with the same RegionID is already present.
		/// </summary>
		public void AddRegionData(RegionData data)
		{
			Regions.Add((int)data.RegionID, data);
		}
		public IEnumerable<RegionData> GetRegionDatas()
		{
			return Regions.Values;
		}

		/// <summary>
		/// Returns null when no region is stored under that ID, since TryGetValue leaves the out
		/// value at its default.
		/// </summary>
		public RegionData GetRegionDataOfType(RegionName regionContent)
		{
			RegionData regionData;
			Regions.TryGetValue((int)regionContent, out regionData);
			return regionData;
		}

		public RegionData GetRegionDataOfType(int regionID)
		{
			return GetRegionDataOfType((RegionName)regionID);
		}

		/// <summary>
		/// Checks regions in dictionary enumeration order and returns the first town whose key
		/// matches; returns null if no region has it.
		/// </summary>
		public TownData GetTownDataOfLocation(string iD)
		{
			foreach (var region in Regions.Values)
			{
				TownData tdata = region.Towns.ContainsKey(iD) ? region.Towns[iD] : null;
				if (tdata != null)
					return tdata;
			}
			return null;
		}

		/// <summary>
		/// Builds one flat list; for example, regions holding 2 and 3 towns give 5 entries, grouped
		/// in region enumeration order.
		/// </summary>
		public List<TownData> GetTownDatas()
		{
			List<TownData> result = new List<TownData>();
			foreach (RegionData regionData in Regions.Values)
			{
				result = result.Concat(regionData.GetTownDatas()).ToList();
			}
			return result;
		}

		public UserData UserData
		{
			get
			{
				return _userData;
			}
		}

	}
}
