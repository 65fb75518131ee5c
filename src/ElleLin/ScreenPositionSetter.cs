/*
 * Publishes this RectTransform's world position to the shared ScreenPositionsRepository under the
 * name of its ScreenPositionKey. It does this once at injection time and again every frame, so
 * other code can look up the current position while the element moves.
 */
using UnityEngine;

namespace ElleLin
{
    public class ScreenPositionSetter : MonoBehaviour
    {
        private ScreenPositionsRepository _positions;
        [SerializeField] private ScreenPositionKey _key;
        [SerializeField] private RectTransform _transform;

        [Zenject.Inject]
        private void Construct(ScreenPositionsRepository positions, CalraNex.AsyncProcessor processor)
        {
            _positions = positions;
            _positions.AddPosition(_key.ToString(), _transform.position, Vector3.zero);
        }
        /// <summary>
        /// Runs when the component is added or reset in the editor, and fills the transform field
        /// from this GameObject.
        /// </summary>
        private void Reset()
        {
            _transform = GetComponent<RectTransform>();
        }

        private void Update()
        {
            _positions.AddPosition(_key.ToString(), _transform.position, Vector3.zero);
        }
    }
}
