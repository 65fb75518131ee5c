/*
 * Spawns a tap circle on a UI canvas for each selection pointer-down reported by InputHandler.
 * Start registers CreateParticleEffect as an observer and OnDestroy removes the same method. Each
 * spawned circle later destroys itself when its animation finishes.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class TapCircleCanvasViewModel : MonoBehaviour
    {
        #region Private Member
        private InputHandler _inputHandler;
        #endregion Private Member

        #region Public Member
        [SerializeField] private GameObject tapCirclePrefab;
        [SerializeField] private RectTransform _container;
        [SerializeField] private Canvas _canvas;
        #endregion Public Member


        #region Functions

        [Inject]
        private void Construct(InputHandler inputHandler)
        {
            _inputHandler = inputHandler;
        }

        public void Start()
        {
            initObserver();
        }

        private void initObserver()
        {
            _inputHandler.addObserver(InputHandler.ObservableOptions.SelectionPointerDownPosition, CreateParticleEffect);
        }


        public void OnDestroy()
        {
            removeObserver();
        }

        private void removeObserver()
        {
            _inputHandler.removeObserver(InputHandler.ObservableOptions.SelectionPointerDownPosition, CreateParticleEffect);
        }

        public void CreateParticleEffect()
        {
            GameObject SpawnedTapCircle = GameObject.Instantiate(tapCirclePrefab);
            // worldPositionStays false keeps the prefab's local values relative to the container
            // instead of preserving its world placement.
            SpawnedTapCircle.transform.SetParent(_container, false);
            // Dividing by the canvas scale factor turns the pointer position into canvas units.
            // For example, a press at (400, 300) on a canvas scaled by 2 is placed at (200, 150)
            // inside the container.
            SpawnedTapCircle.transform.localPosition = _inputHandler.SelectionPointerDownPosition * (1 / _canvas.scaleFactor);

        }
        #endregion Functions
    }
}
