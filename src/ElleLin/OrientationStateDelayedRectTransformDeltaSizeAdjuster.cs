/*
 * Applies the inherited size-delta change only after a set wait, half a second by default, by
 * running the base hook from a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace ElleLin
{
    public class OrientationStateDelayedRectTransformDeltaSizeAdjuster : OrientationStateRectTransformDeltaSizeAdjuster
    {
        [SerializeField]
        private float _delay = 0.5f;

        protected override void onLandscape()
        {
            StartCoroutine(adjustForLandscape());
        }

        protected override void onPortait()
        {
            StartCoroutine(adjustForPortrait());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Stops any waits still pending so that no size change runs after destruction.
            StopAllCoroutines();
        }

        private IEnumerator adjustForLandscape()
        {
            yield return new WaitForSeconds(_delay);

            base.onLandscape();
        }

        private IEnumerator adjustForPortrait()
        {
            yield return new WaitForSeconds(_delay);

            base.onPortait();
        }

    }
}
