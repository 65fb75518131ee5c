/*
 * Base for popups that spend a manager use limited by VIP level. Subclasses provide construction
 * data holding the spent-use count and the submit action. Each frame the popup compares the VIP
 * allowance for its usage type with the uses already spent. It then shows either the free use
 * button or a diamond purchase button priced for the overrun. Using and buying both run the submit
 * action and close the popup, while closing raises cancel first.
 */
using System;
using Teldator.Config;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
	public abstract class UseManagerPopup : DoozyUIPopupViewModel
	{
		public class ConstructionData
		{
			public ConstructionData(ManagerUseData useData, Action submitAction)
			{
				UseData = useData;
				SubmitAction = submitAction;
			}
			public ManagerUseData UseData { get; private set; }
			public Action SubmitAction { get; private set; }
		}
		
		
		protected LocalisationService _localisationService;
		private VIPService _vIPService;
		private ConfigService _configService;


		[SerializeField] private TextMeshProUGUI _usesText;
		[SerializeField] private Button _VIPInfoButton;
		[SerializeField] private DoozyUIAnimatedButton _useButton;
		[SerializeField] private AnimatedButton _closeButton;
		[SerializeField] private string _usesTextTranslationID;
		[SerializeField] private UsageType _usageType;
		[SerializeField] private DiamondCostsButton _buyManagerUseButton;


		protected abstract UseManagerPopup.ConstructionData getConstructionData();
		
		/// <summary>
		/// Calls the subclass on every access, so it always works with the subclass's current data
		/// object.
		/// </summary>
		private UseManagerPopup.ConstructionData ConstructionDataProp
		{
			get { return getConstructionData(); }
		}
		public UsageType UsageType { get { return _usageType; } } 


		[Inject]
		private void Construct(LocalisationService localisationService, VIPService vIPService, ConfigService configService)
		{
			_localisationService = localisationService;
			_vIPService = vIPService;
			_configService = configService;
		}

		protected override void Start()
		{
			base.Start();
			_closeButton.Button.onClick.AddListener(onClose);
			_useButton.Button.onClick.AddListener(onSubmit);
			_buyManagerUseButton.OnBuySucessful += onBuy;
			initLocalisation();
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			_buyManagerUseButton.OnBuySucessful -= onBuy;
		}

		private void LateUpdate()
		{
			// Runs every frame, so the button choice follows any change in VIP level or spent
			// uses.
			checkButtons();
		}

		private void checkButtons()
		{
			// For example, an allowance of 5 with 3 spent leaves 2 and shows the use button. With
			// 7 spent the result is -2, and the buy button is priced at ManagerUsesCosts(2).
			// Exactly 0 remaining also shows the buy button, priced at ManagerUsesCosts(0).
			int remainingRoutines = _vIPService.GetUses(_usageType) - ConstructionDataProp.UseData.Uses;

			if (remainingRoutines > 0)
			{
				_useButton.gameObject.SetActive(true);
				_buyManagerUseButton.gameObject.SetActive(false);
				_useButton.UiButton.EnableButton();
			}
			else
			{
				_useButton.gameObject.SetActive(false);
				_buyManagerUseButton.gameObject.SetActive(true);
				_buyManagerUseButton.Costs = _configService.ManagerUsesCosts(Math.Abs(remainingRoutines));
			}
		}

		private void initLocalisation()
		{
			if (!_localisationService.IsReady)
			{
				_localisationService.AddOnLangageLoadedAction(onLocalizerReady);
			}
			else
			{
				localize();
			}
		}

		protected virtual void localize()
		{
			// Clamped at zero so the text never shows a negative count. The template receives the
			// VIP level as {0} and the remaining uses as {1}.
			int uses = Math.Max(_vIPService.GetUses(_usageType) - ConstructionDataProp.UseData.Uses, 0);
			string text = string.Format(_localisationService.Localize(_usesTextTranslationID), _vIPService.Level, uses);
			_usesText.text = text;
		}

		private void onLocalizerReady()
		{
			// Unsubscribes itself, so the deferred localize runs only once.
			_localisationService.RemoveOnLanguageLoadedAction(onLocalizerReady);
			localize();
		}

		protected virtual void onBuy()
		{
			// A purchased use goes straight through the normal submit path.
			onSubmit();
		}

		protected virtual void onSubmit()
		{
			ConstructionDataProp.SubmitAction.Invoke();
			StartOutAnimation();
		}
		
		protected virtual void onClose()
		{
			// Cancel handlers run before the out animation.
			invokeOnCancel();
			StartOutAnimation();
		}
	}
}
