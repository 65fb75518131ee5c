/*
 * Base behaviour for a clickable building in the town view. Zenject injects its services through
 * Construct; Start then subscribes to the shared ObjectSelectionData, registers the building's
 * blockable ID through the subclass, and restores a selection that was stored by ID. After that,
 * every change on the selection data asks ObjectSelectionService again whether this building is
 * selected. The answer drives the selection circle, the tap animation and the optional camera
 * focus. OnDestroy removes the subscription and the blockable registration, so subclasses that
 * override Start or OnDestroy must call the base.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public abstract class BuildingViewModel : MonoBehaviour, IConditionalSelectableObject
    {
        protected TownData _townData;
        protected ShadowHandler _shadowHandler;
        protected TownViewCameraHandler _cameraHandler;
        protected UnlockConditionsTemplateRepository _unlockConditions;
        private ObjectSelectionService _selectionService;
        private SoundService _soundService;

        [SerializeField] protected FS_ShadowSimple _shadow;
        [SerializeField] protected Animator _animator;
        [SerializeField] protected Animator _selectionCircleAnimator;
        /// <summary>
        /// Trigger name fired on _animator when a selection asks for focus on this building.
        /// </summary>
        protected const string _selectionAnimatorParameter = "Tap";

        [SerializeField]
        protected float _zoomFocusValue = 0.18f;
        [SerializeField]
        protected Vector3 _focusOffset = new Vector3(3f, 0f, -5f);
        protected Condition _focusUnlockCondition;
        [SerializeField] private AudioClip onClickSound;

        [Inject]
        public void Construct(ShadowHandler shadowHandler, TownData townData, TownViewCameraHandler cameraHandler,
            UnlockConditionsTemplateRepository unlockConditions, ObjectSelectionService selectionService, SoundService soundService)
        {
            _shadowHandler = shadowHandler;
            _townData = townData;
            _cameraHandler = cameraHandler;
            _unlockConditions = unlockConditions;
            _selectionService = selectionService;
            _soundService = soundService;
        }

        protected virtual void Start()
        {
            // toggleSelection treats a null result here as a locked condition and skips the camera
            // move.
            _focusUnlockCondition = _unlockConditions.GetUnlockConditionByUnlockConditionType(UnlockConditionType.ProducerFocusOnSelection);
            _townData.ObjectSelectionData.PropertyChanged += onSelectionChanged;
            addBlockableID();
            initSelection();
        }

        private void initSelection()
        {
            // With no stored selection, nothing is restored and PlaySelectionSound is left
            // unchanged.
            if (string.IsNullOrEmpty(_townData.ObjectSelectionData.SelectedObjectSelectableID))
            {
                return;
            }
            // Every building turns the sound flag back on. Only the building whose ID matches
            // reselects itself, with FocusBuilding on and the flag off, so OnSelection plays no
            // click for the restored selection.
            _townData.ObjectSelectionData.PlaySelectionSound = true;
            if (_townData.ObjectSelectionData.SelectedObjectSelectableID == this.GetSelectableID())
            {
                _townData.ObjectSelectionData.FocusBuilding = true;
                _townData.ObjectSelectionData.PlaySelectionSound = false;
                _selectionService.Select(this, _townData.ObjectSelectionData, false);
            }
        }

        protected virtual void OnDestroy()
        {
            // Without this, the shared selection data would keep calling into the destroyed
            // component.
            _townData.ObjectSelectionData.PropertyChanged -= onSelectionChanged;
            removeBlockableID();
        }

        protected virtual void toggleSelection(bool isSelected)
        {
            _selectionCircleAnimator.SetBool("Selected", isSelected);

            // The circle follows selection on every call. The tap animation and camera move run
            // only when the selection requested focus.
            if (isSelected && _townData.ObjectSelectionData.FocusBuilding)
            {
                _animator.SetTrigger(_selectionAnimatorParameter);
                // The camera follows only once the ProducerFocusOnSelection condition is
                // fulfilled; a missing condition counts as not fulfilled.
                if (_focusUnlockCondition != null && _focusUnlockCondition.ConditionFulfilled)
                {
                    MoveCameraToViewModel();
                }
            }
        }

        protected void activateShadow()
        {
            _shadow.gameObject.SetActive(true);
            _shadow.enabled = true;
            _shadow.isStatic = true;
        }

        protected IEnumerator toggleShadow(bool isActive)
        {
            // Waits one frame first. The null check then also catches a shadow destroyed during
            // that frame, because Unity's null comparison reports destroyed objects as null.
            yield return null;
            if (_shadow != null)
            {
                _shadow.enabled = isActive;
            }
        }

        public void MoveCameraToViewModel(float moveFactor, Ease easeMode = Ease.OutQuad)
        {
            // The target is position plus _focusOffset. For example, a building at (10, 0, 20)
            // with the default offset (3, 0, -5) sends the camera to (13, 0, 15).
            _cameraHandler.MoveTo(transform.position + _focusOffset, moveFactor, easeMode);
        }

        public void MoveCameraToViewModel()
        {
            MoveCameraToViewModel(1f, Ease.OutQuad);
        }

        public void ZoomCameraToViewModel(float zoomFactor, Ease easeMode = Ease.OutQuad)
        {
            // The zoom level is this building's fixed _zoomFocusValue (0.18 by default), wherever
            // the building stands; only the speed factor and easing vary.
            _cameraHandler.ZoomTo(_zoomFocusValue, zoomFactor, easeMode);
        }

        protected abstract void addBlockableID();
        protected abstract void removeBlockableID();

        private void onSelectionChanged(object obj, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Runs on every property change, not only a change of the selected object, so
            // toggleSelection may run several times with the same value.
            toggleSelection(_selectionService.IsSelected(this, _townData.ObjectSelectionData));
        }

        public abstract bool IsSelectable();

        public abstract bool IsDeselectable();

        public abstract string GetSelectableID();

        public virtual void OnSelection()
        {
            // initSelection and TownDetailsViewHandler set this flag before selecting, which
            // decides whether this click sound plays.
            if (_townData.ObjectSelectionData.PlaySelectionSound)
            {
                _soundService.PlayInstancedSound(onClickSound, transform);
            }
        }
    }
}
