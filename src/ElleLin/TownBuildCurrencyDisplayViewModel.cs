/*
 * Displays the kingdom's town build currency as formatted text and blinks when the amount changes.
 * It also registers its icon's screen position under BuildingMaterialIcon so other code can find
 * it. Start writes the text, subscribes to TownBuildCurrencyAmount changes and schedules the
 * position registration for the end of the frame. OnDestroy removes both the subscription and the
 * stored position.
 */
using System.Collections;
using UnityEngine;

namespace ElleLin
{
    public class TownBuildCurrencyDisplayViewModel : MonoBehaviour
    {
        private KingdomData _kingdomData;
        private ScreenPositionsRepository _positionsRepository;
        private CurrencyFormattingService _currencyFormatter;

        [SerializeField] private TMPro.TextMeshProUGUI _currentTownBuildCurrencyAmount;
        [SerializeField] private RectTransform _icon;
        [SerializeField] private Animator _buildCurrencyDisplayAnimator;
        /// <summary>
        /// Digit count handed to FormatCurrency; the inspector keeps it between 3 and 9.
        /// </summary>
        [Range(3, 9)]
        [SerializeField] private int _digitAmount = 3;

        [Zenject.Inject]
        private void Construct(KingdomDataRepository kingdomDataRepository, ScreenPositionsRepository positionsRepository, CurrencyFormattingService currencyFormatter)
        {
            _kingdomData = kingdomDataRepository.Data;
            _positionsRepository = positionsRepository;
            _currencyFormatter = currencyFormatter;
        }

        private void Start()
        {
            // The initial text is written before subscribing, so the blink animation runs only for
            // later changes.
            updateText();
            _kingdomData.addObserver(KingdomData.ObservableOptions.TownBuildCurrencyAmount, onCurrencyChanged);
            updateUIPositions();
        }

        private void updateUIPositions()
        {
            StartCoroutine(doUpdateUIPositions());
        }

        private IEnumerator doUpdateUIPositions()
        {
            // Waiting for the end of the frame means the icon's position is read after that
            // frame's UI layout has run, rather than the position it has during Start.
            yield return new WaitForEndOfFrame();
            // The position is stored only once, so it is not refreshed if the icon moves
            // afterwards.
            _positionsRepository.AddPosition(ScreenPositionKey.BuildingMaterialIcon.ToString(), _icon.position, Vector3.zero);
        }

        private void OnDestroy()
        {
            _kingdomData.removeObserver(KingdomData.ObservableOptions.TownBuildCurrencyAmount, onCurrencyChanged);
            _positionsRepository.RemovePosition(ScreenPositionKey.BuildingMaterialIcon.ToString());
        }

        private void onCurrencyChanged()
        {
            updateText();
            StartCurrencyChangedAnimation();
        }

        private void updateText()
        {
            _currentTownBuildCurrencyAmount.text = _currencyFormatter.FormatCurrency(_kingdomData.TownBuildCurrencyAmount, _digitAmount).FormattedNumberString;
        }

        private void StartCurrencyChangedAnimation()
        {
            _buildCurrencyDisplayAnimator.SetTrigger("Blink");
        }
    }
}
