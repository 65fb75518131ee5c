/*
 * Enables or disables one Behaviour for each orientation. Both flags default to true, so the
 * target stays enabled until they are set otherwise.
 */
using UnityEngine;

namespace ElleLin
{
    public class OrientationStateComponentActivator : OrientationStateAdjuster
    {
        [SerializeField]
        private Behaviour _target;

        [SerializeField]
        private bool _activeStateOnLandscape = true;
        [SerializeField]
        private bool _activeStateOnPortrait = true;

        protected override void onLandscape()
        {
            _target.enabled = _activeStateOnLandscape;
        }

        protected override void onPortait()
        {
            _target.enabled = _activeStateOnPortrait;
        }
    }
}
