/*
 * Starts the assigned Loady each time this object is enabled.
 */
using UnityEngine;

namespace ElleLin
{
    public class StartLoadyOnEnable : MonoBehaviour
    {
        [SerializeField] private Loady _loady;

        private void OnEnable()
        {
            _loady.StartLoady();
        }
    }
}
