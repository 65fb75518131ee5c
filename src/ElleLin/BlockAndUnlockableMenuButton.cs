/*
 * Abstract menu button that disables itself while a global block is on or its unlock condition is
 * unfulfilled, and enables itself otherwise. Construct must be injected before Start. Start
 * registers with the blockable service when a block ID is set, attaches the subclass's click
 * action, and listens for the unlock condition only if it is still unfulfilled. ToggleBlocked and
 * the condition's change event both re-run checkActiveState. OnDestroy detaches the click action,
 * unregisters and unsubscribes.
 */
using System;
using Zenject;
using UnityEngine.UI;
using UnityEngine;
using CalraNex;

namespace ElleLin {
    public abstract class BlockAndUnlockableMenuButton : MenuButton, IBlockable {

        [SerializeField]
        private GlobalBlockableID blockID = GlobalBlockableID.Unset;

        [SerializeField]
        private UnlockConditionType _unlockType = UnlockConditionType.Unset;

        private UnlockConditionsTemplateRepository _unlockConditionsTemplateRepository;

        [SerializeField]
        private AnimatedButton animatedButton;

        private BlockableService _blockableService;
        private Condition _unlockCondition;

        /// <summary>
        /// Only _unlocked is initialised here, so _blocked starts false and a button starts
        /// unblocked and unlocked.
        /// </summary>
        private bool _blocked, _unlocked = true;

        private Action _buttonAction;

        protected abstract Action getButtonAction();

        [Inject]
        public void Construct(BlockableService blockService, UnlockConditionsTemplateRepository unlockConditionTemplateRepository) {
            _blockableService = blockService;
            _unlockConditionsTemplateRepository = unlockConditionTemplateRepository;
        }

        protected virtual void Start() {

            if (blockID != GlobalBlockableID.Unset)
                _blockableService.SetIBlockable(this);

            // Kept for OnDestroy, where the side menu may already be gone.
            _buttonAction = getButtonAction();
            animatedButton.OnClick += _buttonAction;

            checkUnlocked();

            checkActiveState();
        }

        private void checkUnlocked() {
            // With no condition type set, _unlocked keeps its true default.
            if (_unlockType == UnlockConditionType.Unset) return;

            var unlockCondition = _unlockConditionsTemplateRepository.GetUnlockConditionByUnlockConditionType(_unlockType);
            // A missing or already fulfilled condition needs no listener, and the button stays
            // unlocked.
            if (unlockCondition == null ||
                unlockCondition.ConditionFulfilled) return;

            _unlockCondition = unlockCondition;
            _unlocked = false;
            _unlockCondition.OnConditionFulfilledChange += onConditionFulfilledChange;
        }

        private void onConditionFulfilledChange() {

            // The event also fires when the condition turns unfulfilled, so those changes are
            // ignored.
            if (!_unlockCondition.ConditionFulfilled) return;

            _unlockCondition.OnConditionFulfilledChange -= onConditionFulfilledChange;
            _unlocked = true;
            checkActiveState();
        }

        protected virtual void OnDestroy() {
            animatedButton.OnClick -= _buttonAction;
            _blockableService.RemoveBlockable(this);
            if (_unlockCondition != null)
                _unlockCondition.OnConditionFulfilledChange -= onConditionFulfilledChange;
        }

        public void ToggleBlocked(bool isBlocked) {
            // Without a block ID the button never registered, so block toggles have no effect.
            if (blockID == GlobalBlockableID.Unset) return;
            _blocked = isBlocked;
            checkActiveState();
        }

        protected void checkActiveState() {
            if (!Active)
                DisableButton();
            else
                EnableButton();
        }

        protected virtual bool Active {
            get {
                bool unsetBlockAndUnlock = blockID == GlobalBlockableID.Unset && _unlockType == UnlockConditionType.Unset;
                // Example: with a block ID set and no unlock type, _unlocked stays true, so Active
                // reduces to not blocked.
                return unsetBlockAndUnlock ? true : !_blocked && _unlocked;
            }
        }

        public string GetBlockableID() => blockID.ToString();

    }
}
