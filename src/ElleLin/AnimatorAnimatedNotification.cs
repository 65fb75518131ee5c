/*
 * Drives a notification's show, hide and destruct transitions through an Animator. Showing and
 * hiding set the Display bool, destruction fires the Destroy trigger, and each call does nothing
 * when no Animator is assigned.
 */
using UnityEngine;

namespace ElleLin
{
    public abstract class AnimatorAnimatedNotification : Notification
    {
        [SerializeField]
        private Animator _animator;

        protected AnimatorAnimatedNotification()
        {

        }

        protected override void doDestructAnimation()
        {
            if (_animator != null)
            {
                _animator.SetTrigger("Destroy");
            }
        }

        protected override void doHideAnimation()
        {
            if (_animator != null)
            {
                _animator.SetBool("Display", false);
            }
        }

        protected override void doShowAnimation()
        {
            if (_animator != null)
            {
                _animator.SetBool("Display", true);
            }
        }
    }
}
