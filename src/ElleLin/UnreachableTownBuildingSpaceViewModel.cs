/*
 * Map token for a town building space. It shows the build cost from config, colors it by whether
 * enough currency is held, and hides itself when building is locked. SetTownData must run before
 * any tap, since onTap and the canvas check read _townData. A tap or a selection opens a popup
 * listing unbuilt neighboring building spaces, but only when the blockable service allows
 * selection and building is not locked. Show and Hide only drive the animator's Show and
 * Immediately parameters; Show also activates the object.
 */
using System.ComponentModel;
using Teldator.Config;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public class UnreachableTownBuildingSpaceViewModel : TownTokenViewModel
    {
        [SerializeField] private Color _buildingDisabledTextColor = Color.red;
        [SerializeField] private Color _buildingEnabledTextColor = Color.white;
        [SerializeField] private Animator _tokenAnimator = null;
        [SerializeField] private TextMeshProUGUI _leveNeededToBuildText = null;
        [SerializeField] private CanvasGroup _uiCanvasGroup = null;
        [SerializeField] private Button _button = null;

        private PopupCreationService _popupCreationService;
        private PopupHandler _popupHandler;
        private RegionTownViewModelBlockableService _blockableService;
        private RegionTownsService _regionTownService;
        private ConfigService _configService;
        private TownTemplate _template;
        private TownData _townData;
        /// <summary>
        /// Holds the popup once it is created; while it is set, further taps create no new one.
        /// </summary>
        private PopupViewModel _currentBuiltPrecursorsPopup;

        [Inject]
        private void Construct(PopupCreationService popupCreationService, PopupHandler popupHandler,
            RegionTownViewModelBlockableService blockableService, RegionTownsService regionTownService, ConfigService configService)
        {
            _popupCreationService = popupCreationService;
            _popupHandler = popupHandler;
            _blockableService = blockableService;
            _regionTownService = regionTownService;
            _configService = configService;
        }

        public override void Hide(bool immediately = false)
        {
            _tokenAnimator.SetBool("Immediately", immediately);
            _tokenAnimator.SetBool("Show", false);
        }

        public override void SetTownData(TownData data)
        {
            _townData = data;

            // The cost is looked up by the region ID as a string plus the location ID, and shown
            // as a plain number.
            _leveNeededToBuildText.text = _configService.TownTemplateBuildCost(_townData.DataParent.RegionID.ToString(), _townData.LocationID).ToString();

            // Subscribed before the first color check, so later EnoughCurrencyToBuild changes
            // recolor the text.
            _townData.TownBuildData.PropertyChanged += checkTownBuildable;
            checkTownBuildable();
            // Locking is evaluated only here, so a later change in locking is not picked up by
            // this component.
            updateCanvas();
        }

        private void Start()
        {
            _button.onClick.AddListener(onTap);
        }

        private void OnDestroy()
        {
            // _townData is null when SetTownData never ran, so the unsubscribe is guarded.
            if (_townData != null)
                _townData.TownBuildData.PropertyChanged -= checkTownBuildable;
            _button.onClick.RemoveListener(onTap);
        }

        public override void Show(bool immediately = false)
        {
            gameObject.SetActive(true);
            _tokenAnimator.SetBool("Immediately", immediately);
            _tokenAnimator.SetBool("Show", true);
        }

        private void checkTownBuildable(object obj, PropertyChangedEventArgs args)
        {
            // Only EnoughCurrencyToBuild changes affect the text color.
            if (args.PropertyName != TownBuildData.ObservableOptions.EnoughCurrencyToBuild)
                return;
            checkTownBuildable();
        }

        private void checkTownBuildable()
        {
            _leveNeededToBuildText.color = _townData.TownBuildData.EnoughCurrencyToBuild
                ? _buildingEnabledTextColor
                : _buildingDisabledTextColor;
        }

        private void updateCanvas()
        {
            bool townBuildingLocked = _regionTownService.TownBuildingLocked(_townData);
            // A locked space is fully transparent and ignores input; an unlocked one is opaque and
            // interactive.
            _uiCanvasGroup.alpha = townBuildingLocked ? 0 : 1;
            _uiCanvasGroup.interactable = !townBuildingLocked;
            _uiCanvasGroup.blocksRaycasts = !townBuildingLocked;
        }

        public override void OnSelection()
        {
            base.OnSelection();
            // Selection takes the same path to the popup as a button tap.
            onTap();
        }

        private void onTap()
        {
            // Taps are ignored on spaces that are blocked or locked.
            if (!_blockableService.IsRegionTownViewModelSelectable(_townData) ||
                _regionTownService.TownBuildingLocked(_townData))
                return;

            if (_currentBuiltPrecursorsPopup == null)
                createBuildPreviousTownsFirstPopup();
        }

        private void createBuildPreviousTownsFirstPopup()
        {
            // The popup lists the neighboring building spaces that are still unbuilt and is then
            // handed to the popup handler for display.
            _currentBuiltPrecursorsPopup =
                _popupCreationService.CreateBuildTownsFirstPopup(
                    _regionTownService.CreateListOfUnbuiltBuildingSpaceNeighbors(_townData));
            _popupHandler.RequestDisplayPopup(_currentBuiltPrecursorsPopup);
        }
    }
}
