/*
 * Runs the build-mill tutorial popup: a camera move before the popup and a money top-up after it.
 * On injection it resolves the town, snapshots whether the tutorial ran before, listens for the
 * popup closing when effects apply, and records the advisor's screen position after the UI
 * animates in. On a first run, Start waits an offset, clears the selection and focuses the camera.
 * Closing the popup plays money particles, then tops the town's money up to the producer's build
 * cost. On focus loss or quit, pending coroutines are stopped and their end steps run at once; the
 * flags keep each step from running twice.
 */
using System.Collections;
using System.Collections.Generic;
using DoozyUI;
using Teldator.Config;
using CalraNex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
	public class BuildMillPopupTutorialViewModel : MonoBehaviour
	{
		#region dependency
		KingdomDataRepository				_repository;
		SoftCurrencyService					_softCurrencyService;
		UIParticleAnimationDataCreationService	_particleAnimationDataCreator;
		UIParticleAnimationsDataRepository	_uIParticleAnimationsDataRepository;
		UIActionsRepository					_actionsRepository;
		AsyncProcessor						_asyncProcessor;
		ScreenPositionsRepository			_screenPositions;
		CameraFocusPointsRepository			_cameraFocusPointsRepoository;
		ObjectSelectionService				_objectSelectionService;
		BlockableService					_blockableService;
		ProducerViewModelBlockableService	_producerViewModelBlockableService;

        ConfigService configService;
        #endregion

		[SerializeField]		TutorialViewModel	_tutorialViewModel;
		[SerializeField]		TutorialPopupViewModel		_popupViewModel;
		[SerializeField]		UIElement			_uIElement;
		[SerializeField]		Image				_advisorImage;

		[SerializeField]	RegionName						_region;
		[SerializeField]	string							_townID;
		[SerializeField]	float							_zoomOutTimeOffset;
		[SerializeField]	CameraFocusPointID				_focusPointID;
		[SerializeField]	float							_scrollTime = 0.75f;
		[SerializeField]	float							_zoomTime = 0.75f;
		[SerializeField]	float							_currencyAnimationTimeInSeconds = 1.0f;
		[SerializeField]	UIParticleAnimationTemplate		_moneyAnimationTemplate;
		[SerializeField]	float							_moneyParticlesAmount = 10.0f;

		[SerializeField]	ProducerType					_producerToBuildID;

		private TownData			_townData;
		private ICameraFocusable	_focusPoint;

		private readonly ProducerType _farmID = ProducerType.FarmTutorial;

		/// <summary>
		/// Snapshot taken at injection time, so a change to the tutorial's state later in this
		/// object's life does not re-enable the camera zoom.
		/// </summary>
		private bool _invokedBefore;
		/// <summary>
		/// Set by doZoom, and checked so ensureTutorialState never zooms a second time.
		/// </summary>
		private bool _targetCameraSettingsSet;
		private bool _currencyAdded;
		/// <summary>
		/// Set as soon as the popup closes, before the money coroutine finishes, so
		/// ensureTutorialState can tell a pending top-up from one that was never started.
		/// </summary>
		private bool _onCloseCalled;

		private Coroutine	_addCurrencyRoutine;
		private Coroutine	_moveCameraRoutine;

		[Inject]
		private void Construct(UIParticleAnimationsDataRepository uIParticleAnimationsDataRepository,
							   KingdomDataRepository repository,
			                   SoftCurrencyService softCurrencyService,
							   UIParticleAnimationDataCreationService particleAnimationDataCreator,
							   UIActionsRepository actionsRepository,
							   AsyncProcessor asyncProcessor,
							   ScreenPositionsRepository screenPositions,
							   CameraFocusPointsRepository cameraFocusPointsRepository,
							   ProducerTemplateRepository producerTemplateRepository,
							   ObjectSelectionService selectionService,
							   BlockableService blockableService,
							   ProducerViewModelBlockableService producerViewModelBlockableService,
							    Teldator.Config.ConfigService configService)
		{
			_uIParticleAnimationsDataRepository = uIParticleAnimationsDataRepository;
			_repository = repository;
			_softCurrencyService = softCurrencyService;
			_particleAnimationDataCreator = particleAnimationDataCreator;
			_actionsRepository = actionsRepository;
			_asyncProcessor = asyncProcessor;
			_screenPositions = screenPositions;
			_cameraFocusPointsRepoository = cameraFocusPointsRepository;
			_objectSelectionService = selectionService;
			_blockableService = blockableService;
			_producerViewModelBlockableService = producerViewModelBlockableService;

			// The serialized _region and _townID are read here during injection, so they must be
			// set in the scene before the container injects this component.
			_townData = _repository.Data.GetRegionDataOfType(_region).GetTownDataOfLocation(_townID);

			_invokedBefore = _tutorialViewModel.TutorialData.InvokedBefore;

			if (_tutorialViewModel.ApplyTutorialEffects)
			{
				// Without tutorial effects OnClose is never subscribed, so no money animation
				// plays and no currency is added.
				_popupViewModel.OnClosing += OnClose;
			}

			// Fires each time the element's in-animations finish, so the advisor position is
			// stored again on every showing.
			_uIElement.OnInAnimationsFinish.AddListener(setAdvisorPosition);
            this.configService = configService;
        }

		private void Start()
		{
			if (_tutorialViewModel.ApplyTutorialEffects && !_invokedBefore)
			{
				// Started on the shared AsyncProcessor rather than this component, so it is also
				// stopped through that processor.
				_moveCameraRoutine = _asyncProcessor.StartCoroutine(ZoomOut());
			}
		}

		private void OnApplicationQuit()
		{
			ensureTutorialState();
		}

		/// <summary>
		/// Losing focus finishes the tutorial steps just as quitting does; regaining focus does
		/// nothing.
		/// </summary>
		private void OnApplicationFocus(bool focus)
		{
			if (focus)
				return;
			
			ensureTutorialState();
		}

		private void ensureTutorialState()
		{
			// True only after the popup closed but before SpawnMoney reached doAddCurrency;
			// stopping the coroutine first keeps the money from being added twice.
			if (!_currencyAdded && _onCloseCalled)
			{
				_asyncProcessor.StopCoroutine(_addCurrencyRoutine);
				doAddCurrency();
			}

			// The camera coroutine only starts when effects apply and the tutorial is new;
			// otherwise this handle is null and nothing is done.
			if (!_targetCameraSettingsSet && _moveCameraRoutine != null)
			{
				_asyncProcessor.StopCoroutine(_moveCameraRoutine);
				doZoom();
			}
		}

		private IEnumerator ZoomOut()
		{
			yield return new WaitForSeconds(_zoomOutTimeOffset);
			doZoom();
		}

		private void doZoom()
		{
			// deselect farm if farm is selected
			_blockableService.SetBlockable(_producerViewModelBlockableService.GetDeselectionBlockableID((int)_farmID), false);
			_objectSelectionService.Select(null, _townData.ObjectSelectionData, true);
			_blockableService.SetBlockable(_producerViewModelBlockableService.GetDeselectionBlockableID((int)_farmID), true);

			// zoom to mill
			_cameraFocusPointsRepoository.FocusPointsData.CameraFocusableDictionary.TryGetValue(_focusPointID.ToString(), out _focusPoint);
			_focusPoint.Focus(createCameraFocusParameters());
            // Set only after the focus call, so a focus loss before this point still lets
            // ensureTutorialState perform the zoom.
            _targetCameraSettingsSet = true;
		}

		private CameraFocusParameter createCameraFocusParameters()
		{
			return new CameraFocusParameter() { ZoomTime = _zoomTime, ScrollTime = _scrollTime };
		}

		private void OnClose()
		{
			_onCloseCalled = true;
			_addCurrencyRoutine = _asyncProcessor.StartCoroutine(SpawnMoney());
		}

		private IEnumerator SpawnMoney()
		{
			// The particle animation is queued first, and the currency is only added after the
			// configured delay, so the coins land before the balance changes.
			UIParticleAnimationData moneyAnimationData = _particleAnimationDataCreator.Create(_moneyAnimationTemplate,
			                                                                                 _moneyParticlesAmount,
			                                                                                 UIParticleType.WorldParticle,
			                                                                                 _actionsRepository.GetAction(UIActionKey.TownMoneyAmountIconAnimation));

			_uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(moneyAnimationData);

			yield return new WaitForSeconds(_currencyAnimationTimeInSeconds);

			doAddCurrency();
		}

		private void doAddCurrency()
		{
			ProducerData mill = _townData.GetProducerDataOfLocation(_producerToBuildID);
			// The cost at level 0 is used as the price of building the producer.
			double moneyNeeded = configService.ProducerMoneyCost(mill, 0);
			double currentMoney = _townData.GetCurrency(SoftCurrency.Money);
			double toAdd = 0;

			// With a cost of 500 and 320 money held, 180 is added; with 600 held, toAdd stays 0,
			// and AddCurrency is still called with that zero.
			if (currentMoney < moneyNeeded)
			{
                toAdd = moneyNeeded - currentMoney;
			}
			else
			{
				toAdd = 0;
			}
			_softCurrencyService.AddCurrency(_townData, SoftCurrency.Money, toAdd);

			_currencyAdded = true;
		}

		private void setAdvisorPosition()
		{
			// Stored under the key's enum name with a zero vector as the second value.
			_screenPositions.AddPosition(ScreenPositionKey.TutorialPopupAdvisorHead.ToString(), _advisorImage.transform.position, Vector3.zero);
		}
	}
}
