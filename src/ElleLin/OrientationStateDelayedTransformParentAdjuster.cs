/*
 * Reparents the target through the inherited logic only after a set delay, 0.5 seconds by default,
 * using one coroutine for each orientation change.
 */
using System.Collections;
using UnityEngine;

namespace ElleLin
{
    public class OrientationStateDelayedTransformParentAdjuster : OrientationStateTransformParentAdjuster
    {
        [SerializeField]
        private float _delay = 0.5f;


        protected override void OnDestroy()
        {
            base.OnDestroy();

            StopAllCoroutines();
        }

        protected override void onLandscape()
        {
            StartCoroutine(adjustForLandscape());
        }

        protected override void onPortait()
        {
            StartCoroutine(adjustForPortrait());
        }

        private IEnumerator adjustForLandscape()
        {
            yield return new WaitForSeconds(_delay);

            // With equal delays the waits finish in the order they started, so after quick
            // successive changes the last orientation is applied last.
            base.onLandscape();
        }

        private IEnumerator adjustForPortrait()
        {
            yield return new WaitForSeconds(_delay);

            base.onPortait();
        }
    }
}
