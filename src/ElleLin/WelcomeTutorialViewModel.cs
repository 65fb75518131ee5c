/*
 * Finishes the welcome tutorial once its popup closes. One coroutine plays a money particle
 * animation and then credits a town with soft currency. Another focuses the camera on the first
 * building after a delay. Both run on the shared AsyncProcessor and set a flag when done. If the
 * app quits or loses focus after the close but before a routine finishes, ensureTutorialState
 * stops that routine and applies its result at once. The flags keep each effect from happening
 * twice.
 */
using UnityEngine;
using DoozyUI;
using CalraNex;
using UnityEngine.UI;
using System.Collections;
using Zenject;

namespace ElleLin
{
    public class WelcomeTutorialViewModel : MonoBehaviour
    {
        [SerializeField]
        private float _spawnMoneyAfterSeconds = 0.5f, _moneyAnimationTimeInSeconds = 0.75f;

        [SerializeField]
        private double _moneyAmount = 50;

        [SerializeField]
        private float _focusFirstBuildingAfterSeconds = 2;

        [SerializeField]
        private float _particlesAmount = 5;

        private KingdomDataRepository _repository;
        private SoftCurrencyService _softCurrencyService;
        private UIParticleAnimationDataCreationService _particleAnimationDataCreator;
        private UIParticleAnimationsDataRepository _uIParticleAnimationsDataRepository;
        private UIActionsRepository _actionsRepository;
        private AsyncProcessor _asyncProcessor;
        private ScreenPositionsRepository _screenPositions;

        [SerializeField]
        private TutorialViewModel _tutorialViewModel;

        [SerializeField]
        private TutorialPopupViewModel _popupViewModel;

        [SerializeField]
        private FocusProducer _focusProducerScript;

        [SerializeField]
        private RegionName _region;

        [SerializeField]
        private string _townID;

        [SerializeField]
        private UIParticleAnimationTemplate _particleAnimationTemplate;

        [SerializeField]
        private UIElement _uIElement;

        [SerializeField]
        private Image _advisorImage;

        private TownData _townData;

        /// <summary>
        /// Set once the camera focus has happened, either by the coroutine or by
        /// ensureTutorialState.
        /// </summary>
        private bool _targetCameraSettingsSet;

        private bool _currencyAdded;
        /// <summary>
        /// True once OnClose has run. Before that, ensureTutorialState does nothing.
        /// </summary>
        private bool _onCloseCalled;

        private Coroutine _addCurrencyRoutine;
        private Coroutine _moveCameraRoutine;

        [Inject]
        private void Construct(
            UIParticleAnimationsDataRepository uIParticleAnimationsDataRepository,
            KingdomDataRepository repository,
            SoftCurrencyService softCurrencyService,
            UIParticleAnimationDataCreationService particleAnimationDataCreator,
            UIActionsRepository actionsRepository,
            AsyncProcessor asyncProcessor,
            ScreenPositionsRepository screenPositions)
        {
            _uIParticleAnimationsDataRepository = uIParticleAnimationsDataRepository;
            _repository = repository;
            _softCurrencyService = softCurrencyService;
            _particleAnimationDataCreator = particleAnimationDataCreator;
            _actionsRepository = actionsRepository;
            _asyncProcessor = asyncProcessor;
            _screenPositions = screenPositions;

            // The position is stored now and again after each in-animation, so the stored value
            // reflects where the advisor image ends up.
            _uIElement.OnInAnimationsFinish.AddListener(setAdvisorPosition);
            
            setAdvisorPosition();

            // The town is resolved once from the region and town ID, and the money is credited to
            // this town.
            _townData = _repository.Data.GetRegionDataOfType(_region).GetTownDataOfLocation(_townID);

            // Without tutorial effects, OnClose is never subscribed, so no money is added and no
            // camera focus happens.
            if (_tutorialViewModel.ApplyTutorialEffects)
                _popupViewModel.OnClosing += OnClose;
        }

        private void OnApplicationQuit() 
            => ensureTutorialState();
        

        private void OnApplicationFocus(bool focus)
        {
            // Only losing focus counts; regaining it changes nothing.
            if (focus)
                return;

            ensureTutorialState();
        }

        private void ensureTutorialState()
        {
            // Example with defaults: focus is lost 1 second after the close. The money routine
            // would credit at 1.25 s, so it is stopped and the 50 is added here instead.
            if (!_currencyAdded && _onCloseCalled)
            {
                _asyncProcessor.StopCoroutine(_addCurrencyRoutine);
                _softCurrencyService.AddCurrency(_townData, SoftCurrency.Money, _moneyAmount);
                _currencyAdded = true;
            }

            // The camera routine, due at 2 s by default, is stopped and Focus is called directly.
            if (!_targetCameraSettingsSet && _onCloseCalled)
            {
                _asyncProcessor.StopCoroutine(_moveCameraRoutine);
                _focusProducerScript.Focus();
                _targetCameraSettingsSet = true;
            }
        }

        private void OnClose()
        {
            _onCloseCalled = true;
            _addCurrencyRoutine = _asyncProcessor.StartCoroutine(SpawnMoney());
            _moveCameraRoutine = _asyncProcessor.StartCoroutine(FocusFirstBuilding());
        }

        private IEnumerator SpawnMoney()
        {
            // Stores the advisor position again as the reward sequence starts.
            setAdvisorPosition();
            yield return new WaitForSeconds(_spawnMoneyAfterSeconds);
            UIParticleAnimationData animationData = 
                _particleAnimationDataCreator.Create
                (_particleAnimationTemplate, _particlesAmount, 
                UIParticleType.WorldParticle, 
                _actionsRepository.GetAction(UIActionKey.TownMoneyAmountIconAnimation));
            
            _uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(animationData);

            yield return new WaitForSeconds(_moneyAnimationTimeInSeconds);

            // The credit comes after both waits, 1.25 s after the close by default, and the flag
            // then keeps ensureTutorialState from adding it again.
            _softCurrencyService.AddCurrency(_townData, SoftCurrency.Money, _moneyAmount);
            _currencyAdded = true;
        }

        private IEnumerator FocusFirstBuilding()
        {
            yield return new WaitForSeconds(_focusFirstBuildingAfterSeconds);
            _focusProducerScript.Focus();
            _targetCameraSettingsSet = true;
        }

        private void setAdvisorPosition() 
            => _screenPositions.AddPosition(ScreenPositionKey.TutorialPopupAdvisorHead.ToString(), _advisorImage.transform.position, Vector3.zero);
    }
}
