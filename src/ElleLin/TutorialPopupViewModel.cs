/*
 * Base for tutorial popups that holds the inspector-linked tutorial view model. closePopup marks
 * that tutorial solved with TutorialService, asks the view model to close, and then raises
 * OnClosing.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public abstract class TutorialPopupViewModel : MonoBehaviour
	{
		public event Action OnClosing;

		
		[SerializeField] private TutorialViewModel _tutorialViewModel;

		private TutorialService _tutorialService;
		

		public TutorialViewModel Tutorial
		{
			get { return _tutorialViewModel; }
		}
		

		[Inject]
		private void Construct(TutorialService tutorialService)
		{
			_tutorialService = tutorialService;
		}

		protected void closePopup()
		{
			// The tutorial is marked solved before the close request, so OnClosing listeners run
			// after both steps.
			_tutorialService.SolveTutorial(_tutorialViewModel.TutorialData);
			_tutorialViewModel.TryToClose();

			if (OnClosing != null)
			{
				OnClosing.Invoke();
			}
		}
	}
}
