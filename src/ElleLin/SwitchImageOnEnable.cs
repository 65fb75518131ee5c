/*
 * Asks the assigned RandomImageSwitcher for a new random sprite each time this object becomes
 * enabled.
 */
using UnityEngine;

namespace ElleLin
{
    public class SwitchImageOnEnable : MonoBehaviour
    {
        [SerializeField] private RandomImageSwitcher _imageSwitcher;
        private void OnEnable()
        {
            _imageSwitcher.ChooseImage();
        }
    }
}
