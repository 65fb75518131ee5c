/*
 * Tap circle that destroys its own GameObject when TapCircleAnimationCompleteBehaviour reports
 * that its animation is done.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public class TapCircleViewModel : MonoBehaviour
    {
        #region Functions
        public void AnimationComplete()
        {
            Destroy(this.gameObject);
        }
        #endregion Functions
    }
}
