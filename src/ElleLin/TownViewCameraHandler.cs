/*
 * Runs the town view camera. It restores the saved position and zoom, passes pointer drag and zoom
 * input on to the move and zoom handlers, and writes their target values back into the town save
 * data. Zoom and scroll input are connected only once their unlock conditions are fulfilled, or
 * right away if a condition is missing. Each input path does nothing while its blockable ID is
 * blocked. Initialize registers all of these hooks and Dispose removes them again.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class TownViewCameraHandler : CameraHandler, IInitializable, IDisposable
    {
        private CameraPointerInputHandler _pointerInputHandler = null;
        private CameraZoomHandler _zoomHandler = null;
        private CameraMoveHandler _moveHandler = null;

        private TownData _townData = null;
        private UnlockConditionsTemplateRepository _unlockConditionsTemplateRepository = null;
        private BlockableService _blockableService = null;

        /// <summary>
        /// These are kept so that Dispose can unsubscribe from them. They stay null when the
        /// repository returns no condition.
        /// </summary>
        private Condition _unlockZoomCondition = null;
        private Condition _unlockScrollCondition = null;

        /// <summary>
        /// These IDs are registered with the blockable service in Initialize and removed in
        /// Dispose. Each input handler checks its ID before acting.
        /// </summary>
        private string _movementBlockableID = TownBlockableID.TownCameraMove.ToString();
        private string _zoomBlockableID = TownBlockableID.TownCameraZoom.ToString();

        public event Action OnCameraZoomChange = null;

        /// <summary>
        /// The constructor only stores dependencies; no events are hooked up until Initialize runs.
        /// </summary>
        public TownViewCameraHandler(CameraPointerInputHandler pointerInputHandler, [Inject(Id = "MainCamera")] Camera mainCamera, Transform lookAtTarget, Settings settings, CameraZoomHandler zoomHandler, CameraMoveHandler moveHandler, UnlockConditionsTemplateRepository unlockConditionsTemplateRepository, BlockableService blockableService, TownData townData,CameraService cameraService ) : base(mainCamera, lookAtTarget, settings, cameraService)
        {
            _pointerInputHandler = pointerInputHandler;
            _zoomHandler = zoomHandler;
            _moveHandler = moveHandler;

            _townData = townData;
            _unlockConditionsTemplateRepository = unlockConditionsTemplateRepository;
            _blockableService = blockableService;
        }

        public override void Initialize()
        {
            // Position and zoom are restored before the change events are subscribed, so any
            // change events raised by the restore are not yet handled here.
            base.Initialize();
            loadPosition();
            loadZoom();
            initObserver();
            addBlockableIDs();
        }

        private void loadZoom()
        {
            // A negative saved zoom means no zoom was stored, so the zoom handler keeps its own
            // starting zoom.
            if (_townData.CameraSaveData.Zoom < 0)
            {
                return;
            }

            float loadedZoom = _townData.CameraSaveData.Zoom;

            _zoomHandler.ZoomTo(loadedZoom);
        }

        private void loadPosition()
        {
            // An all-zero position is treated as no saved position, so a camera saved exactly at
            // the world origin is not restored.
            if (_townData.CameraSaveData.Position == default(Vector3))
            {
                return;
            }

            Vector3 loadedPosition = _townData.CameraSaveData.Position;

            _moveHandler.MoveTo(loadedPosition);
        }

        private void initObserver()
        {
            initUnlockZoomCheck();
            initUnlockScrollCheck();

            _zoomHandler.OnZoomChange += onCameraZoomChange;
            _zoomHandler.OnTargetZoomChange += onTargetZoomChange;
            _moveHandler.OnTargetPositionChange += onTargetPositionChange;
        }

        private void initUnlockZoomCheck()
        {
            _unlockZoomCondition = _unlockConditionsTemplateRepository.GetUnlockConditionByUnlockConditionType(UnlockConditionType.TownZoom);
            // A missing condition counts as unlocked. Otherwise checkUnlockZoom adds the observers
            // later, once the condition becomes fulfilled.
            if (_unlockZoomCondition == null || _unlockZoomCondition.ConditionFulfilled)
            {
                addZoomObserver();
                return;
            }

            _unlockZoomCondition.OnConditionFulfilledChange += checkUnlockZoom;
        }

        private void initUnlockScrollCheck()
        {
            _unlockScrollCondition = _unlockConditionsTemplateRepository.GetUnlockConditionByUnlockConditionType(UnlockConditionType.TownScrolling);
            if (_unlockScrollCondition == null || _unlockScrollCondition.ConditionFulfilled)
            {
                addScrollObserver();
                return;
            }

            _unlockScrollCondition.OnConditionFulfilledChange += checkUnlockScroll;
        }

        private void addBlockableIDs()
        {
            _blockableService.SetBlockable(_movementBlockableID);
            _blockableService.SetBlockable(_zoomBlockableID);
        }

        /// <summary>
        /// Undoes what Initialize set up: it unsubscribes the input and handler events, drops any
        /// pending unlock callbacks and unregisters the blockable IDs.
        /// </summary>
        public void Dispose()
        {
            removeObserver();
            removeUnlockConditionCallbacks();
            removeBlockableIDs();
        }

        private void removeObserver()
        {
            _pointerInputHandler.removeObserver(CameraPointerInputHandler.ObservableOptions.ZoomDelta, onZoomDeltaChange);
            _pointerInputHandler.removeObserver(CameraPointerInputHandler.ObservableOptions.Zooming, onZoomingChange);
            _pointerInputHandler.removeObserver(CameraPointerInputHandler.ObservableOptions.IsDragTargetDelta, onDragTargetDeltaChange);
            _pointerInputHandler.removeObserver(CameraPointerInputHandler.ObservableOptions.Dragging, onDraggingChange);

            _zoomHandler.OnZoomChange -= onCameraZoomChange;
            _zoomHandler.OnTargetZoomChange -= onTargetZoomChange;
            _moveHandler.OnTargetPositionChange -= onTargetPositionChange;
        }

        private void removeUnlockConditionCallbacks()
        {
            // The null checks cover conditions that the repository did not return.
            if (_unlockScrollCondition != null)
            {
                _unlockScrollCondition.OnConditionFulfilledChange -= checkUnlockScroll;
            }

            if (_unlockZoomCondition != null)
            {
                _unlockZoomCondition.OnConditionFulfilledChange -= checkUnlockZoom;
            }
        }

        private void removeBlockableIDs()
        {
            _blockableService.RemoveBlockable(_movementBlockableID);
            _blockableService.RemoveBlockable(_zoomBlockableID);
        }

        private void onZoomDeltaChange()
        {
            // While zoom is blocked, incoming deltas are dropped, not queued for later.
            if (_blockableService.IsBlockableIDBlocked(_zoomBlockableID))
            {
                return;
            }

            // Deltas are applied only while the pointer handler reports an active zoom gesture.
            if (_pointerInputHandler.Zooming)
            {
                _zoomHandler.ZoomBy(_pointerInputHandler.ZoomDelta);
            }
        }

        private void onDragTargetDeltaChange()
        {
            // While movement is blocked, drag deltas are dropped, not accumulated.
            if (_blockableService.IsBlockableIDBlocked(_movementBlockableID))
            {
                return;
            }

            _moveHandler.MoveBy(-_pointerInputHandler.DragTargetDelta);
        }

        private void onZoomingChange()
        {
            if (_blockableService.IsBlockableIDBlocked(_zoomBlockableID))
            {
                return;
            }

            // Snapping to the soft border is switched off for the length of a zoom gesture and
            // back on once it ends.
            _zoomHandler.SnapToSoftBorder = !_pointerInputHandler.Zooming;
        }

        private void onDraggingChange()
        {
            if (_blockableService.IsBlockableIDBlocked(_movementBlockableID))
            {
                return;
            }
            
            _moveHandler.SnapToSoftBorder = !_pointerInputHandler.Dragging;
            // Snapping and bouncing are suspended only while a drag is active. Starting a drag
            // also cancels any MoveTo that is still running.
            _moveHandler.BounceFormBorder = !_pointerInputHandler.Dragging;

            if (_pointerInputHandler.Dragging)
            {
                _moveHandler.CancelMoveTo();
            }
        }

        private void onCameraZoomChange()
        {
            OnCameraZoomChange?.Invoke();
        }

        private void onTargetPositionChange()
        {
            // Saves the handler's TargetPosition rather than the camera's current position.
            _townData.CameraSaveData.Position = _moveHandler.TargetPosition;
        }

        private void onTargetZoomChange()
        {
            _townData.CameraSaveData.Zoom = _zoomHandler.TargetZoom;
        }

        private void addZoomObserver()
        {
            _pointerInputHandler.addObserver(CameraPointerInputHandler.ObservableOptions.ZoomDelta, onZoomDeltaChange);
            _pointerInputHandler.addObserver(CameraPointerInputHandler.ObservableOptions.Zooming, onZoomingChange);
        }

        private void addScrollObserver()
        {
            _pointerInputHandler.addObserver(CameraPointerInputHandler.ObservableOptions.IsDragTargetDelta, onDragTargetDeltaChange);
            _pointerInputHandler.addObserver(CameraPointerInputHandler.ObservableOptions.Dragging, onDraggingChange);
        }

        /// <summary>
        /// After the first fulfilled change this method unsubscribes itself, so the observers are
        /// added only once. Changes that leave the condition unfulfilled are ignored and keep the
        /// subscription.
        /// </summary>
        private void checkUnlockZoom()
        {
            if (!_unlockZoomCondition.ConditionFulfilled)
            {
                return;
            }

            addZoomObserver();

            _unlockZoomCondition.OnConditionFulfilledChange -= checkUnlockZoom;
        }

        private void checkUnlockScroll()
        {
            if (!_unlockScrollCondition.ConditionFulfilled)
            {
                return;
            }

            addScrollObserver();

            _unlockScrollCondition.OnConditionFulfilledChange -= checkUnlockScroll;
        }

        public override void MoveTo(Vector3 pos, float tweenSpeed, Ease easeMode = Ease.OutSine)
        {
            // A negative speed is rejected without moving the camera; a speed of zero is passed on
            // to the move handler.
            if (tweenSpeed < 0)
            {
                return;
            }

            _moveHandler.TweenSpeed = tweenSpeed;
            _moveHandler.EaseMode = easeMode;

            _moveHandler.MoveTo(pos);

            // The defaults are restored as soon as MoveTo returns, so later moves go back to the
            // default speed and ease.
            _moveHandler.TweenSpeed = _moveHandler.DefaultTweenSpeed;
            _moveHandler.EaseMode = _moveHandler.DefaultEaseMode;
        }

        public override void ZoomTo(float toZoom, float tweenSpeed, Ease easeMode = Ease.OutSine)
        {
            if (tweenSpeed < 0)
            {
                return;
            }

            _zoomHandler.TweenSpeed = tweenSpeed;
            _zoomHandler.EaseMode = easeMode;

            _zoomHandler.ZoomTo(toZoom);

            // The defaults are restored in the same way here, so later zooms use the default speed
            // and ease.
            _zoomHandler.TweenSpeed = _zoomHandler.DefaultTweenSpeed;
            _zoomHandler.EaseMode = _zoomHandler.DefaultEaseMode;
        }

        public float CurrentCameraZoom { get { return _zoomHandler.CurrentZoom; } }

        /// <summary>
        /// The town move area initializer calls this during Initialize.
        /// </summary>
        public void SetMoveArea(ICameraMoveArea moveArea)
        {
            _moveHandler.SetMoveArea(moveArea);
        }
    }
}
