/*
 * Forwards clicks of the assigned AnimatedButton to the popup's TriggerOnApply. The handler is
 * attached in Start and removed in OnDestroy.
 */
using UnityEngine;

namespace ElleLin
{
    public class VideoAdAlertSubmitButton : MonoBehaviour
    {
        [SerializeField] private AnimatedButton _animatedButton;
        [SerializeField] private VideoAdAlertPopup _alertPopup;

        private void Start()
        {
            _animatedButton.OnClick += triggerSubmitAction;
        }

        private void OnDestroy()
        {
            _animatedButton.OnClick -= triggerSubmitAction;
        }

        private void triggerSubmitAction()
        {
            _alertPopup.TriggerOnApply();
        }

        /// <summary>
        /// Editor-time Reset fills the button field from the AnimatedButton on the same GameObject.
        /// </summary>
        private void Reset()
        {
            _animatedButton = GetComponent<AnimatedButton>();
        }
    }
}
