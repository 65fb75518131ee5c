/*
 * Popup that sells a manager unlock for diamonds. The costs button takes its price from the
 * construction data, and a successful purchase runs the submit action and then closes the popup.
 * The inspector option sets both the identifier and the exposed Type. Opening and closing are
 * broadcast as UnlockManagerPopupOpen with true and with false.
 */
using System;
using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class UnlockManagerPopup : DoozyUIPopupViewModel
	{
		public new class Factory : Zenject.PlaceholderFactory<string, ConstructionData, UnlockManagerPopup>
		{
		}
		
		public enum ConstructionOption
		{
			Unset,
			UnlockDistributeWorkers,
			UnlockMultiBuild
		}
		
		public class ConstructionData
		{
			public ConstructionData(Action submitAction, double diamondCosts)
			{
				SubmitAction = submitAction;
				DiamondCosts = diamondCosts;
			}

			public Action SubmitAction { get; private set; }
			public double DiamondCosts { get; private set; }
		}

		private MessagingService _messager;

		
		[SerializeField] private DiamondCostsButton _costsButton;
		[SerializeField] private AnimatedButton _closeButton;
		[SerializeField] private UnlockManagerPopup.ConstructionOption _type;
		
		
		public ConstructionOption Type { get { return _type; } }
		
		private UnlockManagerPopup.ConstructionData _constructionData;


		[Inject]
		private void Construct(UnlockManagerPopup.ConstructionData data, MessagingService messager)
		{
			_constructionData = data;
			_messager = messager;
		}

		protected override void Start()
		{
			base.Start();
			// The price is used as given, without the rounding that the build-time popup applies.
			_costsButton.Costs = _constructionData.DiamondCosts;
			_costsButton.OnBuySucessful += doSubmit;
			_closeButton.OnClick += StartOutAnimation;
			_messager.Broadcast<bool>(TownEvents.UnlockManagerPopupOpen.ToString(), true);
		}

		protected override void OnDestroy()
		{
			// Handlers are removed and the closing broadcast is sent before the base teardown
			// runs, the reverse of the order in Start.
			_costsButton.OnBuySucessful -= doSubmit;
			_closeButton.OnClick -= StartOutAnimation;
			_messager.Broadcast<bool>(TownEvents.UnlockManagerPopupOpen.ToString(), false);
			base.OnDestroy();
		}
		
		protected void doSubmit()
		{
			// The submit action runs before the out animation.
			_constructionData.SubmitAction.Invoke();
			StartOutAnimation();
		}

		public override string GetIdentifier()
		{
			return _type.ToString();
		}

		protected override Action getBackAction()
		{
			return StartOutAnimation;
		}
	}
}
