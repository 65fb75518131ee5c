using DG.Tweening;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Stores data needed for camera movements
    /// </summary>
    public class CameraFocusParameter
    {
        /// <summary>
        /// Scroll and zoom durations default to 0.
        /// </summary>
        public Ease ZoomEaseMode = Ease.OutSine;
        public Ease ScrollEaseMode = Ease.OutSine;
        public float ZoomTime;
        public float ScrollTime;
    }

    /// <summary>
    /// Represents a Point which the camera can focus
    /// </summary>
    public abstract class CameraFocusPoint : MonoBehaviour,ICameraFocusable
    {
        /// <summary>
        /// Abstract focus point that registers itself under its ID in the shared focus point
        /// dictionary.
        /// </summary>
        protected CameraHandler _cameraHandler;
        private CameraFocusPointsRepository _focusPointsRepository;

        [SerializeField]
        protected CameraFocusPointID _iD;
        
        /// <summary>
        /// Handles the scrolling and zoom towards the focus point
        /// </summary>
        /// <param name="parameters"></param>
        public abstract void Focus(CameraFocusParameter parameters);

        /// <summary>
        /// Gets the FocusPointID
        /// </summary>
        /// <returns></returns>
        protected abstract string GetFocusPointID();

        [Inject]
        private void Construct(CameraHandler cameraHandler,CameraFocusPointsRepository focusPointsRepository)
        {
            _cameraHandler = cameraHandler;
            _focusPointsRepository = focusPointsRepository;

            // Registration happens at injection; a duplicate ID makes Dictionary.Add throw, so IDs
            // must be unique among live focus points.
            _focusPointsRepository.FocusPointsData.CameraFocusableDictionary.Add(GetFocusPointID(), this);
        }

        /// <summary>
        /// Unregists the ID from the FocusPointRepository
        /// </summary>
        private void OnDestroy()
        {
            // Removal by ID keeps the dictionary free of destroyed objects.
            _focusPointsRepository.FocusPointsData.CameraFocusableDictionary.Remove(GetFocusPointID());
        }
    }
}
