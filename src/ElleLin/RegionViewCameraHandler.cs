/*
 * Drives the region-view camera along the z axis only: pointer drags move it and pointer zoom
 * deltas zoom it. On Initialize it restores the saved position and zoom. It writes target position
 * and zoom back to the kingdom's camera save data as they change, and re-raises zoom and position
 * changes as its own events. Pointer input and the zoom relay are skipped while their
 * BlockableService ID is blocked. Initialize attaches the observers and Dispose detaches them.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// CameraHandler which is controlling the RegionView Camera. Handles Zoom and Movement
    /// </summary>
    public class RegionViewCameraHandler : CameraHandler, IInitializable, IDisposable
    {
        public event Action OnCameraZoomChange;

        public event Action<Vector3> OnPositionChange;

        private CameraPointerInputHandler _pointerInputHandler;
        private CameraZoomHandler _zoomHandler;
        private CameraMoveHandler _moveHandler;
        private BlockableService _blockableService;
        private KingdomData _kingdomData;

        public Vector3 TargetPosition
        {
            get
            {
                return _moveHandler.TargetPosition;
            }
        }

        /// <summary>
        /// String keys registered with BlockableService; the same keys are checked before each
        /// input is applied.
        /// </summary>
        private string _movementBlockableID = RegionBlockableID.RegionCameraMove.ToString();

        private string _zoomBlockableID = RegionBlockableID.RegionCameraZoom.ToString();

        public RegionViewCameraHandler(CameraPointerInputHandler pointerInputHandler,
                                       [Inject(Id = "MainCamera")]
                                       Camera controlleredCamera,
                                       Transform lookAtTarget,
                                       Settings settings,
        CameraZoomHandler zoomHandler,
        CameraMoveHandler moveHandler,
        KingdomDataRepository kingdomDataRepository,
        BlockableService blockableService,
        CameraService cameraService)
            : base(controlleredCamera, lookAtTarget, settings, cameraService)
        {
            _pointerInputHandler = pointerInputHandler;
            _kingdomData = kingdomDataRepository.Data;

            _zoomHandler = zoomHandler;
            _moveHandler = moveHandler;
            _blockableService = blockableService;
        }

        /// <summary>
        /// Sets/Gets the lowest move border from which the bounceEffect will appear (used by prev camera in region view on enter)
        /// </summary>
        public float? MinZRestrain { get; set; }

        public override void Initialize()
        {
            // Registers with CameraService first, then restores position and zoom before the
            // observers are attached, so the handlers that write the save data are not yet
            // subscribed while the saved values are applied.
            base.Initialize();

            loadPosition();
            loadZoom();
            initObserver();
            addBlockableIDs();
        }

        /// <summary>
        /// Loads the Zoom of the Camera
        /// </summary>
        private void loadZoom()
        {
            // A negative saved zoom is skipped, and the zoom handler keeps its current zoom.
            if (_kingdomData.CameraSaveData.Zoom < 0)
            {
                return;
            }

            float toSetZoom = _kingdomData.CameraSaveData.Zoom;

            _zoomHandler.ZoomTo(toSetZoom);
        }

        /// <summary>
        /// Loads the Position of the Camera
        /// </summary>
        private void loadPosition()
        {
            // A saved position of exactly (0,0,0) is treated as nothing saved. Only z is restored:
            // a save of (3, 1, 12) moves to (0, 0, 12).
            if (_kingdomData.CameraSaveData.Position == default(Vector3))
            {
                return;
            }

            Vector3 targetPos = _kingdomData.CameraSaveData.Position;

            _moveHandler.MoveTo(new Vector3(0, 0, targetPos.z));
        }

        /// <summary>
        /// Inits all Observer such as ZoomDelta,Zooming etc
        /// </summary>
        private void initObserver()
        {
            _pointerInputHandler.addObserver(CameraPointerInputHandler.ObservableOptions.ZoomDelta, onZoomDeltaChange);
            _pointerInputHandler.addObserver(CameraPointerInputHandler.ObservableOptions.Zooming, onZoomingChange);
            _pointerInputHandler.addObserver(CameraPointerInputHandler.ObservableOptions.IsDragTargetDelta, onDragTargetDeltaChange);
            _pointerInputHandler.addObserver(CameraPointerInputHandler.ObservableOptions.Dragging, onDraggingChange);
            _zoomHandler.OnZoomChange += onCameraZoomChange;
            _zoomHandler.OnTargetZoomChange += onTargetZoomChange;
            _moveHandler.OnTargetPositionChange += onTargetPositionChange;
        }

        private void addBlockableIDs()
        {
            _blockableService.SetBlockable(_movementBlockableID);
            _blockableService.SetBlockable(_zoomBlockableID);
        }

        /// <summary>
        /// Undoes Initialize: removeObserver detaches every handler that initObserver attached.
        /// </summary>
        public void Dispose()
        {
            removeObserver();
            removeBlockableIDs();
        }

        /// <summary>
        /// Remove all Observers
        /// </summary>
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

        private void removeBlockableIDs()
        {
            _blockableService.SetBlockable(_movementBlockableID);
            _blockableService.SetBlockable(_zoomBlockableID);
        }

        /// <summary>
        /// Zoom when changed
        /// </summary>
        private void onZoomDeltaChange()
        {
            if (_blockableService.IsBlockableIDBlocked(_zoomBlockableID))
            {
                return;
            }

            // Deltas that arrive while no zoom gesture is active are ignored.
            if (_pointerInputHandler.Zooming)
            {
                _zoomHandler.ZoomBy(_pointerInputHandler.ZoomDelta);
            }
        }

        /// <summary>
        /// Moves when Dragged
        /// </summary>
        private void onDragTargetDeltaChange()
        {
            if (_blockableService.IsBlockableIDBlocked(_movementBlockableID))
            {
                return;
            }

            // Only the z component is used, and it is negated, so the camera moves opposite to the
            // drag: a drag delta with z = 2 moves the target by (0, 0, -2).
            float zDelta = _pointerInputHandler.DragTargetDelta.z;
            _moveHandler.MoveBy(-new Vector3(0, 0, zDelta));
        }

        /// <summary>
        /// Check when Zoom Started/Ended
        /// </summary>
        private void onZoomingChange()
        {
            if (_blockableService.IsBlockableIDBlocked(_zoomBlockableID))
            {
                return;
            }

            // Snapping to the soft zoom border is off while a zoom gesture runs and comes back on
            // once it ends.
            _zoomHandler.SnapToSoftBorder = !_pointerInputHandler.Zooming;
        }

        /// <summary>
        /// Check when moving Started/Ended
        /// </summary>
        private void onDraggingChange()
        {
            if (_blockableService.IsBlockableIDBlocked(_movementBlockableID))
            {
                return;
            }

            // While dragging, soft-border snapping and bouncing are off; both return when the drag
            // ends.
            _moveHandler.SnapToSoftBorder = !_pointerInputHandler.Dragging;
            _moveHandler.BounceFormBorder = !_pointerInputHandler.Dragging;

            if (_pointerInputHandler.Dragging)
            {
                // Starting a drag cancels any running MoveTo, so the pointer takes over the camera
                // at once.
                _moveHandler.CancelMoveTo();
            }
        }

        private void onCameraZoomChange()
        {
            if (_blockableService.IsBlockableIDBlocked(_zoomBlockableID))
            {
                return;
            }

            // Forwarded only when zoom is not blocked; onTargetZoomChange still saves the target
            // zoom either way.
            if (OnCameraZoomChange != null)
            {
                OnCameraZoomChange();
            }
        }

        private void onTargetPositionChange()
        {
            // With MinZRestrain set, a target below it is replaced by a move to the limit, and the
            // method returns before saving or notifying. Example: with a limit of 5 and a target z
            // of 3, it calls MoveTo (x, y, 5), and z 3 is never written to the save data.
            if (MinZRestrain != null && _moveHandler.TargetPosition.z < MinZRestrain.Value)
            {
                _moveHandler.MoveTo(new Vector3(_moveHandler.TargetPosition.x, _moveHandler.TargetPosition.y, MinZRestrain.Value));
                return;
            }

            // Saves the target position rather than the current one, so loadPosition later
            // restores where the move was heading.
            _kingdomData.CameraSaveData.Position = _moveHandler.TargetPosition;

            if (OnPositionChange != null)
            {
                OnPositionChange(_moveHandler.TargetPosition);
            }
        }

        private void onTargetZoomChange()
        {
            // Not gated by the zoom blockable ID, so target zoom changes are saved even while zoom
            // input is blocked.
            _kingdomData.CameraSaveData.Zoom = _zoomHandler.TargetZoom;
        }

        /// <summary>
        /// Gets the current camera zoom
        /// </summary>
        public float CurrentCameraZoom
        {
            get
            {
                return _zoomHandler.CurrentZoom;
            }
        }

        /// <summary>
        /// Sets the Movement Area (Where the camera can move within)
        /// </summary>
        /// <param name="moveArea"></param>
        public void SetMoveArea(ICameraMoveArea moveArea)
        {
            // The area is forwarded before it is stored, so MoveArea always reports the last area
            // passed in.
            _moveHandler.SetMoveArea(moveArea);
            MoveArea = moveArea;
        }

        /// <summary>
        /// Gets the current MoveArea
        /// </summary>
        public ICameraMoveArea MoveArea
        {
            get;
            private set;
        }

        public override void MoveTo(Vector3 pos, float tweenSpeed = -1, Ease easeMode = Ease.OutSine)
        {
            // A negative tweenSpeed, including the default -1, leaves the camera unmoved.
            if (tweenSpeed < 0)
            {
                return;
            }

            // Speed and ease are overridden only for this call and reset to the move handler's
            // defaults right after it, so moves started later use the defaults again. As in
            // loadPosition, only z is kept from pos.
            _moveHandler.TweenSpeed = tweenSpeed;
            _moveHandler.EaseMode = easeMode;
            _moveHandler.MoveTo(new Vector3(0, 0, pos.z));

            _moveHandler.TweenSpeed = _moveHandler.DefaultTweenSpeed;
            _moveHandler.EaseMode = _moveHandler.DefaultEaseMode;
        }

        public override void ZoomTo(float toZoom, float tweenSpeed, Ease easeMode = Ease.OutSine)
        {
        }
    }
}
