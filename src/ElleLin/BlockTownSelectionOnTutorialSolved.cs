/*
 * Watches one tutorial's data and, once it reports being solved, blocks the blockable ID of the
 * configured town. The handler is attached in Start and detached in OnDestroy, so the serialized
 * view model and its tutorial data must exist for the component's whole lifetime.
 */
using System.ComponentModel;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class BlockTownSelectionOnTutorialSolved : MonoBehaviour
	{
		[SerializeField]
		TutorialViewModel	_viewModel;

		RegionTownViewModelBlockableService	_townViewModelBlockableService;
		BlockableService	_blockableService;

		[SerializeField]	string _townID;

		[Inject]
		void Construct(RegionTownViewModelBlockableService townViewModelBlockableService,
		               BlockableService blockableService)
		{
			_townViewModelBlockableService = townViewModelBlockableService;
			_blockableService = blockableService;
		}

		void Start()
		{
			_viewModel.TutorialData.PropertyChanged += onTutorialDataChange;
		}

		void OnDestroy()
		{
			_viewModel.TutorialData.PropertyChanged -= onTutorialDataChange;
		}

		void onTutorialDataChange(object obj, PropertyChangedEventArgs args)
		{
			// Every other property notification is ignored, and a change to unsolved does nothing,
			// so nothing here ever unblocks the town.
			if (args.PropertyName != TutorialData.ObservableOptions.SolvedChanged)
			{
				return;
			}

			bool solved = _viewModel.TutorialData.Solved;
			if (solved)
			{
				Block();
			}
		}

		private void Block()
		{
			_blockableService.SetBlockable(_townViewModelBlockableService.GetTownBlockableID(_townID), true);
		}

	}
}
