/*
 * Unity component that keeps town clutter in step with the injected TownData's level. In Start it
 * subscribes to the TownLevel option, then applies the current level once through
 * InitViewModelForTownLevel; later level changes call OnTownLevelChange with the new level, and
 * OnDestroy unsubscribes. Zenject must call Construct before Start, since both steps read
 * _townData.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public abstract class TownClutterObjectViewModel : MonoBehaviour
	{
		protected TownData _townData;

		public abstract void InitViewModelForTownLevel(int townLevel);

		public abstract void OnTownLevelChange(int level);

		[Inject]
		public void Construct(TownData townData)
		{
			_townData = townData;
		}

		protected virtual void Start()
		{
			initObserver();
			initViewModel();
		}

		private void initObserver()
		{
			_townData.addObserver(TownData.ObservableOptions.TownLevel, onTownLevelChange);
		}

		private void initViewModel()
		{
			InitViewModelForTownLevel(_townData.Level);
		}

		protected virtual void OnDestroy()
		{
			removeObserver();
		}

		private void removeObserver()
		{
			_townData.removeObserver(TownData.ObservableOptions.TownLevel, onTownLevelChange);
		}

		private void onTownLevelChange()
		{
			OnTownLevelChange(_townData.Level);
		}
	}
}
