/*
 * Activates or deactivates a whole GameObject for each orientation; both states default to active.
 */
using UnityEngine;

namespace ElleLin
{
    public class OrientationStateGameObjectActivator : OrientationStateAdjuster
    {
        [SerializeField]
        private GameObject _target;

        [SerializeField]
        private bool _activeStateOnLandscape = true;
        [SerializeField]
        private bool _activeStateOnPortrait = true;

        protected override void onLandscape()
        {
            // SetActive also affects the target's children and their components.
            _target.SetActive(_activeStateOnLandscape);
        }

        protected override void onPortait()
        {
            _target.SetActive(_activeStateOnPortrait);
        }
    }
}
