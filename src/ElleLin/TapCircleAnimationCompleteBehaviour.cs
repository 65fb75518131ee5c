/*
 * Animator state behaviour that removes a tap circle: entering the state it is attached to calls
 * AnimationComplete on the TapCircleViewModel beside the animator.
 */
using UnityEngine;

namespace ElleLin
{
    public class TapCircleAnimationCompleteBehaviour : StateMachineBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The animator's GameObject must carry a TapCircleViewModel, or the next call throws.
            var viewModel = animator.GetComponent<TapCircleViewModel>();
            viewModel.AnimationComplete();
        }
    }
}
