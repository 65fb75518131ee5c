/*
 * Power-up popup that previews what a time warp yields. The money and glory amounts, the
 * description and the earnings text all come from the construction data. Start broadcasts
 * ItemSelected with true and OnDestroy broadcasts it with false for the same item type, so
 * listeners receive a matched pair. The inspector option, Town or Region, becomes the identifier.
 */
using System;
using CalraNex;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class TimeWarpPopup : UsePowerUpPopup
	{
		public new class Factory : Zenject.PlaceholderFactory<string, ConstructionData, TimeWarpPopup>
		{
		}

		public new class ConstructionData : UsePowerUpPopup.ConstructionData
		{
			public ConstructionData(InventoryItemType itemType, ManagerUseData useData, Action submitAction, double diamondCosts, string descriptionText, 
				double earnedMoney, double earnedGlory, float durationInHours, string earningsText, bool closeOnShopLoad) : base(useData, submitAction, diamondCosts, closeOnShopLoad)
			{
				ItemType = itemType;
				DescriptionText = descriptionText;
				EarnedMoney = earnedMoney;
				EarnedGlory = earnedGlory;
				DurationInHours = durationInHours;
				EarningsText = earningsText;
			}

			public InventoryItemType ItemType { get; private set; }
			public string DescriptionText { get; private set; }
			public double EarnedMoney { get; private set; }
			public double EarnedGlory { get; private set; }
			public float DurationInHours { get; private set; }
			public string EarningsText { get; private set; }
		}

		public enum ConstructionOption
		{
			Unset,
			Town,
			Region
		}


		/// <summary>
		/// Protected, unlike the other fields, so subclasses can read the injected data.
		/// </summary>
		protected ConstructionData _constructionData;
		private CurrencyFormattingService _currencyFormattingService;
		private MessagingService _messager;
		

		[SerializeField] private ConstructionOption _constructionID;
		[SerializeField] private TextMeshProUGUI _moneyAmountText;
		[SerializeField] private TextMeshProUGUI _gloryAmountText;
		[SerializeField] private TextMeshProUGUI _descriptionText;
		[SerializeField] private TextMeshProUGUI _earningsText;
		
		/// <summary>
		/// Digit count passed to FormatCurrency for the money amount; the inspector limits it to 3
		/// through 10.
		/// </summary>
		[SerializeField, Range(3, 10)] private int _displayDigitsMoney = 3;
		[SerializeField, Range(3, 10)] private int _displayDigitsGlory = 3;


		[Inject]
		private void Construct(ConstructionData data, CurrencyFormattingService currencyFormattingService, MessagingService messager)
		{
			_constructionData = data;
			_currencyFormattingService = currencyFormattingService;
			_messager = messager;
		}

		protected override void Start()
		{
			base.Start();
			setEarnedText();
			_descriptionText.text = _constructionData.DescriptionText;
			_earningsText.text =_constructionData.EarningsText;
			// Paired with the false broadcast in OnDestroy for the same item type.
			_messager.Broadcast<InventoryItemType, bool>(GeneralEvents.ItemSelected.ToString(), _constructionData.ItemType, true);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			_messager.Broadcast<InventoryItemType, bool>(GeneralEvents.ItemSelected.ToString(), _constructionData.ItemType, false);
		}

		private void setEarnedText()
		{
			// Only the formatted string of each result is used.
			CurrencyFormattingService.FormattingResult moneyResult = _currencyFormattingService.FormatCurrency(_constructionData.EarnedMoney, _displayDigitsMoney);
			_moneyAmountText.text = moneyResult.FormattedNumberString;
			
			CurrencyFormattingService.FormattingResult gloryResult = _currencyFormattingService.FormatCurrency(_constructionData.EarnedGlory, _displayDigitsGlory);
			_gloryAmountText.text = gloryResult.FormattedNumberString;
		}

		protected override UsePowerUpPopup.ConstructionData getConstructionData()
		{
			return _constructionData;
		}

		public override string GetIdentifier()
		{
			// Returns the option's name, "Town" or "Region"; an option left at Unset returns
			// "Unset".
			return _constructionID.ToString();
		}
	}
}
