/*
 * Locks the kingdom menu button behind an overlay button with padlock icons. At Start it reads two
 * conditions: the repository's KingdomMenuButton condition and a ConditionsData entry named after
 * the serialized condition asset. If both are fulfilled, the overlay is hidden. If only the first
 * is, the open padlock shows. Otherwise the closed padlock shows until the first condition is
 * fulfilled. Clicking the overlay after that unblocks the side-menu toggle, broadcasts the unlock
 * and hides the overlay after a delay. A click before then shows a locked popup instead.
 */
using UnityEngine;
using Zenject;
using CalraNex;
using System.Collections;
using UnityEngine.UI;
using DoozyUI;

namespace ElleLin
{
    public class UnlockKingdomMenuButton : MenuButton
    {
        [SerializeField]
        private WorldMapButton _targetButton;

        [SerializeField]
        private Button _overlayButton;

        private UnlockConditionsTemplateRepository _unlockRepository;
        private MessagingService _messager;
        private AsyncProcessor _processor;
        private PopupCreationService _popupCreationService;
        private PopupHandler _popupHandler;
        private BlockableService _blockableService;
        private ConditionsData _conditionsData;

        [SerializeField]
        private RectTransform _closedPadlock,
                              _openPadlock;
        
        [SerializeField]
        private Condition _unlockOnStartCondition;

        private Condition _unlockCondition; 
        private Condition _secondUnlockCondition;

        [SerializeField]
        private float _activationOffset = 0.75f;

        [Inject]
        private void Construct
        (UnlockConditionsTemplateRepository unlockRepository,
         MessagingService messager,
         AsyncProcessor processor,
         PopupCreationService popupCreationService,
         PopupHandler popupHandler,
         BlockableService blockableService,
         ConditionsData conditionsData)
         {
            _unlockRepository = unlockRepository;
            _messager = messager;
            _processor = processor;
            _popupCreationService = popupCreationService;
            _popupHandler = popupHandler;
            _blockableService = blockableService;
            _conditionsData = conditionsData;
         }



        private void Start()
        {
            // The overlay starts visible and clickable with both padlocks hidden. initUnlockCheck
            // then picks the state to show.
            _overlayButton.onClick.AddListener(() => checkUnlockButton());
            _overlayButton.gameObject.SetActive(true);
            _overlayButton.interactable = true;
            _openPadlock.gameObject.SetActive(false);
            _closedPadlock.gameObject.SetActive(false);
            initUnlockCheck();
        }

        private void OnDestroy() {
            if (_unlockCondition != null) {
                _unlockCondition.OnConditionFulfilledChange -= checkOpenPadlock;
            }
        }

        private void initUnlockCheck() {
            // The entry is looked up by the asset's name, so that name must match a key in
            // ConditionsData.Conditions.
            _secondUnlockCondition = _conditionsData.Conditions[_unlockOnStartCondition.name];
                _unlockCondition = _unlockRepository.GetUnlockConditionByUnlockConditionType(UnlockConditionType.KingdomMenuButton);
            if (_unlockCondition.ConditionFulfilled && _secondUnlockCondition.ConditionFulfilled)
            {
                _overlayButton.gameObject.SetActive(false);
                return;
            }
            else if(_unlockCondition.ConditionFulfilled && !_secondUnlockCondition.ConditionFulfilled){
                _openPadlock.gameObject.SetActive(true);
            }
            else {
                // Only this branch subscribes, because the other branches already have the first
                // condition fulfilled.
                _unlockCondition.OnConditionFulfilledChange += checkOpenPadlock;
                _closedPadlock.gameObject.SetActive(true);
            }
        }

        private IEnumerator showUIElement (UIElement element, bool show, bool instantly = false)
        {
            yield return new WaitForSeconds(0);
            if (show)
            {
                element.Show(instantly);
            }
            else
            {
                element.Hide(instantly);
            }
        }

        private void checkOpenPadlock()
        {
            // Ignores changes that leave the condition unfulfilled. The first fulfilled change
            // swaps the padlocks and unsubscribes.
            if (!_unlockCondition.ConditionFulfilled) return;
            _openPadlock.gameObject.SetActive(true);
            _closedPadlock.gameObject.SetActive(false);
            _unlockCondition.OnConditionFulfilledChange -= checkOpenPadlock;
        }

        private void checkUnlockButton()
        {
            // Only the first condition is checked here. The second one only affects which padlock
            // shows at Start.
            if(_unlockCondition.ConditionFulfilled)
            {
                unlockButton();
            }
            else
            {
                createAdvisorPopup();
            }
        }

        private void unlockButton()
        {
            // Clears the block on the side-menu toggle by its global ID string.
            _blockableService.SetBlockable(GlobalBlockableID.ToggleSideMenuButton.ToString(), false);
            _messager.Broadcast(GeneralEvents.KingdomNavigationMenuButtonUnlocked.ToString());
            _openPadlock.gameObject.SetActive(false);
            // Disabling interaction stops repeated unlocks during the activation delay.
            _overlayButton.interactable = false;
            // Runs on the AsyncProcessor, so the delay does not depend on this component's
            // GameObject staying active.
            _processor.StartCoroutine(activateButton());
        }

        private IEnumerator activateButton()
        {
            // Defaults to 0.75 seconds between the unlock and hiding the overlay.
            yield return new WaitForSeconds(_activationOffset);
            _overlayButton.gameObject.SetActive(false);
            if (_targetButton != null)
                SideMenu.ShowWorldMap();
        }

        private void createAdvisorPopup()
        {
            _popupHandler.RequestDisplayPopup(_popupCreationService.CreateKingdomViewLockedPopup());
            _messager.Broadcast(GeneralEvents.CloseMenu.ToString());
        }

    } 
}
