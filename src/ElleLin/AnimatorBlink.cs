/*
 * Blinker that drives an Animator's "Blink" bool and keeps the requested state, so it is applied
 * again whenever the object is enabled.
 */
using UnityEngine;

namespace ElleLin {
    public class AnimatorBlink : Blinker {
        [SerializeField]
        private Animator _blinkAnimator;

        private bool _shouldBlink;

        public override void Blink(bool blink)
    {
            // Stored even when no animator is assigned, so OnEnable can apply it later.
            _shouldBlink = blink;

            if (_blinkAnimator != null)
                _blinkAnimator.SetBool("Blink", _shouldBlink);
        }

        protected virtual void Reset() 
            => _blinkAnimator = GetComponent<Animator>();
        

        private void OnEnable() 
            => _blinkAnimator.SetBool("Blink", _shouldBlink);
        
    }

}
