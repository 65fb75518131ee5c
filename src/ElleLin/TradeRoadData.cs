/*
 * Observable state of one directed road from a start town to an end town. Setting Enabled or
 * TradeBonus to a new value notifies observers registered under the matching option key; setting
 * an unchanged value notifies nothing. Both keys are registered in initObserverOptions, and the
 * towns are fixed at construction.
 */
using System.ComponentModel;
using CalraNex;

namespace ElleLin
{
	public class TradeRoadData : ObservableObject
	{
		private TownData _startTown;
		private TownData _endTown;
		private bool _roadEnabled;
		private float _tradeBonus;

		public PropertyChangedEventHandler CheckEnabledActionStartTown;
		public PropertyChangedEventHandler CheckEnabledActionEndTown;

		public TradeRoadData(TownData startTown, TownData endTown)
		{
			_startTown = startTown;
			_endTown = endTown;
		}

		protected override void initObserverOptions()
		{
			AddObservableOption(ObservableOptions.Enabled);
			AddObservableOption(ObservableOptions.TradeBonus);
		}

		public TownData StartTown => _startTown;

		public TownData EndTown => _endTown;

		public bool Enabled
		{
			get { return _roadEnabled; }
			set
			{
				if (_roadEnabled == value)
				{
					return;
				}

				_roadEnabled = value;
				notifyObservers(ObservableOptions.Enabled);
			}
		}

		public float TradeBonus
		{
			get { return _tradeBonus; }
			set
			{
				// Exact float comparison: any difference, however small, counts as a change and
				// notifies.
				if (_tradeBonus == value)
				{
					return;
				}

				_tradeBonus = value;
				notifyObservers(ObservableOptions.TradeBonus);
			}
		}

		public class ObservableOptions
		{
			public static readonly string Enabled = "enabled";
			public static readonly string TradeBonus = "tradeBonus";
		}
	}
}
