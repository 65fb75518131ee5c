/*
 * Shows an action event offer: the product icon and name, the bonus percentage, the event duration
 * and a start button, plus either an ad button or a diamond purchase that grants the ad bonus.
 * Zenject injects the event data and the services through Construct before Start runs. Start hooks
 * up the buttons, looks up the producer template for the event's target and then builds the view,
 * because the icon and texts depend on that template. Watching an ad or buying with diamonds sets
 * AdBonus on the shared ActionEvent and refreshes the view. Starting begins the event after a
 * delay, and closing requeues it.
 */
using System;
using System.Collections;
using CalraNex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
	public class ActionEventPopupView : DoozyUIPopupViewModel
	{
		private const string _descriptionTextLocalisationID = "popup.actionEvent";
		private const string _videoAdBonusTextLocalisationID = "actionEventVideoAd";
		private const string _noVideoAdBonusTextLocalisationID = "popup.actionEventNoVideoAd";
		private const string _videoAdAlertBonusTextID = "popup.videoAdAlert.bonusText.actionEvent";
		private const string _novideoAdAlertBonusTextID = "popup.noVideoAdAlert.bonusText.actionEvent";
		private const string _getAdBonusTextID = "popup.videoAdAlert.getAdBonusText";

		/// <summary>
		/// Zenject factory that builds the popup from a ConstructionData, which is then passed to
		/// Construct.
		/// </summary>
		public class Factory : PlaceholderFactory<ConstructionData, ActionEventPopupView> {}
		public class ConstructionData
		{
			public ConstructionData(ActionEvent actionEventsData)
			{
				ActionEventsData = actionEventsData;
			}

			public ActionEvent ActionEventsData { get; private set; }
		}

		private AsyncProcessor asyncProcessor;
		private ConstructionData _data;
		private ActionEventsService _actionEventsService;
		private TimeFormattingService _timeFormatter;
		private ProducerTemplateRepository _producerTemplateRepository;
		private ProductTemplates _productTemplates;
		private LocalisationService _localisationService;
		private ApplicationSettings _applicationSettings;
		private Teldator.Config.ConfigService _configService;
		private PremiumTimeService _premiumTimeService;

		[SerializeField] private RectTransform _adButtonPanel;
		[SerializeField] private AdButton _adButton;
		[SerializeField] private DiamondCostsButton _diamondCostsButton;
		
		[SerializeField] private AnimatedButton _startButton;
		[SerializeField] private AnimatedButton _closeButton;
		[SerializeField] private Image _resourceImage;
		[SerializeField] private TextMeshProUGUI _desciptionText;
		[SerializeField] private TextMeshProUGUI _videoAdBonusText;
		[SerializeField] private TextMeshProUGUI _getAdBonusText;
		[SerializeField] private TextMeshProUGUI _timerText;
		[SerializeField] private RectTransform _videoAdTextPanel;

		private ProducerTemplate _producerTemplate;

		[Inject]
		private void Construct
		(
			ConstructionData data,
			ActionEventsService actionEventsService,
			TimeFormattingService timeFormatter,
			ProducerTemplateRepository producerTemplateRepository,
			ProductTemplates products,
			LocalisationService localisationService,
			AsyncProcessor asyncProcessor,
			ApplicationSettings applicationSettings,
			Teldator.Config.ConfigService configService,
			PremiumTimeService premiumTimeService
		)
		{
			this._actionEventsService = actionEventsService;
			this._data = data;
			this._timeFormatter = timeFormatter;
			this._producerTemplateRepository = producerTemplateRepository;
			this._productTemplates = products;
			this._localisationService = localisationService;
			this.asyncProcessor = asyncProcessor;
			this._applicationSettings = applicationSettings;
			this._configService = configService;
			this._premiumTimeService = premiumTimeService;
		}

		protected override void Start()
		{
			base.Start();
			_closeButton.Button.onClick.AddListener(handleCloseButtonPressed);
			_startButton.Button.onClick.AddListener(startEvent);
			// This has to run before initView, because initView and localize read this template's
			// output product. The lookup key is the producer type ID of the event target.
			_producerTemplate = _producerTemplateRepository.GetTemplateOfLocation(_data.ActionEventsData.Target.ProducerTypeID);
			initView();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Removes the handler added in initButtons, so the diamond button stops calling back
			// into this destroyed popup.
			_diamondCostsButton.OnBuySucessful -= handleAdWatched;
		}

		private void initView()
		{
			initButtons();
			initLocalisation();
			// The dictionary indexer throws if the output product has no template entry; localize
			// does the same lookup.
			_resourceImage.sprite = _productTemplates.Templates.dictionary[_producerTemplate.OutputProduct].ProductIcon;
			updateView();
		}

		private void initLocalisation()
		{
			// If the language is not loaded yet, localize waits for the loaded callback. That
			// callback unsubscribes itself first, so it runs only once.
			if (_localisationService.IsReady) {
				localize();
			} else {
				_localisationService.AddOnLangageLoadedAction(onLocalizerReady);
			}
		}

		private void onLocalizerReady()
		{
			_localisationService.RemoveOnLanguageLoadedAction(onLocalizerReady);
			localize();
		}

		private void localize()
		{
			string productNameLocalisationKey = _productTemplates.Templates.dictionary[_producerTemplate.OutputProduct].NameLocalisationKey;
			_desciptionText.text = string.Format(_localisationService.Localize(_descriptionTextLocalisationID), _localisationService.Localize(productNameLocalisationKey));
			// The key is chosen by UseAds, matching which purchase route updateButtons shows.
			_videoAdBonusText.text = string.Format(_localisationService.Localize(_applicationSettings.UseAds ? _videoAdBonusTextLocalisationID : _noVideoAdBonusTextLocalisationID), formatAdBonus());
			_getAdBonusText.text = string.Format(_localisationService.Localize(_getAdBonusTextID), formatAdBonus());
		}

		private string formatAdBonus()
		{
			// Turns the duration factor into a percent gain, and the int cast drops any fraction.
			// A factor of 1.5 gives 0.5 * 100 = 50 and the text "+50%"; a factor of 1.25 gives
			// "+25%".
			int bonus = (int)((_data.ActionEventsData.BonusDurationFactor - 1) * 100);
			return string.Format("+{0}%", bonus.ToString());
		}

		private void initButtons()
		{
			_diamondCostsButton.OnBuySucessful += handleAdWatched;
			// The price is zero while the premium bonus is active and the configured
			// extra-duration price otherwise. It is set once here.
			_diamondCostsButton.Costs = _premiumTimeService.IsBonusActive ? 0 : _configService.EventsDiamondsCostsForAdditionalDuration;
			// Ad success and diamond purchase both end in handleAdWatched, so either route grants
			// the same bonus.
			_adButton.AddAdActions(handleAdWatched, handleAdCanceled);
			updateButtons();
		}

		private void updateButtons()
		{
			// Only one purchase route is shown: the ad panel when ads are used, the diamond button
			// otherwise. Neither is shown once AdBonus is already set.
			if (_applicationSettings.UseAds) {
				_adButtonPanel.gameObject.SetActive(!_data.ActionEventsData.AdBonus);
				_diamondCostsButton.gameObject.SetActive(false);
			} else {
				_adButtonPanel.gameObject.SetActive(false);
				_diamondCostsButton.gameObject.SetActive(!_data.ActionEventsData.AdBonus);
			}
		}

		protected override Action getBackAction()
		{
			return handleCloseButtonPressed;
		}

		private IEnumerator startEventDelayed(float delay)
		{
			// Moves to the event's producer first and waits the delay before starting the event.
			// The coroutine runs on asyncProcessor, not on this popup, which is destroyed when its
			// out animation ends.
			_actionEventsService.GoToEventProducer();
			yield return new WaitForSeconds(delay);
			_actionEventsService.StartEvent();
		}

		private void startEvent()
		{
			asyncProcessor.StartCoroutine(startEventDelayed(1.0f));
			StartOutAnimation();
		}

		private void handleAdWatched()
		{
			// This writes to the shared ActionEvent, so the bonus stays on the event data after
			// this popup closes. updateView then hides the purchase routes and the bonus text
			// panel.
			_data.ActionEventsData.AdBonus = true;
			updateView();
		}

		private void handleAdCanceled()
		{
		}

		private void handleCloseButtonPressed()
		{
			// Closing, and the back action that returns this handler, puts the event back in the
			// queue instead of starting it.
			_actionEventsService.RequeueEvent();
			StartOutAnimation();
		}

		private void updateView()
		{
			updateButtons();
			_videoAdTextPanel.gameObject.SetActive(!_data.ActionEventsData.AdBonus);
			_timerText.text = _timeFormatter.FormatTime(_data.ActionEventsData.Duration, false);
			updateButtons();
		}
	}
}
