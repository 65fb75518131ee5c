/*
 * Passes a maximum row width sum for the current orientation to a UIGrid. Reset in the editor
 * fills in the grid from the same GameObject.
 */
using UnityEngine;

namespace ElleLin
{
    public class OrientationStateDynamicGridAdjuster : OrientationStateAdjuster
    {
        [SerializeField]
        private UIGrid _grid;

        [SerializeField]
        private float _portaitMaximalWidth;
        [SerializeField]
        private float _landscapeMaximalWidth;

        protected virtual void Reset()
        {
            _grid = GetComponent<UIGrid>();
        }

        protected override void onLandscape()
        {
            _grid.SetMaximalRowElementWidthSum(_landscapeMaximalWidth);
        }

        protected override void onPortait()
        {
            _grid.SetMaximalRowElementWidthSum(_portaitMaximalWidth);
        }
    }
}
