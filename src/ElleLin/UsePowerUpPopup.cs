/*
 * Base for popups that use a power-up either for free or for diamonds, limited by a VIP allowance
 * of uses. Subclasses supply ConstructionData through getConstructionData. Start wires the close,
 * use and diamond buttons and shows either the use button or the costs button, depending on the
 * price. LateUpdate enables or disables both buttons every frame according to the uses left, and
 * localize fills the uses text once localisation is ready. Submitting runs the subclass action,
 * broadcasts the collect event and plays the out animation; closing and the back action both
 * report a cancel.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public abstract class UsePowerUpPopup : DoozyUIPopupViewModel
    {
        protected LocalisationService _localisationService;

        private VIPService _vipService;

        private CalraNex.MessagingService _messager;

        private readonly string _usesTextLocalisationID = "popup.vipLevelUses";

        [SerializeField] private TextMeshProUGUI _usesText;
        [SerializeField] private Button _VIPInfoButton;
        [SerializeField] private DoozyUIAnimatedButton _useButton;
        [SerializeField] private AnimatedButton _closeButton;
        [SerializeField] private DiamondCostsButton _costsButton;
        [SerializeField] private UsageType usageType;

        /// <summary>
        /// Not cached: each read calls getConstructionData again, so Start and every LateUpdate see
        /// whatever the subclass returns at that moment.
        /// </summary>
        private UsePowerUpPopup.ConstructionData ConstructionDataProp { get { return getConstructionData(); } }

        protected abstract UsePowerUpPopup.ConstructionData getConstructionData();

        [Zenject.Inject]
        private void Construct(LocalisationService localisationService, VIPService vipService, CalraNex.MessagingService messager)
        {
            _localisationService = localisationService;
            _vipService = vipService;
            _messager = messager;
        }

        protected override void Start()
        {
            base.Start();
            _closeButton.Button.onClick.AddListener(new UnityEngine.Events.UnityAction(onClose));
            _useButton.Button.onClick.AddListener(new UnityEngine.Events.UnityAction(onSubmit));

            _costsButton.Costs = ConstructionDataProp.DiamondCosts;
            _costsButton.OnBuySucessful += onSubmit;
            if (ConstructionDataProp.CloseOnShopLoad)
            {
                // With CloseOnShopLoad set, a failed diamond purchase cancels and closes the popup
                // instead of leaving it open.
                _costsButton.OnBuyFailed += cancel;
            }
            // A cost of 0 or less shows the plain use button; any positive cost, such as 5, shows
            // the diamond button and hides the use button.
            _costsButton.gameObject.SetActive(ConstructionDataProp.DiamondCosts > 0);
            _useButton.gameObject.SetActive(ConstructionDataProp.DiamondCosts <= 0);

            initLocalisation();
        }

        protected virtual void LateUpdate()
        {
            // The buttons stay usable while the VIP allowance is greater than the uses already
            // spent: an allowance of 3 with 2 used enables them, and 3 with 3 used disables them.
            if (_vipService.GetUses(usageType) > ConstructionDataProp.UseData.Uses)
            {
                _useButton.UiButton.EnableButton();
                _costsButton.UiButton.EnableButton();
            }
            else
            {
                _useButton.UiButton.DisableButton();
                _costsButton.UiButton.DisableButton();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        private void initLocalisation()
        {
            if (!_localisationService.IsReady)
            {
                _localisationService.AddOnLangageLoadedAction(new System.Action(onLocalizerReady));
            }
            else
            {
                localize();
            }
        }

        protected virtual void localize()
        {
            // Uses left are the VIP allowance minus the uses spent, for example 5 − 2 = 3. The
            // localized template receives the VIP level as {0} and this remainder as {1}.
            int amountOfLeftUsages = _vipService.GetUses(usageType) - ConstructionDataProp.UseData.Uses;
            string usesText = string.Format(_localisationService.Localize(_usesTextLocalisationID), _vipService.Level, amountOfLeftUsages);
            _usesText.text = usesText;
        }

        private void onLocalizerReady()
        {
            // A new Action built from the same instance method compares equal to the registered
            // one, so this removes the earlier registration and the callback runs only once.
            _localisationService.RemoveOnLanguageLoadedAction(new System.Action(onLocalizerReady));
            localize();
        }

        protected virtual void onSubmit()
        {
            if (ConstructionDataProp.SubmitAction != null)
            {
                ConstructionDataProp.SubmitAction();
            }
            _messager.Broadcast(GeneralEvents.PopupCollectButtonTaped.ToString());
            StartOutAnimation();
        }

        protected virtual void onClose()
        {
            invokeOnCancel();
            StartOutAnimation();
        }

        protected override System.Action getBackAction()
        {
            return new System.Action(cancel);
        }

        private void cancel()
        {
            StartOutAnimation();
            invokeOnCancel();
        }

        public class ConstructionData
        {
            public bool CloseOnShopLoad { get; private set; }

            public double DiamondCosts { get; private set; }

            public ManagerUseData UseData { get; private set; }

            public System.Action SubmitAction { get; private set; }

            public ConstructionData(ManagerUseData useData, System.Action submitAction, double diamondCosts, bool closeOnShopLoad)
            {
                UseData = useData;
                SubmitAction = submitAction;
                DiamondCosts = diamondCosts;
                CloseOnShopLoad = closeOnShopLoad;
            }
        }
    }
}
