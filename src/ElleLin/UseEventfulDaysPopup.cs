/*
 * Power-up popup that shows a description from its construction data. It shows a go-to-town panel
 * only when the power-up is not being used inside a town.
 */
using System;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class UseEventfulDaysPopup : UsePowerUpPopup
	{
		public new class Factory : Zenject.PlaceholderFactory<ConstructionData, UseEventfulDaysPopup>
		{
		}
		public new class ConstructionData : UsePowerUpPopup.ConstructionData
		{
			public ConstructionData(ManagerUseData useData, Action submitAction, double diamondCosts, string descriptionText, bool usingInTown) 
				: base(useData, submitAction, diamondCosts, true)
			{
				DescriptionText = descriptionText;
				UsingInTown = usingInTown;
			}

			public string DescriptionText { get; private set; }
			public bool UsingInTown { get; private set; }
		}

		
		private UseEventfulDaysPopup.ConstructionData _constructionData;

		
		[SerializeField] private TextMeshProUGUI _descriptionText;
		[SerializeField] private RectTransform _goToTownTextPanel;
		
		
		[Inject]
		private void Construct(ConstructionData constructionData)
		{
			_constructionData = constructionData;
		}

		protected override void Start()
		{
			base.Start();
			_descriptionText.text = _constructionData.DescriptionText;
			// UsingInTown set to true hides the panel; false shows it.
			_goToTownTextPanel.gameObject.SetActive(!_constructionData.UsingInTown);
		}

		public override string GetIdentifier()
		{
			// Calling this always throws.
			throw new NotSupportedException();
		}

		protected override UsePowerUpPopup.ConstructionData getConstructionData()
		{
			return _constructionData;
		}
	}
}
