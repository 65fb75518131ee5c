/*
 * Sets the serialized Animator bool parameter named by _triggerName to the value passed to
 * Activate.
 */
using UnityEngine;

namespace ElleLin {
    public class AnimatorBoolTrigger : MonoBehaviour {
        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private string _triggerName;

        public void Activate(bool activate)
        => _animator.SetBool(_triggerName, activate);
    }
}
