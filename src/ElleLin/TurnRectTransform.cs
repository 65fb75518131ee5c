/*
 * Flips a UI panel between its front and back: one button shows the back and the other the front,
 * through the animator bool ShowBack.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public class TurnRectTransform : MonoBehaviour
    {
        [SerializeField] private Animator _turnAnimator;
        [SerializeField] private Button _showFront;
        [SerializeField] private Button _showBackside;

        /// <summary>
        /// Tracks the shown side, so a click on the side already shown returns without touching the
        /// animator.
        /// </summary>
        private bool _isBackside = false;

        // Start is called before the first frame update
        void Start()
        {
            _showFront.onClick.AddListener(hideInfo);
            _showBackside.onClick.AddListener(showInfo);
        }

        private void showInfo()
        {
            if (_isBackside)
            {
                return;
            }
            _isBackside = true;
            _turnAnimator.SetBool("ShowBack", _isBackside);
        }

        private void hideInfo()
        {
            if (!_isBackside)
            {
                return;
            }
            _isBackside = false;
            _turnAnimator.SetBool("ShowBack", _isBackside);
        }
    }
}
