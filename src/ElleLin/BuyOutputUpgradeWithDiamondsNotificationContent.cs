/*
 * Shows the diamond price for warping time until the producer's upgrade becomes affordable, next
 * to a countdown of the time left. The base class calls updateView on enable. That method works
 * out the remaining time when a time warp is possible, prices it, and restarts a once-a-second
 * tick coroutine on the shared async processor. Town money changes recompute the time and close
 * the content once the town can pay the cost outright. A successful diamond purchase runs the time
 * warp and closes the content.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class BuyOutputUpgradeWithDiamondsNotificationContent : BuyProducerUpgradeWithDiamondsNotificationContent
	{
		CurrencyExchangeService _currencyExchangeService;
		BuyProducerUpgradeService _buyProducerUpgradeService;

		TimeWarpService _timeWarpService;
		TimeFormattingService _timeFormattingService;

		/// <summary>
		/// The countdown coroutine runs on this processor, not on this component, so only the
		/// processor can stop it.
		/// </summary>
		CalraNex.AsyncProcessor _processor;

		[SerializeField] TextMeshProUGUI _textTimer;
		[SerializeField] RectTransform _timeWarpPossibleUI;
		[SerializeField] RectTransform _timeWarpImpossibleUI;

		/// <summary>
		/// Seconds left until the upgrade is affordable. tick decrements it and the diamond price
		/// is computed from it.
		/// </summary>
		double _time;
		Coroutine _routine;

		[Inject]
		void Construct(TimeWarpService timeWarpService, TimeFormattingService timeFormattingService, CurrencyExchangeService currencyExchangeService, BuyProducerUpgradeService buyProducerUpgradeService, CalraNex.AsyncProcessor processor)
		{
			_timeWarpService = timeWarpService;
			_timeFormattingService = timeFormattingService;

			_currencyExchangeService = currencyExchangeService;
			_buyProducerUpgradeService = buyProducerUpgradeService;

			_processor = processor;
		}

		protected virtual void Start()
		{
			// The subscription is made in Start and removed in OnDestroy, so it stays active while
			// the object is disabled.
			_buyButton.OnBuySucessful += onBuy;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (_routine != null)
			{
				// Disabling this object does not stop a coroutine owned by the processor, so it
				// has to be stopped here.
				_processor.StopCoroutine(_routine);
			}
		}

		protected void OnDestroy()
		{
			_buyButton.OnBuySucessful -= onBuy;
		}

		protected override void initObserver()
		{
			base.initObserver();
			_constructionData.ProducerData.DataParent.addObserver(TownData.ObservableOptions.MoneyAdded, onTownMoneyChanged);
			_constructionData.ProducerData.DataParent.addObserver(TownData.ObservableOptions.MoneySpent, onTownMoneyChanged);
		}

		protected override void removeObserver()
		{
			base.removeObserver();
			_constructionData.ProducerData.DataParent.removeObserver(TownData.ObservableOptions.MoneyAdded, onTownMoneyChanged);
			_constructionData.ProducerData.DataParent.removeObserver(TownData.ObservableOptions.MoneySpent, onTownMoneyChanged);
		}

		protected void onBuy()
		{
			_buyProducerUpgradeService.TimeWarpTillUpgradePossible(_constructionData.ProducerData);
			CloseContent.Invoke();
		}

		private void onTownMoneyChanged()
		{
			// With 500 money against a cost of 400 the content closes, but the time and price
			// below are still recalculated.
			if (_constructionData.ProducerData.DataParent.GetCurrency(SoftCurrency.Money) >= _constructionData.ProducerData.CurrentProducerCosts)
			{
				CloseContent.Invoke();
			}
			var producerData = _constructionData.ProducerData;
			_time = _timeWarpService.CalculateTime(producerData.DataParent, producerData);
			updateDiamondCostsButton();
		}

		void setTime(float time)
		{
			_textTimer.text = _timeFormattingService.FormatTime(time, true);
		}

		IEnumerator tick()
		{
			// Starting from 2.5, the loop shows 2.5, 1.5 and 0.5, then exits; the label and price
			// keep the values from the last pass.
			while (_time > 0f)
			{
				setTime((float)_time);
				updateDiamondCostsButton();
				_time -= 1f;
				yield return new WaitForSeconds(1f);
			}
		}

		protected void updateDiamondCostsButton()
		{
			_buyButton.Costs = _currencyExchangeService.CalculateDiamondCostsForTimeWarpTime(_time);
		}

		protected override void updateView()
		{
			// Stops a running countdown so that a repeated updateView from UpdateData does not
			// leave two coroutines decrementing _time.
			if (_routine != null)
			{
				_processor.StopCoroutine(_routine);
			}
			var producerData = _constructionData.ProducerData;
			var timeWarpPossible = _timeWarpService.CanTimeWarp(producerData.DataParent);
			_timeWarpPossibleUI.gameObject.SetActive(timeWarpPossible);
			_timeWarpImpossibleUI.gameObject.SetActive(!timeWarpPossible);
			// Resetting to zero means that when no warp is possible, the price is computed for
			// zero time and tick exits at once.
			_time = 0d;
			if (timeWarpPossible)
			{
				_time = _timeWarpService.CalculateTime(producerData.DataParent, producerData);
			}
			updateDiamondCostsButton();
			// The price is set before the coroutine starts, so the button is correct even before
			// the first tick.
			_routine = _processor.StartCoroutine(tick());
		}

		public class Factory : PlaceholderFactory<ConstructionData, BuyOutputUpgradeWithDiamondsNotificationContent>
		{
		}

		public class ConstructionData : BuyProducerUpgradeWithDiamondsNotificationContent.ConstructionData
		{
		}
	}
}
