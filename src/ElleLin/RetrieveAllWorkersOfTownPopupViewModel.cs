/*
 * Power-up popup whose description states how many workers will be retrieved from a town. Its
 * construction data extends the power-up data with that count. The description is filled in Start
 * and again on every localize pass, and each time the count is substituted into a format string.
 */
using System;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class RetrieveAllWorkersOfTownPopupViewModel : UsePowerUpPopup
	{
		public new class Factory : PlaceholderFactory<ConstructionData, RetrieveAllWorkersOfTownPopupViewModel>{}
		
		public new class ConstructionData : UsePowerUpPopup.ConstructionData
		{
			/// <summary>
			/// Passes false as the base's fourth argument, which is the flag TimeWarpPopup forwards
			/// under the name closeOnShopLoad.
			/// </summary>
			public ConstructionData(ManagerUseData useData, Action submitAction, double diamondCosts, double workersToRetrain) : base(useData, submitAction, diamondCosts, false)
			{
				WorkersToRetrain = workersToRetrain;
			}

			public double WorkersToRetrain { get; private set; }
		}
		
		
		private RetrieveAllWorkersOfTownPopupViewModel.ConstructionData _constructionData;

		
		[SerializeField] private TextMeshProUGUI _descriptionText;
		
		private readonly string _descriptionLocalisationID = "popup.retrieveWorkers";
		


		[Inject]
		private void Construct(RetrieveAllWorkersOfTownPopupViewModel.ConstructionData data)
		{
			_constructionData = data;
		}
		
		protected override void Start()
		{
			base.Start();
			setupDescription();
		}
		
		private void setupDescription()
		{
			// Uses the label's current text as the format string, so "{0} workers" with 12 becomes
			// "12 workers".
			_descriptionText.text = string.Format(_descriptionText.text, _constructionData.WorkersToRetrain);
		}
		
		public override string GetIdentifier()
		{
			throw new NotSupportedException();
		}
		
		protected override UsePowerUpPopup.ConstructionData getConstructionData()
		{
			return _constructionData;
		}

		protected override void localize()
		{
			base.localize();
			// Replaces the label with the localized template for the fixed key, formatted with the
			// worker count.
			_descriptionText.text = string.Format(_localisationService.Localize(_descriptionLocalisationID), _constructionData.WorkersToRetrain);
		}
	}
}
