/*
 * Keeps the town's money, worker and hard-currency counters on screen in step with TownData and
 * its parent data. Start fills the texts, subscribes to currency events and registers blink
 * callbacks in a UI action repository. A frame later it publishes the icons' screen positions to a
 * position repository, and OnDestroy undoes all three by the same keys. Each currency change
 * reformats its text to a set digit count and triggers that counter's Blink animation. Other code
 * can also ask for icon positions as targets for currency effects.
 */
namespace ElleLin
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityUI = UnityEngine.UI;
    using TMPro;
    using Zenject;
    using DG.Tweening;

    public class TownCurrencyViewHandler : MonoBehaviour
    {
        [Inject]
        public void Construct(
            TownData                townData,
            CurrencyFormattingService   currencyFormattingService,
            ScreenPositionsRepository   positionsRepository,
            UIActionsRepository         uIActionsRepository)
        {
            _townData                   = townData;
            _currencyFormattingService  = currencyFormattingService;
            _positionsRepository        = positionsRepository;
            _uIActionsRepository        = uIActionsRepository;
        }
    
        /// <summary>
        /// initView runs before the observers are added, so the texts show current values even if
        /// no event ever fires. As a side effect, each counter also blinks once on start.
        /// </summary>
        private void Start()
        {
            initView();
            initObserver();
            initUIActions();
            StartCoroutine(initUIPositions());
        }

        private void initView()
        {
            handleMoneyChange();
            handleWorkersChange();
            handleHardCurrencyChange();
        }
    
        /// <summary>
        /// Added and spent events share one handler per currency, since the handler rereads the
        /// total rather than applying a delta.
        /// </summary>
        private void initObserver()
        {
            _townData.addObserver(TownData.ObservableOptions.MoneyAdded,                handleMoneyChange);
            _townData.addObserver(TownData.ObservableOptions.WorkerAdded,               handleWorkersChange);
            _townData.addObserver(TownData.ObservableOptions.MoneySpent,                handleMoneyChange);
            _townData.addObserver(TownData.ObservableOptions.WorkerSpent,               handleWorkersChange);
            _townData.DataParent.ParentData.addObserver(KingdomData.ObservableOptions.HardCurrency,   handleHardCurrencyChange);
        }

        /// <summary>
        /// Code holding the repository can trigger these blinks by key without a reference to this
        /// component; removeUIActions drops the same keys.
        /// </summary>
        private void initUIActions()
        {
            _uIActionsRepository.AddAction(UIActionKey.TownMoneyAmountIconAnimation,    StartMoneyChangeEffect);
            _uIActionsRepository.AddAction(UIActionKey.TownWorkerAmountIconAnimation,   StartWorkerChangeEffect);
            _uIActionsRepository.AddAction(UIActionKey.TownDiamondsAmountIconAnimation, StartDiamondChangeEffect);
        }

        /// <summary>
        /// Waits to the end of the frame so the icon positions are read after layout. This coroutine
        /// is started from Start, and OnDestroy removes these keys.
        /// </summary>
        private IEnumerator initUIPositions()
        {
            yield return new WaitForEndOfFrame();
            // Positions go in as Vector3 values, so the repository holds a snapshot from this
            // frame, while the GetEndposition methods read the transforms live.
            _positionsRepository.AddPosition(ScreenPositionKey.TownMoneyAmountIcon.ToString(), _moneyCurrencyImage.transform.position, Vector3.zero);
            _positionsRepository.AddPosition(ScreenPositionKey.TownWorkerAmountIcon.ToString(), _workerCurrencyImage.transform.position, Vector3.zero);
            _positionsRepository.AddPosition(ScreenPositionKey.TownDiamondsAmountIcon.ToString(), _diamondCurrencyImage.transform.position, Vector3.zero);
        }

        /// <summary>
        /// Each line mirrors a registration made from Start, using the same handler or key.
        /// </summary>
        private void OnDestroy()
        {
            _townData.removeObserver(TownData.ObservableOptions.MoneyAdded,              handleMoneyChange);
            _townData.removeObserver(TownData.ObservableOptions.WorkerAdded,             handleWorkersChange);
            _townData.removeObserver(TownData.ObservableOptions.MoneySpent,              handleMoneyChange);
            _townData.removeObserver(TownData.ObservableOptions.WorkerSpent,             handleWorkersChange);
            _townData.DataParent.ParentData.removeObserver(KingdomData.ObservableOptions.HardCurrency, handleHardCurrencyChange);
            removeUIActions();
            removeUIPositions();
        }

        private void removeUIActions()
        {
            _uIActionsRepository.RemoveAction(UIActionKey.TownMoneyAmountIconAnimation);
            _uIActionsRepository.RemoveAction(UIActionKey.TownWorkerAmountIconAnimation);
            _uIActionsRepository.RemoveAction(UIActionKey.TownDiamondsAmountIconAnimation);
        }
        private void removeUIPositions()
        {
            _positionsRepository.RemovePosition(ScreenPositionKey.TownMoneyAmountIcon.ToString());
            _positionsRepository.RemovePosition(ScreenPositionKey.TownWorkerAmountIcon.ToString());
            _positionsRepository.RemovePosition(ScreenPositionKey.TownDiamondsAmountIcon.ToString());
        }

        /// <summary>
        /// Formats the current total, not the change, passing _displayDigitsMoney as the digit
        /// count. The worker and hard-currency handlers follow the same pattern with their own
        /// counts.
        /// </summary>
        private void handleMoneyChange()
        {
            var result          = _currencyFormattingService.FormatCurrency(_townData.GetCurrency(SoftCurrency.Money), _displayDigitsMoney);
            _moneyText.text     = result.FormattedNumberString;
            StartMoneyChangeEffect();
        }
        private void handleWorkersChange()
        {
            var result          = _currencyFormattingService.FormatCurrency(_townData.GetCurrency(SoftCurrency.Worker), _displayDigitsWorker);
            _workerText.text    = result.FormattedNumberString;
            StartWorkerChangeEffect();
        }
        private void handleHardCurrencyChange()
        {
            // Hard currency is read from the parent data's HardCurrencyStock rather than from
            // TownData.
            var result          = _currencyFormattingService.FormatCurrency(_townData.DataParent.ParentData.HardCurrencyStock, _displayDigitsDiamonds);
            _hardCurrencyText.text = result.FormattedNumberString;
            StartDiamondChangeEffect();
        }

        /// <summary>
        /// Only Money and Worker have icons here. Any other SoftCurrency value yields Vector3.zero,
        /// which callers receive as a position, not an error.
        /// </summary>
        public Vector3 GetEndpositionForSoftCurrencyEffect(SoftCurrency softCurrency)
        {
            switch (softCurrency)
            {
                case SoftCurrency.Money:
                {
                    return _moneyCurrencyImage.transform.position;
                }
                case SoftCurrency.Worker:
                {
                    return _workerCurrencyImage.transform.position;
                }
                default:
                {
                    return Vector3.zero;
                }

            }
        }
        public Vector3 GetEndpositionForHardCurrencyEffect() { return _diamondCurrencyImage.transform.position; }
        /// <summary>
        /// The Blink animators are optional: when one is null its method does nothing, so a counter
        /// still updates its text without the effect.
        /// </summary>
        public void StartDiamondChangeEffect()
        {
            if (_diamondDisplayAnimator != null)
            {
                _diamondDisplayAnimator.SetTrigger("Blink");
            }
        }
        public void StartMoneyChangeEffect()
        {
            if (_moneyDisplayAnimator != null)
            {
                _moneyDisplayAnimator.SetTrigger("Blink");
            }
        }
        public void StartWorkerChangeEffect()
        {
            if (_workerDisplayAnimator != null)
            {
                _workerDisplayAnimator.SetTrigger("Blink");
            }
        }

        [SerializeField]
        private TextMeshProUGUI   _moneyText = default;
        [SerializeField]
        private TextMeshProUGUI   _workerText = default;
        [SerializeField]
        private TextMeshProUGUI   _hardCurrencyText = default;
        [SerializeField]
        private RawImage          _moneyCurrencyImage = default;
        [SerializeField]
        private RawImage          _workerCurrencyImage = default;
        [SerializeField]
        private Image             _diamondCurrencyImage = default;
        [SerializeField]
        private Animator          _moneyDisplayAnimator = default;
        [SerializeField]
        private Animator          _workerDisplayAnimator = default;
        [SerializeField]
        private Animator          _diamondDisplayAnimator = default;
        /// <summary>
        /// Limited to 3 to 10 in the inspector and passed straight to FormatCurrency for each
        /// counter.
        /// </summary>
        [SerializeField, Range(3, 10)]
        private int               _displayDigitsMoney = 3;
        [SerializeField, Range(3, 10)]
        private int               _displayDigitsWorker = 3;
        [SerializeField, Range(3, 10)]
        private int               _displayDigitsDiamonds = 3;

        private CurrencyFormattingService _currencyFormattingService;
        private TownData                _townData;
        private ScreenPositionsRepository _positionsRepository;
        private UIActionsRepository     _uIActionsRepository;
    }
}
